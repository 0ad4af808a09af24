/*
 * Marks the targeted enemy and gives the user a BuffTrueSight. Upgrades lengthen the mark, change
 * the buff's values and flags, add spirit, and spread the mark to more enemies. DoSkill only
 * queues DoAnimation; every effect is applied in DealDamage from mLastCellTargetted and mLastUser.
 */
using UnityEngine;

public class AbilityTrueSight : PlayerSkill
{
	public override bool HasAttackPower => false;

	public AbilityTrueSight(BaseClass c)
		: base(c)
	{
		IdName = "TrueSight";
		CanTargetEmptyCell = false;
		mResourceSkillAnimation = "Attack5";
		CanWeCrit = false;
		IsDodgeOrBlockable = false;
		CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DEBUFF;
		RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
	}

	protected override void DealDamage(float attackStrength)
	{
		// Read through the grid. An empty cell skips the mark, but the spirit, buff and spread
		// steps still run.
		Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
		if (unitOfCell != null)
		{
			// The mark value is 3, or 4 with upgrade (1,0); both spread loops below use the same
			// rule.
			int value = (CheckForUpgrade(1, 0) ? 4 : 3);
			unitOfCell.CharacterClass.AddDebuff(new DebuffMarked(unitOfCell.CharacterClass, null, value));
		}
		if (CheckForUpgrade(1, 1))
		{
			mLastUser.ModifySpirit(15);
		}
		// The shield is 15 with (1,2), else 0. The duration is 3, plus 1 with (0,1) and plus 1
		// with (2,3), so it ranges from 3 to 5.
		float spiritShield = (CheckForUpgrade(1, 2) ? 15 : 0);
		int sightDuration = (CheckForUpgrade(0, 1) ? 4 : 3);
		if (CheckForUpgrade(2, 3))
		{
			sightDuration++;
		}
		mLastUser.AddBuff(new BuffTrueSight(mLastUser, sightDuration, spiritShield, CheckForUpgrade(2, 1), CheckForUpgrade(2, 2), CheckForUpgrade(2, 0)));
		if (CheckForUpgrade(3, 0))
		{
			foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
			{
				Unit unit = enemy.StageObject;
				// Skips the main target, which is already marked. An enemy that both bleeds and
				// neighbours the target gets AddDebuff from both loops.
				if (unit != unitOfCell && unit.CharacterClass.HasDebuff(ResistType.BLEED))
				{
					int value2 = (CheckForUpgrade(1, 0) ? 4 : 3);
					unit.CharacterClass.AddDebuff(new DebuffMarked(unit.CharacterClass, null, value2));
				}
			}
		}
		if (CheckForUpgrade(3, 1))
		{
			foreach (Unit neighbourOpponent in mLastCellTargetted.GetNeighbourOpponents())
			{
				int value3 = (CheckForUpgrade(1, 0) ? 4 : 3);
				neighbourOpponent.CharacterClass.AddDebuff(new DebuffMarked(neighbourOpponent.CharacterClass, null, value3));
			}
		}
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit = false, float attackStrength = 1f)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.HuntressTrueSight);
	}
}
