/*
 * Implements a sweep that hits the two or three cells around the caster nearest the target, with
 * the count set by upgrade (3, 1). DealDamage first scans the swept cells, damaging obstacles in
 * empty ones and noting units. Only if it found a unit does it run a second pass, which damages
 * each unit that didn't block or dodge, stacks the upgrade debuffs and then plays one hit sound.
 * GetTargettedCells serves both that pass and the damage preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilitySweepingSpear : PlayerSkill
{
    public AbilitySweepingSpear(BaseClass c) : base(c)
    {
        IdName = "SweepingSpear";
        mResourceSkillAnimation = "Attack2";
        CanTargetEmptyCell = true;
        mToolTipInfo.aoeDetails = "3";
        mToolTipInfo.hexPreviewAnim = "AdjacentLeftOrRight";
        mToolTipInfo.castTimeInfo = "Instant";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);

        //sweeptargets

        List<Cell> targettedCells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell);
        // Only its count matters below. If no swept cell held a unit, no damage pass runs and no
        // hit sound plays.
        List<BaseClass> targetsHit = new List<BaseClass>();
        foreach (Cell cell in targettedCells)
        {
            if (cell.Unit != null)
            {
                targetsHit.Add(cell.Unit.CharacterClass);
            }
            else
            {
                // Cells with no unit are handled as obstacles in this first pass, so obstacle
                // damage happens even when the sweep hits no unit.
                DealDamageToObstacles(cell as MyHexagon);
            }
        }
        if (targetsHit.Count > 0)
        {
            for (int i = 0; i < targettedCells.Count; i++)
            {
                // The unit is read again from the grid, and damage is recomputed for each target,
                // so a crit never carries over to the next one.
                Unit maybeTargetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targettedCells[i]);
                if (maybeTargetUnit != null)
                {
                    BaseClass maybeTargetClass = maybeTargetUnit.CharacterClass;
                    if (!CheckForBlockOrDodge(maybeTargetClass))
                    {
                        targetsHit.Add(maybeTargetClass);

                        float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
                        bool isCrit = false;
                        if (_CheckForCrit(mLastUser, maybeTargetClass))
                        {
                            isCrit = true;
                            dmgAmount = GetCritDamageAmount(dmgAmount);
                        }
                        // Defence is skipped only with upgrade (0, 1) and a DEF of at most 20.
                        maybeTargetClass.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser,
                            isCrit,
                            ignoresDefense: CheckForUpgrade(0, 1) && maybeTargetClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20);
                        if (CheckForUpgrade(1, 1))
                        {
                            // Each debuff upgrade has a partner slot that raises its value from 2
                            // to 3: slow with (2, 1), Marked with (2, 3), Weaken with (2, 0). The
                            // partner alone has no effect.
                            maybeTargetClass.ApplySlow((CheckForUpgrade(2, 1)) ? 3 : 2);
                        }
                        if (CheckForUpgrade(1, 3))
                        {
                            DebuffMarked debuffMarked = new DebuffMarked(maybeTargetClass, null, (CheckForUpgrade(2, 3) ? 3 : 2));
                            maybeTargetClass.AddDebuff(debuffMarked);
                        }
                        if (CheckForUpgrade(1, 0))
                        {
                            DebuffWeaken debuffWeaken = new DebuffWeaken(maybeTargetClass, null, (CheckForUpgrade(2, 0) ? 3 : 2));
                            maybeTargetClass.AddDebuff(debuffWeaken);
                        }
                        if (CheckForUpgrade(3, 0))
                        {
                            // Upgrade (3, 0) adds Disabled with a value of 1 to every unit hit.
                            DebuffDisabled debuffDisabled = new DebuffDisabled(maybeTargetClass, null, 1);
                            maybeTargetClass.AddDebuff(debuffDisabled);
                        }
                    }
                }
            }

            // Plays once per cast whenever a unit was present, even if every unit blocked or
            // dodged.
            FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieAttackHit, mLastUser.StageObject.transform.position);
        }
    }
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // Upgrade (3, 1) widens the sweep from two cells to three; the grid helpers choose which
        // cells around the caster face the target.
        List<Cell> cellsInDirectionFromStart = CheckForUpgrade(3, 1) ? CellGrid.Get3CellsAroundUserNearTarget(castingCell, targetCell) : CellGrid.Get2CellsAroundUserNearTarget(castingCell, targetCell);
        if (showDamagePreview)
        {
            BaseClass mClass = null;
            float dmgStrength = 1.0f;
            for (int i = 0; i < cellsInDirectionFromStart.Count; i++)
            {
                if(cellsInDirectionFromStart[i].Unit != null)
                {
                    // The first unit found stays the reference for every preview in the sweep, and
                    // its cell is passed to each estimate.
                    if(mClass == null)
                    {
                        mClass = cellsInDirectionFromStart[i].Unit.CharacterClass;
                    }
                    float damagePreview = EstimatePotentialDamageFromAttack(cellsInDirectionFromStart[i], castingCell, dmgStrength, mClass.StageObject.Cell);
                    cellsInDirectionFromStart[i].Unit.CharacterClass.UpdateDamagePreview(damagePreview);
                }
            }
        }
        return cellsInDirectionFromStart;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Any valid neighbour can be picked, empty or not, since CanTargetEmptyCell is set.
        return unit.Cell.GetValidCellNeighbours();
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieSweepingSpear, mLastUser.StageObject.transform.position);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
    }
}
