/*
 * Frost spell that detonates ice on the picked cells. GetCustomTargeting narrows the offered cells
 * to units carrying a FREEZE debuff and, with certain upgrades, to ice wall obstacles.
 * SetFirstCellSelected and StartOfTurn keep the skill bar prompt in step with how many picks have
 * been made. When the cast resolves, DealDamage walks the last targeted cell, then FirstCell, then
 * the neighbours when upgrade (3,1) is owned. It removes FREEZE from each unit there and damages
 * only those that are not good guys. Which side effects run depends on CheckForUpgrade results for
 * the CUSTOM upgrades set in PostInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AbilityFrostBurst : PlayerSkill
{
    public AbilityFrostBurst(BaseClass c) : base(c)
    {
        IdName = "FrostBurst";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        IsDodgeOrBlockable = false;

        this.RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        AnimationIsBool = true;
        mResourceSkillAnimation = "Attack3";

        this.mToolTipInfo.aoeDetails = "1";
        this.mToolTipInfo.castTimeInfo = "1 Turn";

        UseCustomTargeting = true;
        CanTargetSameCellTwice = false;
        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
    }

    public override void PostInit()
    {
        base.PostInit();

        // The row and slot pairs configured here are the ones later queried with CheckForUpgrade.
        // CUSTOM entries have no built-in effect and act only through those checks in this class.
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        //Targeting
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);

        //Hazards
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        //Walls
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }
    /// <summary>
    /// Switches the prompt to ask for a second target once a first cell is chosen, and switches it
    /// back when the choice is cleared with null.
    /// </summary>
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
    /// <summary>
    /// Filters the candidate cells on a copy, so the caller's list is untouched. If fewer than two
    /// cells survive, Requires2Cells is turned off so the cast can complete with a single pick;
    /// nothing in this method turns it back on.
    /// </summary>
    public override List<Cell> GetCustomTargeting(List<Cell> cells)
    {
        //For this method, we always return cells, unlike the GetPotentialTargetCells, which is only for pathing logic.
        //But we're going to copy over all the applicables to the new list so as not to disrupt the original Cells array
        List<Cell> targetableCells = new List<Cell>(cells);

        // By operator precedence this drops every untaken cell and every cell whose unit lacks a
        // FREEZE debuff. Taken cells with no unit survive to the obstacle check below.
        targetableCells.RemoveAll(d => d.IsTaken ==  false || d.Unit != null && !d.Unit.CharacterClass.HasDebuff(ResistType.FREEZE));
        
        for (int i = 0; i < targetableCells.Count; i++)
        {
            // A unit-free cell holding a CombatGridObstacle stays only if the obstacle carries an
            // IceWallTile and either (3,1) is owned or (1,0) is owned with at least one
            // neighbouring opponent. Removing at i-- keeps the index on the element that slid into
            // place. Example: with (3,1) a plain obstacle is removed and an ice wall is kept;
            // without either upgrade both are removed.
            if (targetableCells[i].Unit == null && targetableCells[i].OccupyingObject != null && targetableCells[i].OccupyingObject is CombatGridObstacle)
            {
                if (CheckForUpgrade(3, 1) || (CheckForUpgrade(1, 0) && targetableCells[i].GetNeighbourOpponents(true, null).Count > 0))
                {
                    if (!((targetableCells[i].OccupyingObject as CombatGridObstacle).gameObject.TryGetComponent<IceWallTile>(out _)))
                        targetableCells.RemoveAt(i--);

                    continue;
                }                

                targetableCells.RemoveAt(i--);
            }
        }
        if (targetableCells.Count < 2) 
        {
            Requires2Cells = false;
        }

        return targetableCells;
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // With (3,1) the hit area is the target plus its valid neighbours, and each unit in that
        // area gets a damage preview estimated at strength 1. Otherwise the base area is used.
        if (CheckForUpgrade(3, 1))
        {
            List<Cell> targetCells = targetCell.GetValidCellNeighbours();
            targetCells.Add(targetCell);

            if (showDamagePreview)
            {
                foreach (var cell in targetCells)
                {
                    if (cell.Unit != null)
                    {
                         float amount = EstimatePotentialDamageFromAttack(cell, castingCell, 1, null);
                         cell.Unit.CharacterClass.UpdateDamagePreview(amount);
                    }
                }

            }
            return targetCells;
        }
        return base.GetTargettedCells(targetCell, castingCell, showDamagePreview); 
    }

    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);


        // The picked cells come first (last targeted, then FirstCell), so pickedCellCount marks
        // where full damage ends. Neighbours added for (3,1) skip FirstCell so it is not processed
        // twice.
        List<Cell> targettedCells = new List<Cell>();
        int pickedCellCount = 1;
        targettedCells.Add(mLastCellTargetted);
        if (FirstCell != null)
        {
            pickedCellCount++;
            targettedCells.Add(FirstCell);
        }

        if (CheckForUpgrade(3, 1))
        {
            targettedCells.AddRange(mLastCellTargetted.GetValidCellNeighbours().Where(n => n != FirstCell));
        }

        float damageModifier = 1;
        int cellCount = 0;
        foreach (var cell in targettedCells)
        {
            // Example: with a first cell, pickedCellCount is 2, so the two picked cells take full
            // damage and each neighbour from (3,1) takes half.
            if (cellCount >= pickedCellCount)
            {
                damageModifier = 0.5f;
            }
            // For a cell with a living unit, the FREEZE debuff is consumed whatever the unit's
            // side, but only units that are not good guys take damage.
            if (cell.Unit != null && cell.Unit.CharacterClass.IsAlive)
            {
                UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/IceExplosion/IceExplosion.prefab"), cell.transform.position, Quaternion.identity);
                // Captured before damage so that the (2,1) check further down can tell whether
                // this hit killed the unit.
                BaseClass targetBaseClass = cell.Unit.CharacterClass;
                cell.Unit.CharacterClass.RemoveDebuffByType(ResistType.FREEZE);
                if (!cell.Unit.CharacterClass.IsGoodGuy)
                {
                    // Example: mDamageStrength 10, attackStrength 1 and a neighbour modifier of
                    // 0.5 pass 5 to GetDamageAmount. A crit then reworks that result through
                    // GetCritDamageAmount.
                    float damageAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength * damageModifier);
                    bool isCrit = false;
                    if (_CheckForCrit(mLastUser, cell.Unit.CharacterClass, 0f))
                    {
                        isCrit = true;
                        damageAmount = GetCritDamageAmount(damageAmount);
                    }
                    cell.Unit.CharacterClass.TakeDamage(this, null, mDamageType, damageAmount, mLastUser, isCrit, false, true, false, false, true, false);
                }
                if (CheckForUpgrade(1, 2) && cell != null && cell.Unit != null && !cell.Unit.CharacterClass.IsGoodGuy)
                {
                    cell.Unit.CharacterClass.AddDebuff(new DebuffSunderedArmor(cell.Unit.CharacterClass, null, 1, 10f));
                }
                if (CheckForUpgrade(2, 0) && cell.Unit != null && !cell.Unit.CharacterClass.IsGoodGuy)
                {
                    cell.Unit.CharacterClass.AddDebuff(new DebuffGreviousWounds(cell.Unit.CharacterClass, 3));
                }
                // With (1,0), every unit that GetNeighbourOpponents returns for this cell has its
                // conditions cleared and gets BuffConditionalImmunity with a value of 3.
                if (CheckForUpgrade(1, 0))
                {
                    foreach (Unit target in cell.GetNeighbourOpponents(true, null))
                    {
                        target.CharacterClass.ClearConditions(false, true, true, 0);
                        target.CharacterClass.AddBuff(new BuffConditionalImmunity(target.CharacterClass, 3));
                    }
                }
                // Refunds one use when this cell's unit died during the cast. Clearing
                // OncePerCombatRechargeAvailable stops any later kill from refunding again while
                // the flag stays false.
                if (CheckForUpgrade(2, 1) && targetBaseClass != null && !targetBaseClass.IsAlive && OncePerCombatRechargeAvailable)
                {
                    OncePerCombatRechargeAvailable = false;
                    UpgradeData.GiveNumUses(1); 
                }
                if (CheckForUpgrade(2, 3))
                {
                    foreach (Cell c in cell.GetValidCellNeighbours())
                    {
                        c.ApplyIceToCell();
                    }
                }
            }
            else
            {
                // A cell without a living unit, such as an ice wall offered by custom targeting,
                // takes 99999 obstacle damage. (1,0) still applies to the opponents around it.
                DealDamageToObstacles(cell as MyHexagon, 99999);
                if (CheckForUpgrade(1, 0))
                {
                    foreach (Unit target in cell.GetNeighbourOpponents(true, null))
                    {
                        target.CharacterClass.ClearConditions(false, true, true, 0);
                        target.CharacterClass.AddBuff(new BuffConditionalImmunity(target.CharacterClass, 3));
                    }
                }
            }
            // Effect prefab index 3 is spawned on every processed cell and parented to it, whether
            // or not a unit was there.
            UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[3], cell.transform.position, Quaternion.identity, cell.transform);
            cellCount++;
        }
    }

    public override bool StartOfTurn(BaseClass caster)
    {
        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;

        return base.StartOfTurn(caster);
    }
    /// <summary>
    /// Each selection clears FirstCell. (3,0) forces two picks, but Requires2Cells is only ever
    /// raised here, and GetCustomTargeting may lower it.
    /// </summary>
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        FirstCell = null;

        if (CheckForUpgrade(3, 0))
        {
            Requires2Cells = true;
        }

        return base.OnSelectedOnTaskBar(user);
    }

    /// <summary>
    /// The cast sound is played here, while OnPlayAudio is overridden to do nothing.
    /// </summary>
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        DoAnimation();
        FModSounds.Instance.PlayOneShot(FModEvents.IcebinderLargeCast);
    }

    public override void OnPlayAudio() { }
}
