/*
 * Sweeps a melee arc around the caster: the three cells nearest the aimed cell, or every
 * neighbouring cell with the FullSweep upgrade. GetTargettedCells builds that cell list both for
 * the damage preview and for DealDamage. DealDamage rolls block, dodge and crit for each occupied
 * cell, damages obstacles in empty ones, and then knocks back each unit hit unless FullSweep is
 * owned. Upgrades set up in PostInit are read back either by grid position through CheckForUpgrade
 * or by name through CustomUpgradeCheck.
 */
using System.Collections.Generic;

public class AbilityCrescentWave : PlayerSkill
{
	public AbilityCrescentWave(BaseClass c) : base(c)
	{
		IdName = "CrescentWave";
		CanTargetEmptyCell = true;
		mResourceSkillAnimation = "Attack5";
		mToolTipInfo.aoeDetails = "3";
		mToolTipInfo.hexPreviewAnim = "AdjacentLeftOrRight";
		mToolTipInfo.castTimeInfo = "Instant";
		CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_ONLY_FULL_BLOCKED;
	}

	/// <summary>
	/// FullSweep turns the swing into an all-round hit with no knockback, so the ability only
	/// reports itself as a push while that upgrade is absent; DealDamage makes the same test before
	/// knocking back.
	/// </summary>
	public override bool GetIsPushAbility( Cell target )
	{
		if (!UpgradeData.CustomUpgradeCheck("FullSweep"))
			return true;
		else
			return false;
	}

	public override void PostInit()
	{
		base.PostInit();
		// Upgrades are addressed by (row, column). DealDamage and GetTargettedCells read (1, 0),
		// (1, 3) and (2, 1) by position and the named effects by string, so moving an entry here
		// changes which behaviour it unlocks.
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_MOV, 1, 1);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL, 1);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_EVASION, 20, 1);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1, 1);
		UpgradeData.GetUpgrade(2, 0).SetEffect("Whiplash");
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 2).SetEffect("CritIncrease");
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(3, 0).SetEffect("SuperSonic");
		UpgradeData.GetUpgrade(3, 1).SetEffect("FullSweep");
	}

	protected override void DealDamage(float attackStrength)
	{
		// The arc is recomputed from the stored target and the user's present cell, so the hit
		// cells follow the current upgrade set.
		var cells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
		int hits = 0;
		// Units that were actually hit are collected here, so the success callbacks, knockback and
		// hit sound run only after all damage in the arc has been dealt.
		List<BaseClass> hitBases = new List<BaseClass>();

		for (int i = 0; i < cells.Count; ++i)
		{
			Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cells[i]);
			if (u != null)
			{
				BaseClass b = u.CharacterClass;

				// A blocked or dodged unit takes nothing and is not knocked back. Without upgrade
				// (1, 0), allied units in the arc are rolled and damaged like enemies.
				if (!CheckForBlockOrDodge(b))
				{
					hitBases.Add(b);
					hits++;

					float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
					if (CheckForUpgrade(1, 3))
					{
						b.AddDebuff(new DebuffSunderedArmor(b, null, 1, 10));
					}

					// Crit is rolled separately for each unit, so one swing can crit some targets
					// and not others.
					bool didWeCrit = false;
					if (_CheckForCrit(mLastUser, b))
					{
						didWeCrit = true;
						dmgAmount = GetCritDamageAmount(dmgAmount);
					}
					b.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, didWeCrit);
				}
			}
            else 
            {
                DealDamageToObstacles(cells[i] as MyHexagon);
            }
		}

		// Each unit hit adds 10 crit chance for one round. Three hits give a single buff of 30,
		// and a swing that hits nothing gives no buff.
		if (UpgradeData.CustomUpgradeCheck("CritIncrease"))
		{
			if (hits > 0)
			{
				float val = hits * 10f;
				mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 1, val, "Critical Chance Up", "Increased Critical Chance for 1 round by " + val, CharacterEnums.CharacterSubStats.CRIT_CHANCE));
			}
		}
		// SuperSonic raises the knockback from 1 to 2 cells; it has no effect while FullSweep
		// suppresses knockback.
		int distance = UpgradeData.CustomUpgradeCheck("SuperSonic") ? 2 : 1;
		if (hitBases.Count > 0)
		{
			foreach (BaseClass b in hitBases)
			{
				UpgradeData.OnAbilitySuccess(mLastUser, b, null, this);
				if (!UpgradeData.CustomUpgradeCheck("FullSweep"))
				{
					// Units are pushed relative to the caster's cell. Whiplash adds Disabled only
					// when KnockbackCharacter returns true, and (2, 1) passes 1 instead of 0 as
					// the third argument.
					if (b.StageObject.KnockbackCharacter(mLastUser.StageObject.Cell, distance, CheckForUpgrade(2, 1) ? 1 : 0) && UpgradeData.CustomUpgradeCheck("Whiplash"))
					{
						b.AddDebuff(new DebuffDisabled(b, null, 1));
					}
				}
			}
			FModSounds.Instance.PlayOneShot(FModEvents.GrapplerCrescentWaveHit);
		}
	}
	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.GrapplerCrescentWave);
	}

	protected override List<Cell> GetTargettedCells( Cell targetCell, Cell castingCell, bool showDamagePreview = false )
	{
		List<Cell> ret = new List<Cell>();
		// With FullSweep the arc is every neighbour of the caster, up to six hexes, and the aimed
		// cell no longer matters.
		if (UpgradeData.CustomUpgradeCheck("FullSweep"))
		{
			ret = castingCell.GetNeighbours();
		}
		else
		{
			ret = CellGrid.Get3CellsAroundUserNearTarget( castingCell, targetCell );
		}
		
		// Upgrade (1, 0) removes cells holding allied units, which keeps them out of both the
		// damage preview and DealDamage.
		if (CheckForUpgrade(1, 0))
			ret.RemoveAll(c => c.Unit != null && c.Unit.CharacterClass.IsGoodGuy);
		if (showDamagePreview)
		{
			for(int i = 0;i < ret.Count; ++i)
			{
				Cell c = ret[i];
				if (c.Unit != null)
				{
					// ret[0] is passed as the last argument for every cell, so all preview
					// estimates share the arc's first cell.
					float dmgAmount = EstimatePotentialDamageFromAttack( c, castingCell, 1f, ret[0] );
					c.Unit.CharacterClass.UpdateDamagePreview(dmgAmount);
				}
			}
		}
		return ret;
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		return unit.Cell.GetValidCellNeighbours();
	}

	public override void DoSkill( BaseClass user, Cell cell, bool costsSpirit, float attackStrength )
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);

		// Only the animation is scheduled here, 0.1 s later; nothing in this method deals damage
		// directly.
		SystemsManager.Instance.DelaySkillCall( this, "DoAnimation", 0.1f );
	}
}
