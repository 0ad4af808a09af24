/*
 * Turns ice cells under good-guy units into ice pillars across the whole grid. It walks the static
 * IceTerrainCellEffect.IceCells list. Each qualifying cell spawns a pillar effect, is removed from
 * the list and is destroyed. The unit standing on it takes frost damage and may be knocked back.
 * After the loop, a coroutine waits 1.5 seconds and then ends the user's turn.
 */
using System.Collections.Generic;

public class AbilityFrostcall : BaseSkill
{
    public AbilityFrostcall(BaseClass c) : base(c)
    {
        IdName = "Frostcall";

        Name = "Frostcall";
        mResourceSkillIcon = "";
        Description = " ";
        mDamageType = ResistType.FROST;
        mResourceSkillAnimation = "Attack3";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        mRange = 99; //Global,  can be anywhere
        CooldownRounds = 2;
        CanTargetAnyone = true;
        CanWeCrit = false;
    }

    protected override void DealDamage(float attackStrength)
    {
        // The shatter sound plays once if any ice exists, even when no good guy stands on it.
        if (IceTerrainCellEffect.IceCells.Count > 0)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.IcePillarGrowAndShatter);
        }

        List<Unit> victims = new List<Unit>();
        List<Cell> knockedbackCells = new List<Cell>();

        for (int i = 0; i < IceTerrainCellEffect.IceCells.Count; i++)
        {
            IceTerrainCellEffect cell = IceTerrainCellEffect.IceCells[i];
            if (cell != null && cell.OurCell != null && cell.OurCell.Unit != null && cell.OurCell.Unit.CharacterClass.IsGoodGuy)
            {
                victims.Add(cell.OurCell.Unit);
                UnityEngine.GameObject go = UnityEngine.GameObject.Instantiate((UnityEngine.GameObject)Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/IcePillar/IcePillarEffect.prefab"));
                go.transform.position = cell.OurCell.transform.position;

                // The entry is removed here and the index stepped back so the next entry is not
                // skipped. Unity's Destroy is deferred to the end of the frame, so cell and its
                // OurCell are still readable below.
                IceTerrainCellEffect.IceCells.RemoveAt(i);
                UnityEngine.GameObject.Destroy(cell.gameObject);
                i--;

                List<Cell> neighbours = cell.OurCell.GetValidCellNeighboursNotOccupied();
                Utility.Shuffle(neighbours);
                // TOTAL_DIRECTIONS means no direction was found. After the shuffle, the loop keeps
                // the last standable free neighbor, which is a random one.
                HexDirection hd = HexDirection.TOTAL_DIRECTIONS;
                for (int j = 0; j < neighbours.Count; j++)
                {
                    if (neighbours[j].CanWeStandHere)
                    {
                        hd = Hexagon.GetHexDirection(cell.OurCell, neighbours[j]);
                    }
                }

                // With no free standable neighbor, the unit takes neither damage nor knockback,
                // though its ice is still removed.
                if (hd != HexDirection.TOTAL_DIRECTIONS && cell.OurCell.Unit != null)
                {
                    cell.OurCell.Unit.CharacterClass.TakeDamage(this, null, ResistType.FROST, GetDamageAmount(mLastUser, 1), mLastUser);
                    if (cell.OurCell != null && cell.OurCell.Unit != null && cell.OurCell.Unit.CharacterClass.AreWeImmune(ResistType.KNOCKBACK) == false)
                    {
                        // The push goes away from the chosen free neighbor. For example, if that
                        // neighbor is to the E, the unit is knocked toward the W cell. Nothing is
                        // pushed when no cell exists on that side.
                        Cell vacantCell = cell.OurCell.GetCelInDirection(Hexagon.GetOppositeDirection(hd));
                        if (vacantCell != null)
                        {
                            cell.OurCell.Unit.KnockbackCharacter(vacantCell, 1);
                            knockedbackCells.Add(vacantCell);
                        }
                    }
                }
            }
        }

        SystemsManager.Instance.StartChildCoroutine(_endTurn());
    }

    private System.Collections.IEnumerator _endTurn()
    {
        // The wait lets the pillar effects and knockbacks play before the turn passes.
        yield return new UnityEngine.WaitForSeconds(1.5f);
        CombatEngineTIO.Instance.GoToNextTurn(mLastUser); //End our turn...
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HoarwulfFrostcall);
    }
}
