/*
 * Implements a fire dash that carries the caster three cells left or right and hits each unit
 * along the way. DoSkill fixes the direction and destination in fields, subscribes to the
 * enter-cell event and starts the gradual move. The handler then damages, knocks aside and sets
 * fire on each cell the caster passes, and unsubscribes itself once the caster reaches the
 * destination.
 */
using UnityEngine;

public class AbilityCharionHeatwave : BaseSkill
{
    /// <summary>
    /// Set in DoSkill. The event handler compares each entered cell with it to know when the dash
    /// is over.
    /// </summary>
    private Cell heatwaveDestination;

    int heatwaveDir;

    public AbilityCharionHeatwave(string idName, BaseClass character) : base(character)
    {
        IdName = idName;
        Name = "Heatwave";
        mResourceSkillIcon = "";
        Description = "";
        CanTargetEmptyCell = true;
        mCanOnlyTargetEmptyCell = true;
        IsMovementTypeAbility = true;
        mDamageType = ResistType.FIRE;
        mDamageStrength = 0.8f;
        CanWeCrit = false;
        mCooldownRounds = 3;
        mResourceSkillAnimation = "Attack3";
        IsMovementTypeAbility = true;
        PanToTargetOnUse = ShowTargettingOnCell = false;
        CanTargetAlly = CanTargetEmptyCell = true;
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 3;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.01f);
        // A positive x difference goes right and zero or negative goes left, e.g. a target
        // directly above the caster still dashes left.
        float dirToTarget = cell.transform.position.x - user.StageObject.Cell.transform.position.x;

        heatwaveDir = (dirToTarget > 0) ? (int)HexDirection.RIGHT : (int)HexDirection.LEFT;
        heatwaveDestination = user.StageObject.Cell.GetCelInDirection(heatwaveDir).GetCelInDirection(heatwaveDir).GetCelInDirection(heatwaveDir);

        // Removing before adding keeps exactly one subscription even if DoSkill runs again before
        // the previous dash reached its destination.
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
        user.StageObject.MoveToNewLocationGradually(heatwaveDestination, 0.65f, false, true, 0.7f);
    }

    void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass characterClass)
    {
        // Events for other characters moving are ignored; only the caster's own steps count.
        if (characterClass == mLastUser)
        {
            Unit unitAtCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
            if (cell == heatwaveDestination)
            {
                EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
            }
            else
            {
                if (unitAtCell != null)
                {
                    if (!CheckForBlockOrDodge(unitAtCell.CharacterClass))
                    {
                        bool isCrit = false;
                        float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);
                        if (_CheckForCrit(mLastUser, unitAtCell.CharacterClass))
                        {
                            isCrit = true;
                            dmgAmount = GetCritDamageAmount(dmgAmount);
                        }
                        unitAtCell.CharacterClass.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, isCrit);
                        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerCycloneImpact);
                        unitAtCell.KnockbackCharacterToTheSide(mLastUser.StageObject.Cell, false, true, false);
                    }
                    // Fire is set on every passed cell whether or not the unit blocked or dodged;
                    // only the destination cell gets none.
                    cell.ApplyFireToCell(HexDirection.RIGHT, 2);
                }
                else
                {
                    cell.ApplyFireToCell(HexDirection.RIGHT, 2);
                }
            }
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.CharionBlaze);
    }
}
