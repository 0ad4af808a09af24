/*
 * Nets an enemy and moves the user onto the cell that GetCellBehind gives for the user's cell and
 * that enemy. GetTargettableCells offers only enemies whose such cell is free. GetTargettedCells
 * shows that cell as the ghost hex. DoSkill adds self buffs and queues DoAnimation. DealDamage
 * restrains the target and applies the upgrade effects, and MiscCallback starts the two-leg move.
 * The landing cell is worked out again from the user's current cell, so the user must still stand
 * on the casting cell when _doFlip begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityRestrainingOrder : PlayerSkill
{
	/// <summary>
	/// Reports no attack power; the only damage here is the optional upgrade (1,2) hit.
	/// </summary>
	public override bool HasAttackPower => false;

	public AbilityRestrainingOrder(BaseClass c)
		: base(c)
	{
		IdName = "RestrainingOrder";
		CanWeCrit = false;
		CanTargetEmptyCell = false;
		mResourceSkillAnimation = "Attack4";
		RequireEmptyCellBehind = true;
		mToolTipInfo.aoeDetails = "3";
		mToolTipInfo.hexPreviewAnim = "AdjacentLeftOrRight";
		mToolTipInfo.castTimeInfo = "Instant";
		CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
		ShowGhostOnHexHighlight = true;
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f, 1);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f, 1);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f, 1);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f, 1);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f, 1);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_LARGE);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM);
	}

	protected override void DealDamage(float attackStrength)
	{
		base.DealDamage(attackStrength);
		// Set to -1 when the target is left of the user's cell, else 1. It is used as the x scale
		// to mirror the net.
		float facing = ((mLastCellTargetted.transform.position.x < mLastUser.StageObject.Cell.transform.position.x) ? (-1f) : 1f);
		GameObject netProjectile = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/NetProjectile.prefab"), Vector3.zero, Quaternion.identity);
		// Because worldPositionStays is false, the Vector3.zero spawn becomes a zero local offset
		// at the target's center.
		netProjectile.transform.SetParent(mLastCellTargetted.Unit.CharacterClass.StageObject.GetCenterOfCharacter(), worldPositionStays: false);
		netProjectile.transform.localScale = new Vector3(facing, 1f, 1f);
		// Restrain lasts 2, or 3 with upgrade (2,0). The same value is used for Blind and for the
		// (3,1) neighbour restrains.
		mLastCellTargetted.Unit.CharacterClass.AddDebuff(new DebuffRestrain(mLastCellTargetted.Unit.CharacterClass, null, CheckForUpgrade(2, 0) ? 3 : 2));
		if (CheckForUpgrade(2, 3))
		{
			mLastCellTargetted.Unit.CharacterClass.AddDebuff(new DebuffBlind(mLastCellTargetted.Unit.CharacterClass, null, CheckForUpgrade(2, 0) ? 3 : 2));
		}
		// This hit uses mDamageStrength alone, without attackStrength, and its crit roll gets no
		// bonus chance.
		if (CheckForUpgrade(1, 2))
		{
			float damageAmount = GetDamageAmount(mLastUser, mDamageStrength);
			bool isCrit = false;
			if (_CheckForCrit(mLastUser, mLastCellTargetted.Unit.CharacterClass))
			{
				isCrit = true;
				damageAmount = GetCritDamageAmount(damageAmount);
			}
			mLastCellTargetted.Unit.CharacterClass.TakeDamage(this, null, mDamageType, damageAmount * 1f, mLastUser, isCrit);
		}
		if (CheckForUpgrade(3, 0))
		{
			mLastCellTargetted.Unit.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0);
		}
		if (CheckForUpgrade(3, 1))
		{
			// Neighbours are read from mLastCellTargetted, which is the target's cell before any
			// upgrade (3,0) knockback above.
			List<Unit> neighbourOpponents = mLastCellTargetted.GetNeighbourOpponents();
			foreach (Unit opponent in neighbourOpponents)
			{
				opponent.CharacterClass.AddDebuff(new DebuffRestrain(opponent.CharacterClass, null, CheckForUpgrade(2, 0) ? 3 : 2));
			}
		}
	}

	public override void MiscCallback()
	{
		base.MiscCallback();
		SystemsManager.Instance.StartChildCoroutine(_doFlip());
	}

	private IEnumerator _doFlip()
	{
		// The landing cell is taken from the user's current cell. AttemptMoveToNewCell at the end
		// commits the grid move only after both visual legs finish.
		Cell cellBehind = mLastUser.StageObject.Cell.GetCellBehind(mLastCellTargetted);
		TinyTween.Vector3Tween v = new TinyTween.Vector3Tween();
		// First leg: cellBehind − (cellBehind − start)·0.5 is the midpoint, reached in 0.5 s. For
		// example, start x 0 and landing x 4 gives x 2. Both legs keep the transform's z.
		v.Start(mLastUser.StageObject.transform.position, cellBehind.transform.position - (cellBehind.transform.position - mLastUser.StageObject.transform.position) * 0.5f, 0.5f, TinyTween.ScaleFuncs.SineEaseIn);
		while (v.State == TinyTween.TweenState.Running)
		{
			v.Update(Time.deltaTime);
			mLastUser.StageObject.transform.position = new Vector3(v.CurrentValue.x, v.CurrentValue.y, mLastUser.StageObject.transform.position.z);
			yield return null;
		}
		// Second leg runs from the midpoint to the landing cell over 0.8 s.
		v = new TinyTween.Vector3Tween();
		v.Start(mLastUser.StageObject.transform.position, cellBehind.transform.position, 0.8f, TinyTween.ScaleFuncs.SineEaseIn);
		while (v.State == TinyTween.TweenState.Running)
		{
			v.Update(Time.deltaTime);
			mLastUser.StageObject.transform.position = new Vector3(v.CurrentValue.x, v.CurrentValue.y, mLastUser.StageObject.transform.position.z);
			yield return null;
		}
		mLastUser.StageObject.AttemptMoveToNewCell(cellBehind, false, 0f);
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		List<Cell> targettedCells = new List<Cell> { targetCell };
		// The ghost hex is the cell behind the target as seen from castingCell; it becomes the
		// second targetted entry.
		SpecialGhostHex = castingCell.GetCellBehind(targetCell) as MyHexagon;
		targettedCells.Add(SpecialGhostHex);
		// A preview is shown only when upgrade (1,2) adds a hit.
		if (showDamagePreview && targetCell.Unit && CheckForUpgrade(1, 2))
		{
			float damagePreview = EstimatePotentialDamageFromAttack(targetCell, castingCell, 1f);
			targetCell.Unit.CharacterClass.UpdateDamagePreview(damagePreview);
		}
		return targettedCells;
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.HuntressRestrainingOrder);
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		List<Cell> targettableCells = new List<Cell>();
		foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			int distance = enemy.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell);
			// Keeps distance 1, or distance 2 with upgrade (0,1). Distance 2 without the upgrade
			// makes both parts true and is skipped; distance 3 is always skipped.
			if ((!CheckForUpgrade(0, 1) || distance > 2) && distance > 1)
			{
				continue;
			}
			if (CellGrid.IsAttackableCell(enemy.StageObject.Cell))
			{
				Cell cellBehind = mLastUser.StageObject.Cell.GetCellBehind(enemy.StageObject.Cell);
				// The landing cell must exist, be a valid combat hex and be free, since _doFlip
				// moves the user onto it.
				if (cellBehind != null && cellBehind.ValidHexInCombat && !cellBehind.IsTaken)
				{
					targettableCells.Add(enemy.StageObject.Cell);
				}
			}
		}
		return targettableCells;
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit = false, float attackStrength = 1f)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		if (CheckForUpgrade(0, 0))
		{
			mLastUser.AddBuff(new BuffIgnoreAOO(mLastUser, 1));
		}
		if (CheckForUpgrade(1, 0))
		{
			mLastUser.AddBuff(new BuffRestrainingOrder(mLastUser, 1));
		}
		if (CheckForUpgrade(2, 1))
		{
			// Existing conditions are cleared before BuffConditionalImmunity is added, so the
			// clear cannot touch that buff.
			mLastUser.ClearConditions();
			mLastUser.AddBuff(new BuffConditionalImmunity(mLastUser));
		}
		// All self buffs are added before DoAnimation is queued.
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
	}
}
