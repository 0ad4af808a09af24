/*
 * Grants an overshield and a lasting arctic shield buff to one allied unit, or to two with upgrade
 * (3,1). Selecting the skill on the taskbar clears any earlier first pick and decides whether a
 * second ally is needed. Picking the first cell switches the skill bar prompt to match. DealDamage
 * builds the target list from FirstCell and mLastCellTargetted, then applies the shield, heal,
 * immunity and defense effects to each unit, with upgrades changing duration and potency. The
 * tooltip value uses the same potency factor plus a mending-based bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityArcticArmor : PlayerSkill
{
	public AbilityArcticArmor(BaseClass c)
		: base(c)
	{
		IdName = "ArcticArmor";
		base.CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
		CanWeCrit = false;
		mResourceSkillAnimation = "Attack1";
		AnimationIsBool = true;
		ForUseOnAlly = true;
		CanTargetSelf = true;
		base.mToolTipInfo.castTimeInfo = "3 Turns";
		SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
	}

	public override void PostInit()
	{
		base.PostInit();
		// Slots are addressed as (tier, index). This class reads the CUSTOM entries back through
		// CheckForUpgrade: (0,1) and (1,1) add duration, (1,2) raises potency, (2,x) and (3,0) add
		// the extra effects in DealDamage, and (3,1) enables the two-ally cast.
		base.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		base.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		CanTargetSameCellTwice = false;
	}

	public override bool OnSelectedOnTaskBar(BaseClass user)
	{
		FirstCell = null;
		// Clearing FirstCell stops a first pick from an earlier cast carrying into this one.
		Requires2Cells = CheckForUpgrade(3, 1);
		return base.OnSelectedOnTaskBar(user);
	}

	public override void SetFirstCellSelected(MyHexagon h)
	{
		base.SetFirstCellSelected(h);
		// The second-ally prompt appears only once a first cell exists and two cells are required.
		// A null cell returns to the first-ally prompt.
		if (h == null || !Requires2Cells)
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
		}
		else
		{
			SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
		}
		UpdateSkillBarInfoDetails();
	}

	public override string GetTooltipDamage()
	{
		// The mending bonus is a percentage of the base heal value. For example, a base of 20 with
		// MENDING 15 gives 3.
		float mendingBonus = mBaseHealValue * (Caster.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.01f);
		// The potency-scaled base is rounded to an int first, then the mending bonus is added and
		// the sum is rounded again. DealDamage's shieldAmount uses the same potency factor but has
		// no mending term.
		return Mathf.Round((float)Mathf.RoundToInt(mBaseHealValue * (CheckForUpgrade(1, 2) ? (1f + SkillUpgradeData.POTENCY_UPGRADE_MEDIUM) : 1f)) + mendingBonus).ToString();
	}

	protected override void DealDamage(float attackStrength)
	{
		// Duration starts at 3 turns, and upgrades (0,1) and (1,1) each add one, giving a range of
		// 3 to 5.
		int duration = 3;
		if (CheckForUpgrade(0, 1))
		{
			duration++;
		}
		if (CheckForUpgrade(1, 1))
		{
			duration++;
		}
		// FirstCell is non-null only when a two-ally cast was made, so the list holds one or two
		// cells.
		List<Cell> targetCells = new List<Cell>();
		targetCells.Add(mLastCellTargetted);
		if (FirstCell != null)
		{
			targetCells.Add(FirstCell);
		}
		for (int i = 0; i < targetCells.Count; i++)
		{
			int iceConsumed = 0;
			if (CheckForUpgrade(2, 0))
			{
				// With (2,0), ice on each valid neighbour of the target is shut down and counted.
				// Find returns only the first match, so at most one ice effect per neighbouring
				// cell is consumed.
				foreach (Cell validCellNeighbour in targetCells[i].GetValidCellNeighbours())
				{
					IceTerrainCellEffect iceTerrainCellEffect = IceTerrainCellEffect.IceCells.Find((IceTerrainCellEffect d) => d.OurCell == validCellNeighbour);
					if (iceTerrainCellEffect != null)
					{
						iceConsumed++;
						iceTerrainCellEffect.Shutdown();
					}
				}
			}
			float shieldAmount = mBaseHealValue * (CheckForUpgrade(1, 2) ? (1f + SkillUpgradeData.POTENCY_UPGRADE_MEDIUM) : 1f);
			// The code expects a unit on every targeted cell, as it reads targetCells[i].Unit without a
			// null check.
			targetCells[i].Unit.CharacterClass.ApplyOvershield(duration, shieldAmount, mLastUser);
			if (CheckForUpgrade(3, 0))
			{
				// Upgrade (3,0) also heals a quarter of the shield, rounded. For example, a shield
				// of 40 heals 10.
				targetCells[i].Unit.CharacterClass.HealSelf(Utility.RoundToInt(shieldAmount * 0.25f));
			}
			targetCells[i].Unit.CharacterClass.AddBuff(new BuffArcticShield(targetCells[i].Unit.CharacterClass, null, duration, CheckForUpgrade(2, 2), CheckForUpgrade(2, 3)));
			if (CheckForUpgrade(2, 1))
			{
				// This runs once per target, so a two-ally cast gives the caster the conditional
				// immunity buff twice.
				mLastUser.AddBuff(new BuffConditionalImmunity(mLastUser, duration));
			}
			if (iceConsumed > 0)
			{
				// Each consumed ice adds 5 to this defense buff. Three iced neighbours give 15.
				targetCells[i].Unit.CharacterClass.AddBuff(new BuffDefense(targetCells[i].Unit.CharacterClass, null, duration, 0f, 5 * iceConsumed));
			}
			UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[1], targetCells[i].Unit.GetHeadOfCharacterWorldPos(), Quaternion.identity);
		}
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		// The animation call is delayed by 0.1 seconds and queued before base.DoSkill runs.
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
		base.DoSkill(user, cell, costsSpirit, attackStrength);
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.IcebinderSupportMagic);
	}
}
