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
		// Upgrade 3,1 allows a second ally, and FirstCell is cleared first so a choice from an
		// earlier selection cannot carry over.
		Requires2Cells = CheckForUpgrade(3, 1);
		return base.OnSelectedOnTaskBar(user);
	}

	public override void SetFirstCellSelected(MyHexagon h)
	{
		base.SetFirstCellSelected(h);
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
		// The tooltip shows the base shield, scaled by 1,2, plus MENDING percent of the base: for
		// example base 20 with MENDING 50 gives 20 + 10 = 30.
		float num = mBaseHealValue * ((float)Caster.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.01f);
		return Mathf.Round((float)Mathf.RoundToInt(mBaseHealValue * (CheckForUpgrade(1, 2) ? (1f + SkillUpgradeData.POTENCY_UPGRADE_MEDIUM) : 1f)) + num).ToString();
	}

	protected override void DealDamage(float attackStrength)
	{
		// Shield duration starts at 3 turns, and each of upgrades 0,1 and 1,1 adds one, up to 5.
		int num = 3;
		if (CheckForUpgrade(0, 1))
		{
			num++;
		}
		if (CheckForUpgrade(1, 1))
		{
			num++;
		}
		List<Cell> list = new List<Cell>();
		list.Add(mLastCellTargetted);
		if (FirstCell != null)
		{
			list.Add(FirstCell);
		}
		for (int i = 0; i < list.Count; i++)
		{
			int num2 = 0;
			if (CheckForUpgrade(2, 0))
			{
				// Upgrade 2,0 takes in the ice on neighbouring cells, ending each effect; every
				// cell consumed adds 5 defence, so 3 cells give 15.
				foreach (Cell validCellNeighbour in list[i].GetValidCellNeighbours())
				{
					IceTerrainCellEffect iceTerrainCellEffect = IceTerrainCellEffect.IceCells.Find((IceTerrainCellEffect d) => d.OurCell == validCellNeighbour);
					if (iceTerrainCellEffect != null)
					{
						num2++;
						iceTerrainCellEffect.Shutdown();
					}
				}
			}
			float num3 = mBaseHealValue * (CheckForUpgrade(1, 2) ? (1f + SkillUpgradeData.POTENCY_UPGRADE_MEDIUM) : 1f);
			// The code expects a unit on every targeted cell, as it reads list[i].Unit without a
			// null check.
			list[i].Unit.CharacterClass.ApplyOvershield(num, num3, mLastUser);
			if (CheckForUpgrade(3, 0))
			{
				list[i].Unit.CharacterClass.HealSelf(Utility.RoundToInt(num3 * 0.25f));
			}
			list[i].Unit.CharacterClass.AddBuff(new BuffArcticShield(list[i].Unit.CharacterClass, null, num, CheckForUpgrade(2, 2), CheckForUpgrade(2, 3)));
			if (CheckForUpgrade(2, 1))
			{
				// Added once per target, so the caster gets this buff twice when two allies are
				// shielded.
				mLastUser.AddBuff(new BuffConditionalImmunity(mLastUser, num));
			}
			if (num2 > 0)
			{
				list[i].Unit.CharacterClass.AddBuff(new BuffDefense(list[i].Unit.CharacterClass, null, num, 0f, 5 * num2));
			}
			UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[1], list[i].Unit.GetHeadOfCharacterWorldPos(), Quaternion.identity);
		}
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		// The animation call is scheduled before base.DoSkill so it follows 0.1 s after the cast
		// starts.
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
		base.DoSkill(user, cell, costsSpirit, attackStrength);
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.IcebinderSupportMagic);
	}
}
