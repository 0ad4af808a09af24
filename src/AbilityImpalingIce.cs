/*
 * Two-hit ranged spell that strikes two picked cells with ice, possibly the same cell twice.
 * DealDamage starts two coroutines side by side. doAttacks spawns the visual effect on each cell
 * 0.5 seconds apart, and doDmg calls _dealDmg 0.1 seconds after each visual, at 0.1 and 0.6
 * seconds. _dealDmg steps through the cells with curHit and records landed hits in targetsHit;
 * DoSkill resets both for each cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityImpalingIce : PlayerSkill
{
    /// <summary>
    /// Index of the next hit into {FirstCell, mLastCellTargetted}; each _dealDmg call advances it.
    /// </summary>
    private int curHit;
    /// <summary>
    /// Units hit during this cast, one entry per landed hit, so the same unit may appear twice.
    /// </summary>
    private List<Unit> targetsHit = new List<Unit>();

    public AbilityImpalingIce(BaseClass c) : base(c)
    {
        IdName = "ImpalingIce";
        mResourceSkillAnimation = "Attack2";
        CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        Requires2Cells = true;
        // Allows both hits on one cell, which the (2,1) knockback depends on.
        CanTargetSameCellTwice = true;
        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
    }

    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);

        if (h == null)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
        }
        else
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectSecondTarget;
        }
        UpdateSkillBarInfoDetails();
    }
    public override void PostInit()
    {
        base.PostInit();

        //Range / Targeting
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        //Charges
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);

        //Hazards
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);

        //Other
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    public override bool StartOfTurn(BaseClass caster)
    {
        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;

        return base.StartOfTurn(caster);
    }
    protected override void DealDamage(float attackStrength)
    {
        SystemsManager.Instance.StartCoroutine(doAttacks());
        SystemsManager.Instance.StartCoroutine(doDmg(attackStrength));
    }
    private IEnumerator doAttacks()
    {
        List<Cell> cells = new List<Cell>() { FirstCell, mLastCellTargetted };

        for (int i = 0; i < cells.Count; i++)
        {
            UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[3], cells[i].transform.position, Quaternion.identity, cells[i].transform);
            yield return new WaitForSeconds(0.5f);
        }
    }
    private IEnumerator doDmg(float attackStrength)
    {
        List<Cell> cells = new List<Cell>() { FirstCell, mLastCellTargetted };

        for (int i = 0; i < cells.Count; i++)
        {
            yield return new WaitForSeconds(0.1f);
            _dealDmg();
            yield return new WaitForSeconds(0.4f);
        }
    }
    /// <summary>
    /// Resolves one hit on the cell at curHit. The cell always gets a slow effect. A unit that
    /// neither blocks nor dodges is slowed, damaged and debuffed; any other outcome sends 1
    /// obstacle damage to the cell.
    /// </summary>
    public void _dealDmg()
    {
        List<Cell> cells = new List<Cell>() { FirstCell, mLastCellTargetted };
        Cell cell = cells[curHit++];
        Unit targetEnemy = cell.Unit;
        // Read before this hit slows the cell, so (3,0) freezes only a target that was already
        // slowed and not immune to FREEZE.
        bool huntersCross = targetEnemy != null && targetEnemy.CharacterClass.HasDebuff(ResistType.SLOW) && !targetEnemy.CharacterClass.AreWeImmune(ResistType.FREEZE);
        DireHoarwulf.AddSlowEffectToCell(cell, null, false);
        FModSounds.Instance.PlayOneShot(FModEvents.IcebinderIceHit);
        if (targetEnemy != null && !CheckForBlockOrDodge(targetEnemy.CharacterClass))
        {
            if (CheckForUpgrade(3, 0) && huntersCross && targetEnemy.CharacterClass.HasDebuff(ResistType.SLOW))
            {
                targetEnemy.CharacterClass.AddDebuff(new DebuffFrozen(targetEnemy.CharacterClass, null, 2));
            }
            // Slow strength is 1, or 2 with (0,0).
            int amount = 1;
            if (CheckForUpgrade(0, 0))
            {
                amount++;
            }
            targetEnemy.CharacterClass.ApplySlow(amount);
            float damageAmount = GetDamageAmount(mLastUser, mDamageStrength);
            // With (1,2), a target with no neighbouring opponents takes 25% more, so 8 becomes 10.
            if(CheckForUpgrade(1, 2) && targetEnemy.Cell.GetNeighbourOpponents(false, targetEnemy.Cell).Count == 0)
            {
                damageAmount *= 1.25f;
            }

            bool isCrit = false;
            if(_CheckForCrit(mLastUser, targetEnemy.CharacterClass, 0f))
            {
                isCrit = true;
                damageAmount = GetCritDamageAmount(damageAmount);
            }
            // With (2,2), IgnoreFreeze is raised only around the TakeDamage call and is lowered
            // again after the debuffs.
            if (CheckForUpgrade(2, 2))
            {
                IgnoreFreeze = true;
            }
            targetEnemy.CharacterClass.TakeDamage(this, null, mDamageType, damageAmount * 1, mLastUser, isCrit, false, true, false, false, true, false);
            if (CheckForUpgrade(2, 0))
            {
                targetEnemy.CharacterClass.AddDebuff(new DebuffRestrain(targetEnemy.CharacterClass, null, 2));
            }
            if(CheckForUpgrade(3, 1))
            {
                targetEnemy.CharacterClass.AddDebuff(new DebuffBleed(targetEnemy.CharacterClass, null, 99));
            }
            targetsHit.Add(targetEnemy);
            if (CheckForUpgrade(2, 2))
            {
                IgnoreFreeze = false;
            }
        }
        else
        {
            DealDamageToObstacles(cell as MyHexagon, 1);
        }
        // After the second hit, if both hits landed on the same unit and (2,1) is owned, that unit
        // is knocked back toward the caster's cell.
        if (targetsHit.Count == 2 && CheckForUpgrade(2, 1) && targetsHit[0] == targetsHit[1])
        {
            targetsHit[0].KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0, false);
        }
    }
    /// <summary>
    /// The area comes from the base call with its preview turned off. The preview is then applied
    /// here to every unit in the area at strength 1.
    /// </summary>
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> cells = base.GetTargettedCells(targetCell, castingCell, false);

        if (showDamagePreview)
        {
            //Loop through all cells and update the damage on the current hovered enemy 
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells[i];
                if (cell.Unit != null)
                {
                    float amount = EstimatePotentialDamageFromAttack(cell, castingCell, 1, null);
                    cell.Unit.CharacterClass.UpdateDamagePreview(amount);
                }
            }
        }

        return cells;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // Cleared for each cast; _dealDmg runs only after doDmg's first 0.1-second wait.
        curHit = 0;
        targetsHit = new List<Unit>();
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.IcebinderLargeCast);
    }
}
