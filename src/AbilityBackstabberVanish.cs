/*
 * Takes the user off the grid and puts it back next to a party member. DoSkill clears OldCell and
 * schedules DoAnimation. DealDamage then blinds adjacent good-guy units for 1 and clears the flank
 * state. It frees the cell and parks the transform far off-screen. It then searches for a free,
 * valid cell next to the party members, taking them in most-hated order. If none has one, it falls
 * back to the old cell or cells around it. It finally re-occupies the chosen cell and calls
 * ShowHim.
 */
using System.Collections.Generic;

public class AbilityBackstabberVanish : BaseSkill
{
    /// <summary>
    /// Starts as the cell the user left; the fallback loop may reassign it to step outward from
    /// there.
    /// </summary>
    Cell OldCell;
    public AbilityBackstabberVanish(BaseClass c) : base(c)
    {
        IsMovementTypeAbility = true;
        Name = "Vanish";
        mResourceSkillIcon = "";
        Description = " ";
        CanWeCrit = false;
        mDamageType = ResistType.NONE;
        mCooldownRounds = 3;
        mResourceSkillAnimation = "Attack1";
        CurrentSkillTypeClassification = SkillTypeClassification.BUFF_SELF;
        PreventMovement = true;
        mRange = 3;
    }

    protected override void DealDamage(float attackStrength)
    {
        List<Cell> foundNeighbours = mLastUser.StageObject.Cell.GetNeighbours();
        foreach (Cell cell in foundNeighbours)
        {
            Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
            if (unit != null && unit.CharacterClass.IsGoodGuy)
            {
                BaseClass target = unit.CharacterClass;
                DebuffBlind debuff = new DebuffBlind(target, mLastUser, 1);
                target.AddDebuff(debuff);
            }
        }

        // This must be captured before the cell reference is nulled below, because the fallback
        // search needs it.
        OldCell = mLastUser.StageObject.Cell;

        mLastUser.RemoveDebuffByType(ResistType.FLANKED);
        mLastUser.StageObject.IsFlanked = false;
        mLastUser.StageObject.Cell.SetOccupiedObject(null);
        mLastUser.StageObject.Cell = null;
        // The unit stays at x = -5000 until it is placed on the new cell further down.
        mLastUser.StageObject.transform.position = new UnityEngine.Vector3(-5000, 0, 0);
        OldCell.MarkAsTurnover();
        OldCell.UnMark();

        // Members come sorted by how much they are hated by this user. The first member with a
        // free, valid neighbor wins, so more hated targets take priority.
        IList<BaseClass> currentParty = PartyManager.Instance.GetCurrentAlivePartySortedByMostHated(mLastUser as BaseEnemy);

        Cell newCell = null;
        for (int i = 0; i < currentParty.Count; i++)
        {
            if (newCell != null)
                break;

            List<Cell> neighbours = currentParty[i].StageObject.Cell.GetNeighbours(true);
            for (int j = 0; j < neighbours.Count; j++)
            {
                if (neighbours[j].IsTaken == false && neighbours[j].ValidHexInCombat)
                {
                    newCell = neighbours[j];
                    break;
                }
            }
        }

        // The old cell was vacated above, so it is reused unless something has taken it since. If
        // it is taken, the first free, valid neighbor is used. Otherwise the search moves to the
        // first neighbor and tries again.
        while (newCell == null)
        {
            if (OldCell.IsTaken == false)
            {
                newCell = OldCell;
            }
            else
            {
                List<Cell> goodNeighbours = OldCell.GetNeighbours(true);
                foreach (Cell cell in goodNeighbours)
                {
                    if (cell.IsTaken == false && cell.ValidHexInCombat)
                    {
                        newCell = cell;
                        break;
                    }
                }

                if (newCell == null)
                    OldCell = goodNeighbours[0];
            }
        }

        if (newCell == null)
        {
            UnityEngine.Debug.LogWarning("Somehow we vanish and tried to return but couldn't find a valid cell!");
        }

        mLastUser.StageObject.Cell = newCell;
        mLastUser.StageObject.Cell.SetOccupiedObject(mLastUser.StageObject);
        (mLastUser as OutlawBackstabber).ShowHim();
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // Reset on every cast so no cell from an earlier use carries over.
        OldCell = null;
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.VanishOut);
    }
}
