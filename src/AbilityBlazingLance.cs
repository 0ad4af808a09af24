/*
 * Resolves a single-target fire lance for a Pyrolancer user. PostInit tags each upgrade slot, and
 * DoSkill runs the base cast and schedules the animation 0.1 s later. DealDamage then hits the
 * unit on mLastCellTargetted with the base amount, optionally crit-scaled, times the user's
 * burning multiplier, followed by burn stacks and whatever taunt, knockback, sunder, grievous
 * wounds or overshield refresh the unlocked slots add. GetTargettedCells reuses the base targeting
 * and, when previewing, shows the same burning-multiplied estimate on the targeted unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbilityBlazingLance : PlayerSkill
{
    public AbilityBlazingLance(BaseClass c) : base(c)
    {
        IdName = "BlazingLance";

        mResourceSkillAnimation = "Attack3";

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
    }

    #region Init Methods
    public override void PostInit()
    {
        base.PostInit();

        // Slots are addressed as (tier, index). Every CUSTOM slot here is read by CheckForUpgrade
        // in DealDamage or BurnStackBonus, and slot (3,1) is tagged as a charge modifier yet also
        // switches on the push.
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    }
    /// <summary>
    /// Burn stacks added per hit are 1 by default and 2 once upgrade (1,1) is unlocked.
    /// </summary>
    private int BurnStackBonus()
    {
        int value = 1;
        if(CheckForUpgrade(1, 1)) { value += 1; }

        return value;
    }
    #endregion Init Methods
    #region Base
    /// <summary>
    /// Reports a push ability exactly when upgrade (3,1) is unlocked, matching the knockback
    /// DealDamage performs under the same check.
    /// </summary>
    public override bool GetIsPushAbility(Cell target)
    {
        if (CheckForUpgrade(3, 1))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    protected override void DealDamage(float attackStrength)
    {
        // The fire element event is raised before any hit check, so it fires even when the cell is
        // empty or the target blocks or dodges.
        EventManager.Instance.TriggerCastElementTypeOnCell(mLastCellTargetted, ElementType.FIRE);

        var unitEffected = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (unitEffected != null && !CheckForBlockOrDodge(unitEffected.CharacterClass))
        {
            float damageAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
            bool crit = false;
            if (_CheckForCrit(mLastUser, unitEffected.CharacterClass, 0))
            {
                crit = true;
                damageAmount = GetCritDamageAmount(damageAmount);
            }

            // The cast requires the user to be a Pyrolancer. For example, 100 after crit scaling
            // times a burning multiplier of 1.2 gives 120, which is passed to TakeDamage.
            var damageMult = (mLastUser as Pyrolancer).GetBurningMultiplier();
            float totalDamageAmount = damageAmount * damageMult;

            unitEffected.CharacterClass.TakeDamage(this, null, mDamageType, totalDamageAmount, mLastUser, crit, false, true, false, false, true, false);

            // Custom for BlazingLance
            unitEffected.CharacterClass.ApplyBurnToTarget(BurnStackBonus());
            
            // Taunt (1 to 2)
            if (CheckForUpgrade(0, 0))  //check for upgrade to apply taunt.
            {
                // Taunt lasts 2 turns with upgrade (2,1), otherwise 1, and is only applied when
                // (0,0) is unlocked.
                int turnsTaunted = (CheckForUpgrade(2, 1)? 2 : 1);

                DebuffTaunt tauntDebuff = new DebuffTaunt(unitEffected.CharacterClass, mLastUser, turnsTaunted);
                unitEffected.CharacterClass.AddDebuff(tauntDebuff);
            }

            // Push
            if (CheckForUpgrade(3, 1))
            {
                unitEffected.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0, false);
            }

            // Sunder
            if (CheckForUpgrade(3, 0))
            {
                unitEffected.CharacterClass.AddDebuff(new DebuffSunderedArmor(unitEffected.CharacterClass, null, 1, 100));
            }

            //Apply Grievous wounds on target
            if (CheckForUpgrade(1,3))  
            {
                // Grievous wounds strength is 3 with upgrade (2,3), otherwise 2.
                int amount = CheckForUpgrade(2, 3) ? 3 : 2;
                unitEffected.CharacterClass.AddDebuff(new DebuffGreviousWounds(unitEffected.CharacterClass, amount));                
            }

            // Refresh overshield on kill
            if (CheckForUpgrade(2,0) && mLastUser.HasBuff(ResistType.OVERSHIELD) && unitEffected.CharacterClass.IsAlive == false)
            {                
                // Only the first overshield buff found is refreshed; the return leaves DealDamage,
                // and nothing else follows this block.
                foreach (BuffBase buff in mLastUser.CurrentBuffs)
                {
                    if (buff.Type == ResistType.OVERSHIELD)
                    {
                        (buff as BuffOvershield).RefreshShield();
                        return;
                    }
                }
            }

        }
        else
        {
            // Reached both when the cell has no unit and when the unit blocks or dodges, so
            // obstacle damage with factor 1 is dealt in either case.
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1f);
        }
    }
    protected override System.Collections.Generic.List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> cells = base.GetTargettedCells(targetCell, castingCell);

        // The preview multiplier starts at 1 and is scaled by the user's burning multiplier,
        // mirroring the factor DealDamage applies.
        if (showDamagePreview && targetCell.Unit != null)
        {
            var pyrolancer = mLastUser as Pyrolancer;

            // BlazingLance damage multiplier is 1
            var damageAmount = 1.0f;

            // Add in Burn multiplier
            damageAmount *= pyrolancer.GetBurningMultiplier();

            float estimatedDamage = EstimatePotentialDamageFromAttack(targetCell, castingCell, damageAmount);
            targetCell.Unit.CharacterClass.UpdateDamagePreview(estimatedDamage);
        }

        return cells;
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        // The animation is delayed 0.1 s after the base cast is processed.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
    public override void OnPlayAudio()
    {
        
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerBlazingLance);
    }
    #endregion Base
}
