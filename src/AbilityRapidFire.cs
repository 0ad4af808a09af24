/*
 * Fires a ranged multi-shot attack. DoSkill resets the per-cast crit bonus and shot counter, then
 * queues DoAnimation by name. Each DealDamage call plays the arrow sound, shows the arrow and
 * counts the shot. MiscCallback resolves the hit and scales it by the strength DealDamage saved,
 * so it expects DealDamage for the same shot to have run first. A kill can move mLastCellTargetted
 * to a nearby enemy, which redirects the remaining shots.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityRapidFire : PlayerSkill
{
	/// <summary>
	/// Extra crit chance passed to _CheckForCrit. It is reset to 0 each cast, and with upgrade
	/// (0,1) it rises by 5 before each landed hit's crit roll, so successive hits roll with 5, 10,
	/// then 15.
	/// </summary>
	private float BonusCritChance;

	/// <summary>
	/// Counts the shots fired by DealDamage in the current cast.
	/// </summary>
	private int numShots;

	/// <summary>
	/// Strength from the latest DealDamage call, multiplied into the hit in MiscCallback.
	/// </summary>
	private float lastAttackStrength = 1f;

	public AbilityRapidFire(BaseClass c)
		: base(c)
	{
		IdName = "RapidFire";
		mResourceSkillAnimation = "Attack3";
		CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
		SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
	}

	protected override void DealDamage(float attackStrength)
	{
		// If the cell holds neither a unit nor an obstacle, only the sound plays, but the shot is
		// still counted below.
		Unit unit = mLastCellTargetted.Unit;
		lastAttackStrength = attackStrength;
		FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
		if (unit != null)
		{
			(mLastUser as Huntress).TriggerShootArrowAtTargetAnim(unit.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), this);
		}
		else if (((MyHexagon)mLastCellTargetted).Obstacle != null)
		{
			(mLastUser as Huntress).TriggerShootArrowAtTargetAnim(mLastCellTargetted.transform.position, this);
		}
		// Every shot is counted, including ones with nothing to aim at. On the second shot,
		// upgrade (2,2) starts the extra-shot coroutine; the test is == 2, so the third shot does
		// not start another.
		if (++numShots == 2 && CheckForUpgrade(2, 2))
		{
			SystemsManager.Instance.StartChildCoroutine(_waitFor3rdShot());
		}
	}

	/// <summary>
	/// Waits 0.35 s, fires the Attack0 trigger for the extra shot, then waits 1.5 s before passing
	/// the turn on from the user.
	/// </summary>
	private System.Collections.IEnumerator _waitFor3rdShot()
	{
		yield return new WaitForSeconds(0.35f);
		mLastUser.StageObject.GetAnimator().SetTrigger("Attack0");
		yield return new WaitForSeconds(1.5f);
		CombatEngineTIO.Instance.GoToNextTurn(mLastUser);
	}

	public override void MiscCallback()
	{
		base.MiscCallback();
		Unit unit = mLastCellTargetted.Unit;
		// A shot at a unit that dodges or blocks falls to the else branch, like an empty cell, and
		// hits obstacles on that cell instead.
		if (unit != null && !CheckForBlockOrDodge(unit.CharacterClass))
		{
			float damageAmount = GetDamageAmount(mLastUser, mDamageStrength * lastAttackStrength);
			if (CheckForUpgrade(0, 1))
			{
				BonusCritChance += 5f;
			}
			// Adds 35% when the target has no neighbouring opponents. This happens before the crit
			// roll, so a crit multiplies the raised value: 40 becomes 54 first.
			if (CheckForUpgrade(3, 1) && unit.Cell.GetNeighbourOpponents().Count == 0)
			{
				damageAmount += damageAmount * 0.35f;
			}
			if (CheckForUpgrade(2, 1))
			{
				unit.CharacterClass.AddDebuff(new DebuffMarked(unit.CharacterClass, null));
			}
			bool isCrit = false;
			if (_CheckForCrit(mLastUser, unit.CharacterClass, BonusCritChance))
			{
				isCrit = true;
				damageAmount = GetCritDamageAmount(damageAmount);
			}
			if (CheckForUpgrade(1, 0))
			{
				unit.CharacterClass.ApplySlow(2);
			}
			bool bowKnockbackActive = false;
			// The knockback flag is set only when the target's DEF sub-stat is at most 20.
			if (CheckForUpgrade(1, 3) && unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20f)
			{
				bowKnockbackActive = true;
			}
			unit.CharacterClass.TakeDamage(this, null, mDamageType, damageAmount, mLastUser, isCrit, false, true, bowKnockbackActive);
			if (!unit.CharacterClass.IsAlive)
			{
				// Refunds one use at most once per combat, guarded by
				// OncePerCombatRechargeAvailable.
				if (CheckForUpgrade(3, 0) && OncePerCombatRechargeAvailable)
				{
					OncePerCombatRechargeAvailable = false;
					UpgradeData.GiveNumUses(1);
				}
				if (CheckForUpgrade(2, 0))
				{
					mLastUser.HealSelf(50);
				}
				// Retarget search. Seeding with Range limits it to enemies within Range, and
				// because of <= a later enemy in GetEnemies wins a tie. Dead enemies, enemies
				// without a cell and the just-killed target are skipped.
				BaseClass nearestEnemy = null;
				int nearestDistance = Range;
				foreach (BaseClass enemy in CombatEngineTIO.Instance.GetEnemies())
				{
					if (enemy.IsAlive && !(enemy.StageObject.Cell == null) && enemy != mLastTarget.CharacterClass)
					{
						int distance = enemy.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell);
						if (distance <= nearestDistance)
						{
							nearestDistance = distance;
							nearestEnemy = enemy;
						}
					}
				}
				if (nearestEnemy != null)
				{
					// Later shots read mLastCellTargetted, so they fly at the new enemy. SetFacing
					// gets true when that enemy's x is greater than the user's.
					mLastCellTargetted = nearestEnemy.StageObject.Cell;
					if (!(nearestEnemy.StageObject == null))
					{
						mLastUser.StageObject.SetFacing(nearestEnemy.StageObject.transform.position.x > mLastUser.StageObject.transform.position.x);
					}
				}
			}
		}
		else
		{
			DealDamageToObstacles((MyHexagon)mLastCellTargetted, 1f);
		}
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		List<Cell> targettedCells = base.GetTargettedCells(targetCell, castingCell);
		// The preview assumes every shot lands. It is one shot's estimate times 2, or times 3 with
		// upgrade (2,2); for example, 12 per shot previews 24 or 36.
		if (showDamagePreview && targetCell.Unit)
		{
			float shotDamage = EstimatePotentialDamageFromAttack(targetCell, castingCell, 1f);
			targetCell.Unit.CharacterClass.UpdateDamagePreview(shotDamage * (CheckForUpgrade(2, 2) ? 3 : 2));
		}
		return targettedCells;
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit = false, float attackStrength = 1f)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// Both counters are reset before DoAnimation is queued, so each cast starts from zero.
		BonusCritChance = 0f;
		numShots = 0;
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.BowPull);
	}
}
