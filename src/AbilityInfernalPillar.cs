/*
 * Drives a line of delayed floor explosions from the user toward the target, two cells long or
 * three with upgrade (3,1). DealDamage only starts the DoCascadingExplosions coroutine, which
 * fills curCellTargets, spawns an explosion and sound per cell with 0.5 s gaps, and may swap the
 * two units hit. Damage is applied separately in AdditionalDamageCallback, which reads
 * curCellTargets at the shared mCurrentDamageTarget index and advances it on each call, so
 * callbacks must follow the order of that list. The first cell takes full damage, and later ones
 * are reduced unless upgrade (0,0) is unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityInfernalPillar : PlayerSkill
{
    /// <summary>
    /// Index into curCellTargets of the cell the next AdditionalDamageCallback hits; it wraps back
    /// to 0 after the last cell.
    /// </summary>
    private int mCurrentDamageTarget;

    public AbilityInfernalPillar(BaseClass c) : base(c)
    {
        IdName = "InfernalPillar";

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;

        RequiresLineOfSight = LineOfSightType.LOS_ONLY_FULL_BLOCKED;        

        mResourceSkillAnimation = "Attack2";

        mToolTipInfo.aoeDetails = "2";
        mToolTipInfo.castTimeInfo = "Instant";
        mToolTipInfo.hexPreviewAnim = "Clockwise";
    }

    #region Init Methods
    public override void PostInit()
    {
        base.PostInit();

        // Level 1 Skills
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f); //Firewall Efficiency
        // Slots are (tier, index). Each CUSTOM slot here is read by CheckForUpgrade in this class,
        // while the potency and charge slots are not.
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        // Level 2 Skills
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);    // Potency
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Spreading Flames
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);    // Potency
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Crit chance from Fuelled by Fire

        //Level 3 Skills
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Disabled targets
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Extend Spreading Flames
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Grievous Wounds
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);


        //Level 4 Skills
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Swap positions of the two targets hit
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);    // Cast 3 spaces

    }
    #endregion Init Methods

    protected override void DealDamage(float attackStrength)
    {
        SystemsManager.Instance.StartChildCoroutine(DoCascadingExplosions());
    }


    private IEnumerator DoCascadingExplosions()
    {
        // The initial 0.5 s wait runs before targets are computed, so curCellTargets is only
        // refreshed after this delay.
        yield return new WaitForSeconds(0.5f);
        curCellTargets = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);

        List<Unit> charactersHit = new List<Unit>();
        for (int i= 0; i < curCellTargets.Count; i++)
        {
            EventManager.Instance.TriggerCastElementTypeOnCell(curCellTargets[i], ElementType.FIRE);

            // Each explosion prefab's art component points back at this skill, and a unit standing
            // on the cell is recorded for the later swap.
            GameObject cinders = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(@"Prefabs/Combat/CharacterAbilities/Pyrolancer/FloorExplosion/floorExplosion.prefab"));
            cinders.transform.position = curCellTargets[i].transform.position;
            cinders.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
            FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerPillarExplosion);

            if (curCellTargets[i].Unit != null)
            {
                charactersHit.Add(curCellTargets[i].Unit as Unit);
            }

            // With upgrade (3,0), all explosions fire in the same frame. Otherwise each is
            // followed by 0.5 s, so a three-cell cast spends 0.5 + 3 × 0.5 = 2 s.
            if(CheckForUpgrade(3,0) == false)
            {
                yield return new WaitForSeconds(0.5f);
            }            
        }

        // The swap only happens when exactly two units were recorded; one or three leaves
        // positions unchanged.
        if(CheckForUpgrade(3,0) && charactersHit.Count == 2)
        {
            yield return new WaitForSeconds(0.2f);
            charactersHit[0].SwapUnitsPositions(charactersHit[1]);
        }
    }

    #region Base
    protected override float BonusCritChanceForSkill()
    {
        float bonus = base.BonusCritChanceForSkill();

        if (CheckForUpgrade(1, 3))
        {
            // Adds 5 crit chance per point of the first BuffFuelledByFire's Value. For example,
            // Value 3 adds 15 on top of the base bonus.
            BuffBase fuelledBuff = mLastUser.CurrentBuffs.Find(x => x != null && x is BuffFuelledByFire);
            if (fuelledBuff != null)
            {
                bonus += fuelledBuff.Value * 5;
            }
        }

        return bonus;
    }

    public override void AdditionalDamageCallback()
    {
        // Deal Damage to the character.
        Unit target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(curCellTargets[mCurrentDamageTarget]);

        if (target != null)
        {
            // The cast requires the user to be a Pyrolancer; the burning multiplier is applied
            // after crit scaling.
            var pyrolancer = mLastUser as Pyrolancer;
            BaseClass targetCharacter = target.CharacterClass;
            if (CheckForBlockOrDodge(targetCharacter) == false)
            {
                // Raw Damage
                float damageAmount = GetDamageAmount(mLastUser, mDamageStrength);
                // Any cell after the first takes 0.75 of the raw damage unless upgrade (0,0) is
                // unlocked. For example, raw 100 gives 75 on the second or third cell, before crit
                // and the burning multiplier.
                if (mCurrentDamageTarget != 0)
                {
                    if(CheckForUpgrade(0,0) == false)
                    {
                        damageAmount *= 0.75f;
                    }                    
                }

                bool crit = false;
                if (_CheckForCrit(mLastUser, targetCharacter, 0))
                {
                    crit = true;
                    damageAmount = GetCritDamageAmount(damageAmount);
                }

                // Damage Mults
                var damageMult = (float)pyrolancer.GetBurningMultiplier();
                float totalDamageAmount = damageAmount * damageMult;

                targetCharacter.TakeDamage(this, null, mDamageType, totalDamageAmount, mLastUser, crit, false, true, false, false, true, false);

                #region Upgrade Bonuses
                //Apply Flame Effects
                int cinderDepth = CheckForUpgrade(2, 1) ? 3 : 2;

                // Spreading Flames (if dead)
                if (targetCharacter.IsAlive == false)
                {
                    // A kill with upgrade (1,1) spreads fire from this cell in the user-to-cell
                    // direction, to a depth of 2, or 3 with upgrade (2,1).
                    if(CheckForUpgrade(1,1))
                    {
                        curCellTargets[mCurrentDamageTarget].ApplyFireToCell(
                            Hexagon.GetHexDirection(mLastUser.StageObject.Cell, curCellTargets[mCurrentDamageTarget]), 
                            cinderDepth);
                    }
                }

                // Post dmg debuffs
                // - Disabling Flames
                if(targetCharacter.IsAlive)
                {
                    // Only surviving targets get debuffs: a crit disables them for 1 with upgrade
                    // (2,0), and upgrade (2,2) adds grievous wounds of 1.
                    if(CheckForUpgrade(2,0) && crit)
                    {
                        targetCharacter.AddDebuff(new DebuffDisabled(targetCharacter, null, 1));
                    }

                    if(CheckForUpgrade(2,2))
                    {
                    targetCharacter.AddDebuff(new DebuffGreviousWounds(targetCharacter, 1));
                    }
                }
                #endregion Upgrade Bonuses
            }
        }
        else
        {
            // An empty cell damages obstacles instead, and it still consumes one index so later
            // callbacks stay aligned with the list.
            DealDamageToObstacles(curCellTargets[mCurrentDamageTarget] as MyHexagon, 1f);
        }

        // The index advances on every call, including blocked or dodged hits, and resets to 0 once
        // it reaches the list count.
        mCurrentDamageTarget++;
        if (mCurrentDamageTarget >= curCellTargets.Count)
        {
            mCurrentDamageTarget = 0;
        }
    }

    /// <summary>
    /// Shared between the coroutine, which assigns it, and AdditionalDamageCallback, which reads
    /// it; it is empty until the first cast's coroutine fills it.
    /// </summary>
    private List<Cell> curCellTargets = new List<Cell>();
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        int cellCount = 2;

        if (CheckForUpgrade(3, 1))
        {
            cellCount = 3;

        }
        HexDirection direction = Hexagon.GetHexDirection(castingCell, targetCell);

        // Cells are taken in a straight line from the caster's cell in the target's direction,
        // cellCount long.
        List<Cell> cellList = GetCellsInDirectionFromStart(castingCell, direction, cellCount);

        if (showDamagePreview)
        {
            // The first unit found fixes currentCellCharacter, whose cell is passed to every
            // estimate. Without upgrade (0,0), the modifier shrinks by 0.75 after each unit, so
            // three consecutive units preview at 1, 0.75 and 0.5625 of the burning-multiplied
            // damage.
            BaseClass currentCellCharacter = null;
            float curDamageModifier = 1.0f;
            for (int i = 0; i < cellList.Count; i++)
            {
                if (cellList[i].Unit != null)
                {
                    if (currentCellCharacter == null)
                    {
                        currentCellCharacter = cellList[i].Unit.CharacterClass;
                    }

                    var pyrolancer = mLastUser as Pyrolancer;

                    // Add in Burn multiplier
                    var totalDmgMultiplier = curDamageModifier * (float)pyrolancer.GetBurningMultiplier();

                    float estimatedDamage = EstimatePotentialDamageFromAttack(cellList[i], castingCell, totalDmgMultiplier, currentCellCharacter.StageObject.Cell);
                    cellList[i].Unit.CharacterClass.UpdateDamagePreview(estimatedDamage);

                    if (!CheckForUpgrade(0, 0))
                    {
                        curDamageModifier *= 0.75f;
                    }
                }
            }
        }

        return cellList;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        int cellCount = 2;
        if(CheckForUpgrade(3,1))
        {
            cellCount = 3;
        }

        // The selectable range matches the line length: 2 cells, or 3 with upgrade (3,1).
        return GetAdjacentlyTargettableCells(unit, cellCount);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerPillar);
    }
    #endregion Base
}
