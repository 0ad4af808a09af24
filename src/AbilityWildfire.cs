/*
 * Sets fire to a straight line of hexes running from the caster through an adjacent target cell.
 * GetTargettedCells picks the direction and length, stores the direction in a field and cuts the
 * line at the first missing or invalid hex. DealDamage reuses that line, and SetFireToCell lights
 * each cell and then calls AddBurn to burn the unit there or damage obstacles. Upgrades change the
 * line length, fire duration, burn amount, ally protection, blind, condition clearing and, under
 * (3,1), direct damage.
 */
using System.Collections.Generic;

public class AbilityWildfire : PlayerSkill {
    /// <summary>
    /// Direct damage and damage previews happen only with upgrade (3,1).
    /// </summary>
    public override bool HasAttackPower { get { return CheckForUpgrade(3,1); } }
    int RoundsMakingFires;
    List<FireOnTile> Fires = new List<FireOnTile>();
    /// <summary>
    /// Set by GetTargettedCells and read by SetFireToCell, so the line must be computed before its
    /// cells are lit, as DealDamage does.
    /// </summary>
    HexDirection directionToSpread = HexDirection.TOTAL_DIRECTIONS;
    /// <summary>
    /// Raised to 4 by GetTargettedCells once upgrade (1,0) is unlocked, and never set back to 3 in
    /// this class.
    /// </summary>
    int TotalHexesToSpreadTo = 3;

    public AbilityWildfire(BaseClass c) : base ( c )
    {
        IdName = "Wildfire";
        CanTargetEmptyCell = true;
        ForUseOnAlly = false;
        CanTargetSelf = false;
        CanWeCrit = false;
        mResourceSkillAnimation = Enums.PlayerAnimations.Attack1;

        mToolTipInfo.aoeDetails = "3";
        mToolTipInfo.castTimeInfo = "Instant";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
		SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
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
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    private void AddBurn(Cell cell, Unit target)
    {
        if(target != null)
        {
            // Under upgrade (2,0) allies are spared, and anyone else is affected only if they
            // neither block nor dodge.
            if ((!CheckForUpgrade(2, 0) || !target.CharacterClass.IsGoodGuy) && !CheckForBlockOrDodge(target.CharacterClass))
            {
                if (CheckForUpgrade(3, 0))
                {
                    // Under upgrade (3,0), conditions are cleared before the burn is applied.
                    target.CharacterClass.ClearConditions(true, false, false, 0);
                }

                // Passes 2 under upgrade (1,3), otherwise 1, the same value SetFireToCell gives
                // the fire's BurnStacksToAdd.
                target.CharacterClass.ApplyBurnToTarget(99, CheckForUpgrade(1, 3) ? 2 : 1, mLastUser);

                if (CheckForUpgrade(2, 1))
                {
                    target.CharacterClass.AddDebuff(new DebuffBlind(target.CharacterClass, null, 1));
                }
            }

        }else
		{
			// With no unit on the cell, the fire damages obstacles there.
			DealDamageToObstacles(cell as MyHexagon, 1.0f);
		}
    }
    protected override void DealDamage(float attackStrength)
    {
		if (mLastCellTargetted != null)
        {
            // The line is recomputed from the caster's current cell, which also refreshes
            // directionToSpread for SetFireToCell.
            var cells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell);
            foreach (Cell cell in cells)
            {
                SetFireToCell(cell);
            }
        }
    }

    private void SetFireToCell(Cell cell)
    {
        if (cell != null)
        { 
            // Under upgrade (2,0), a cell holding an ally gets no fire at all.
            if(!CheckForUpgrade(2,0) || cell.Unit == null || !cell.Unit.CharacterClass.IsGoodGuy)
            {
                // A null result means no fire was placed, so nothing else happens for this cell.
                var fire = cell.ApplyFireToCell(directionToSpread, 2);
                if (fire != null)
                {
                    fire.BurnStacksToAdd = CheckForUpgrade(1,3) ? 2 : 1;
                    // Length starts at 2 and gains 1 each for upgrades (0,1) and (1,1), so both
                    // together give 4 rounds.
                    int fireLength = 2;
                    if (CheckForUpgrade(0, 1))
                        fireLength++;
                    if (CheckForUpgrade(1, 1))
                        fireLength++;
                    fire.DestroyInNumRounds = fire.InitialFireLength = fireLength;
                    fire.RefreshOnEnemyDeath = CheckForUpgrade(2,2);
                    Fires.Add(fire);

                    AddBurn(cell, CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell));

                    if (CheckForUpgrade(3, 1) && cell.Unit != null)
                    {
                        // Scaled by the caster's burning multiplier, the same factor the damage
                        // preview uses.
                        float fireDmg = GetDamageAmount(mLastUser, mDamageStrength);
                        fireDmg *= (mLastUser as Pyrolancer).GetBurningMultiplier();
                        cell.Unit.CharacterClass.TakeDamage(this, null, mDamageType, fireDmg, mLastUser, false, false);
                    }
                }
            }
        }
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell,  bool showDamagePreview = false)
    {
       if(UpgradeData.GetUpgrade(1, 0).IsUnlocked)
        {
            TotalHexesToSpreadTo = 4;
        }
        directionToSpread = Hexagon.GetHexDirection(castingCell, targetCell);
        var targettedCells = GetCellsInDirectionFromStart(castingCell, directionToSpread, TotalHexesToSpreadTo, false);
        for (int i = 0; i < targettedCells.Count; i++)
        {
            if ((targettedCells[i] == null) || !targettedCells[i].ValidHexInCombat)
            {
                // Everything from the first null or invalid hex onward is dropped, so the fire
                // never jumps a gap. With cells valid, invalid, valid, only the first remains.
                targettedCells.RemoveRange(i, targettedCells.Count - i);
                break;
            }
        }

        // The preview is shown only when requested and only under upgrade (3,1), and each estimate
        // is scaled by the burning multiplier.
        if (showDamagePreview && HasAttackPower)
        {
            for (int i = 0; i < targettedCells.Count; i++)
            {
                if (targettedCells[i].Unit != null)
                {
                    float prev = 0;

                    prev = EstimatePotentialDamageFromAttack(targettedCells[i], castingCell, mDamageStrength);

                    prev *= (mLastUser as Pyrolancer).GetBurningMultiplier();

                    targettedCells[i].Unit.CharacterClass.UpdateDamagePreview(prev);
                }
            }
        }
        return targettedCells;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Only cells next to the caster can be picked, which fixes the line to one of the hex
        // directions.
        return unit.Cell.GetValidCellNeighbours();
    }

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerWildfire);
	}
}
