/*
 * Implements a two-cell line thrust whose push, pull, swap and debuff behaviour is chosen by
 * upgrade flags. GetTargettedCells builds the two-cell line toward the target and can write damage
 * previews. DealDamage walks that line and hits each unit, damages obstacles on taken cells
 * without a unit, and decides per unit whether to push, pull, swap or knock both back. The push
 * and pull queries repeat the same line check as DealDamage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilitySkewer : PlayerSkill
{
    public AbilitySkewer(BaseClass c) : base(c)
    {
        IdName = "Skewer";
        mResourceSkillAnimation = "Attack1";
        mToolTipInfo.aoeDetails = "2";
        mToolTipInfo.hexPreviewAnim = "CenterPlusLeftOrRight";
        mToolTipInfo.castTimeInfo = "Instant";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        RequiresLineOfSight = LineOfSightType.LOS_ONLY_FULL_BLOCKED;
    }

    public override bool GetIsPushAbility(Cell target)
    {
        if (CheckForUpgrade(0, 0)) //extra push when there's one target
        {
            // An adjacent target with exactly one unit in the line matches the i == 0 knockback
            // branch of DealDamage; upgrade (3, 1) alone makes any target a push.
            if (target.GetDistance(mLastUser.StageObject.Cell) == 1)
            {
                List<Cell> targettedCells = GetTargettedCells(target, mLastUser.StageObject.CharacterUnit.Cell);
                if(targettedCells.FindAll(d => d.Unit != null).Count == 1)
                    return true;
            }
        }
        if (CheckForUpgrade(3, 1))
        {
            return true;
        }
        return false;
    }
    public override bool GetIsPullAbility(Cell target)
    {
        // Reports a pull when the target is two cells away and exactly one unit stands in the
        // line; DealDamage pulls only when that lone unit is in the second cell.
        if(target.GetDistance(mLastUser.StageObject.Cell) == 2)
        {
            List<Cell> targettedCells = GetTargettedCells(target, mLastUser.StageObject.CharacterUnit.Cell);
            if(targettedCells.FindAll(d => d.Unit != null).Count == 1)
                return true;
        }
        return false;
    }
    public override void PostInit()
    {
        base.PostInit();
        // Every CUSTOM slot set here is read through CheckForUpgrade in this class; the charge and
        // damage slots (1, 0), (1, 2) and (2, 2) are not checked here.
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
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

        List<Cell> targettedCells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
        // Computed once for the cast. Each target's crit is applied to a per-target copy, so one
        // crit doesn't raise the next unit's damage.
        float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
        bool anyHitLanded = false;

        // Counted once before any unit moves, so swaps and knockbacks inside the loop don't change
        // the count seen by later iterations.
        int unitsInLine = targettedCells.FindAll(d => d.Unit != null).Count;
        // Once set by a two-unit swap or knockback it stays true, so the second unit in the line
        // gets no push or pull of its own.
        bool shouldSkipPush = false;
        for (int i = 0; i < targettedCells.Count; i++)
        {
            if (targettedCells[i].IsTaken)
            {
                Unit maybeTargetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targettedCells[i]);
                // Overwritten for every taken cell, so after the loop it holds the result for the
                // last taken cell, which is null if that cell held only an obstacle.
                mLastTarget = maybeTargetUnit;
                if (maybeTargetUnit != null)
                {
                    // The body runs only when CheckForBlockOrDodge returns false. The flag set
                    // here records a landed hit and gates the hit sound.
                    if (!CheckForBlockOrDodge(maybeTargetUnit.CharacterClass))
                    {
                        anyHitLanded = true;

                        float targetDmgAmount = dmgAmount;
                        bool isCrit = false;
                        if (_CheckForCrit(mLastUser, maybeTargetUnit.CharacterClass))
                        {
                            isCrit = true;
                            targetDmgAmount = GetCritDamageAmount(targetDmgAmount);
                        }

                        // Defence is ignored only with upgrade (0, 1) and a DEF sub-stat of 20 or
                        // less, e.g. DEF 20 ignores defence while DEF 21 does not.
                        maybeTargetUnit.CharacterClass.TakeDamage(this, null, mDamageType, targetDmgAmount, mLastUser,
                            isCrit,
                            ignoresDefense: CheckForUpgrade(0, 1) && maybeTargetUnit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20);

                        if (CheckForUpgrade(1, 3))
                        {
                            maybeTargetUnit.CharacterClass.AddDebuff(new DebuffBleed(maybeTargetUnit.CharacterClass, mLastUser, 99));
                        }
                        if (CheckForUpgrade(2, 3))
                        {
                            maybeTargetUnit.CharacterClass.AddDebuff(new DebuffGreviousWounds(maybeTargetUnit.CharacterClass, 3));
                        }
                        if (CheckForUpgrade(1, 1))
                        {
                            maybeTargetUnit.CharacterClass.ApplySlow(2);
                            // Restrain needs both (1, 1) and (2, 1); (2, 1) alone adds nothing.
                            if (CheckForUpgrade(2, 1))
                            {
                                maybeTargetUnit.CharacterClass.AddDebuff(new DebuffRestrain(maybeTargetUnit.CharacterClass, null, 2));
                            }
                        }
                        if (CheckForUpgrade(3, 0))
                        {
                            // The two-unit effects trigger only from the first cell's unit, which
                            // must itself have been hit. If it blocked or dodged, the second unit
                            // is treated as a lone hit with unitsInLine still 2, so it is not
                            // pulled.
                            if (i == 0 && unitsInLine == 2)
                            {
                                maybeTargetUnit.SwapUnitsPositions(targettedCells[1].Unit);
                                shouldSkipPush = true;

                                // Both units get Staggered with a value of 1, or 2 with upgrade
                                // (2, 0).
                                targettedCells[0].Unit.CharacterClass.AddDebuff(new DebuffStaggered(targettedCells[0].Unit.CharacterClass, null, 1 + (CheckForUpgrade(2, 0) ? 1 : 0)));
                                targettedCells[1].Unit.CharacterClass.AddDebuff(new DebuffStaggered(targettedCells[1].Unit.CharacterClass, null, 1 + (CheckForUpgrade(2, 0) ? 1 : 0)));
                            }
                        }
                        else if (CheckForUpgrade(3, 1))
                        {
                            if (i == 0 && unitsInLine == 2)
                            {
                                targettedCells[1].Unit.IsBeingDisplaced = true;
                                // The far unit is knocked back now and the near unit 0.1 s later
                                // through _delaySwap, both using the (2, 0) bonus.
                                targettedCells[1].Unit.KnockbackCharacter(mLastUser.StageObject.Cell, 1, (CheckForUpgrade(2, 0) ? 1 : 0));
                                SystemsManager.Instance.StartChildCoroutine(_delaySwap(targettedCells[0].Unit));

                                shouldSkipPush = true;
                            }
                        }

                        if (!shouldSkipPush)
                        {
                            if (i == 0)
                            {
                                if (CheckForUpgrade(0, 0) && unitsInLine == 1)
                                {
                                    maybeTargetUnit.IsBeingDisplaced = true;
                                    maybeTargetUnit.KnockbackCharacter(mLastUser.StageObject.Cell, 1, (CheckForUpgrade(2, 0) ? 1 : 0));
                                }
                            }
                            else
                            {
                                if (unitsInLine == 1)
                                    maybeTargetUnit.PullCharacter(mLastUser.StageObject.Cell, 1, 0.5f, (CheckForUpgrade(2, 0) ? 1 : 0));
                            }
                        }
                    }
                }
                else
                {
                    // A taken cell with no unit is treated as an obstacle and damaged instead.
                    DealDamageToObstacles(targettedCells[i] as MyHexagon);
                }
            }
        }

        if (anyHitLanded)
            FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieAttackHit, mLastUser.StageObject.transform.position);
    }

    /// <summary>
    /// Runs as a child coroutine, so the near unit's knockback comes 0.1 s after the far unit's and
    /// after DealDamage has returned.
    /// </summary>
    IEnumerator _delaySwap(Unit u)
    {
        yield return new WaitForSeconds(0.1f);
        u.KnockbackCharacter(mLastUser.StageObject.Cell, 1, (CheckForUpgrade(2, 0) ? 1 : 0));
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        

        HexDirection dir = Hexagon.GetHexDirection(castingCell, targetCell);
        // Builds the line from the caster toward the target with a length of 2, independent of how
        // far away the target is.
        List<Cell> validCells = GetCellsInDirectionFromStart(castingCell, dir, 2, false);
        if (showDamagePreview)
        {
            float dmgStrength = 1.0f;
            BaseClass firstUnitClass = null;
            for (int i = 0; i < validCells.Count; i++)
            {
                if(validCells[i].Unit != null)
                {
                    // The first unit found is the reference for every preview in the line, and its
                    // cell is passed to each estimate.
                    if (firstUnitClass == null)
                    {
                        firstUnitClass = validCells[i].Unit.CharacterClass;
                    }
                    if (firstUnitClass != null)
                    {
                        float damagePreview = EstimatePotentialDamageFromAttack(validCells[i], castingCell, dmgStrength, firstUnitClass.StageObject.Cell);
                        validCells[i].Unit.CharacterClass.UpdateDamagePreview(damagePreview);
                    }
                }
            }
        }
        return validCells;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Cells up to two away can be picked, matching the two-cell line.
        return GetAdjacentlyTargettableCells(unit, 2);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieSkewer, mLastUser.StageObject.transform.position);
    }
}
