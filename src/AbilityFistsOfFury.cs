/*
 * Dashes the caster to a chosen free cell beside an enemy, channels a flurry on that enemy and
 * finishes with a palm strike. Selection takes two picks: GetTargettableCells first offers free
 * cells near the caster that touch an enemy, then the enemies next to that cell. In the channel
 * phase, each MiscCallback call moves the caster to FirstCell and replays the animation. Once
 * DealDamage has set areWeDone, the next call switches to the Attack3 finisher. With upgrades, a
 * kill picks a nearby nextTarget for the finisher, and (3, 1) restarts the channel on it through
 * StartAttack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AbilityFistsOfFury : PlayerSkill
{
	/// <summary>
	/// Enemy chosen after a kill to take the finisher; when null, DealDamage falls back to the unit
	/// on mLastCellTargetted.
	/// </summary>
	private BaseClass nextTarget;
	/// <summary>
	/// False for the first channel callback and true after it, so the dash sound and trail effect
	/// are skipped on the first pass.
	/// </summary>
	private bool ShowTrace;
	/// <summary>
	/// Switches MiscCallback from the channel branch to the finisher; DealDamage sets it and
	/// StartAttack clears it.
	/// </summary>
	private bool areWeDone;

	/// <summary>
	/// Event played by OnPlayAudio. StartAttack and the finisher branch set it, and OnPlayAudio
	/// replaces it with FModEvents.Count after playing.
	/// </summary>
	FModEvents SoundFx = FModEvents.GrapplerFistsOfFuryDashSound;

	public AbilityFistsOfFury(BaseClass c) : base(c)
	{
		IdName = "FistsOfFury";
		mResourceSkillAnimation = "Channel1";
		CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
		Requires2Cells = true;
		SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
		ShowGhostOnHexHighlight = true;
		IsMovementTypeAbility = true;
		PanToTargetOnUse = false;
	}

	public override void SetFirstCellSelected( MyHexagon h )
	{
		base.SetFirstCellSelected(h);
		// The first pick is the dash cell, so the bar then asks for the enemy to strike.
		if (h == null || !Requires2Cells)
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
		}
		else
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectSecondTarget;
		}

		UpdateSkillBarInfoDetails();
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
	}

	public override void MiscCallback()
	{
		base.MiscCallback();
		if (areWeDone)
		{
			SoundFx = FModEvents.GrapplerFistsOfFuryPalmStrike;
			mResourceSkillAnimation = "Attack3";
			// The Channel1 bool is turned off before DoAnimation plays Attack3. Facing is turned
			// toward nextTarget only when a chain target exists.
			Caster.SetAnimBool("Channel1", false);
			DoAnimation();
			if (nextTarget != null)
				Caster.StageObject.SetFacing( FirstCell.transform.position.x < nextTarget.StageObject.transform.position.x ); 
		}
		else
		{
			FModSounds.Instance.PlayOneShot(FModEvents.GrapplerFistsOfFuryPunches);
			if (ShowTrace)
			{
				FModSounds.Instance.PlayOneShot(FModEvents.GrapplerFistsOfFuryDashSound);
				GameObject fx = GameObject.Instantiate( Caster.StageObject.EffectPrefabs[1] );
				fx.transform.position = Caster.StageObject.transform.position;
				fx.transform.localScale = new Vector3( Caster.StageObject.IsFacingRight ? 1 : -1, 1, 1 );
			}
			ShowTrace = true;
			// On every channel pass the caster is moved to FirstCell and turned to face the
			// targeted cell.
			Caster.StageObject.MoveToNewLocationGradually( FirstCell, 0f, false, false, 0f, 0, false );
			Caster.StageObject.SetFacing(FirstCell.transform.position.x < mLastCellTargetted.transform.position.x);
			DoAnimation();
		}
	}

	protected override void DealDamage(float attackStrength)
	{
		// nextTarget overrides the targeted cell, so after a chain kill the finisher hits the new
		// enemy.
		Unit u = nextTarget == null ? mLastCellTargetted.Unit : nextTarget.StageObject;
		// Allies and empty cells are ignored outright; only an enemy that blocks or dodges sends
		// damage to obstacles on the targeted cell.
		if (u != null && !u.CharacterClass.IsGoodGuy)
		{
			if (u != null && !CheckForBlockOrDodge(u.CharacterClass))
			{
				float dmgAmount = GetDamageAmount( mLastUser, mDamageStrength * attackStrength );
				if (CheckForUpgrade(2, 2))
				{
					// (2, 2) adds 25% before crit against a target carrying any of these four
					// debuffs: 100 becomes 125.
					if (u.CharacterClass.HasDebuff(ResistType.FLANKED) || u.CharacterClass.HasDebuff(ResistType.STUN) ||
					    u.CharacterClass.HasDebuff(ResistType.SLEEP) || u.CharacterClass.HasDebuff(ResistType.BLIND))
					{
						dmgAmount *= 1.25f;
					}
				}
				if(CheckForUpgrade(2,1))
				{
					u.CharacterClass.AddDebuff( new DebuffSunderedArmor( u.CharacterClass, null, 1, 20f ) );
				}
				bool didWeCrit = false;
				if (_CheckForCrit(mLastUser, u.CharacterClass))
				{
					didWeCrit = true;
					dmgAmount = GetCritDamageAmount(dmgAmount);
				}
				u.CharacterClass.TakeDamage(this, null, mDamageType, dmgAmount * 1f, mLastUser, didWeCrit);
				// With (3, 0) a kill grants an overshield of 20% of the user's max HP, with 3 as
				// the first argument: 200 HP gives 40.
				if (!u.CharacterClass.IsAlive && CheckForUpgrade(3, 0))
				{
					mLastUser.ApplyOvershield(3, mLastUser.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.2f, mLastUser, false);
				}

				if (CheckForUpgrade(1, 0))
				{
					u.CharacterClass.AddDebuff(new DebuffWeaken(u.CharacterClass, null, CheckForUpgrade(2, 0) ? 3 : 2));
				}

				// The chaining block runs on channel hits, or on every hit including the finisher
				// with (3, 1).
				if(mResourceSkillAnimation.StartsWith("Channel") || CheckForUpgrade(3,1))
				{
					// Only a kill with (0, 1) looks for another enemy; any other outcome clears
					// nextTarget.
					if(!u.CharacterClass.IsAlive && CheckForUpgrade(0,1))
					{
						BaseClass newTarget = null;
						// The search radius is 1, or 2 with (2, 3), measured from the caster.
						// Because the test is <= and the radius shrinks to each match's distance,
						// the closest living enemy wins and ties go to the later one in
						// GetEnemies. For example, enemies at distances 2, 1 and 1 end on the
						// third.
						int currentDistanceFromCaster = CheckForUpgrade(2, 3) ? 2 : 1;
						foreach(BaseClass b in CombatEngineTIO.Instance.GetEnemies())
						{
							if(b.IsAlive && b.StageObject.Cell != null && b != u.CharacterClass)
							{
								int tempDist = b.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell);
								if(tempDist <= currentDistanceFromCaster)
								{
									currentDistanceFromCaster = tempDist;
									newTarget = b;
								}
							}
						}
						nextTarget = newTarget;
					}
					else
					{
						nextTarget = null;
					}

					// Marks the channel as finished, so the next MiscCallback plays the finisher.
					areWeDone = true;

					// (3, 1) retargets onto the chain enemy and restarts the channel, which resets
					// areWeDone to false.
					if(CheckForUpgrade(3,1) && nextTarget != null)
					{
						mLastCellTargetted = nextTarget.StageObject.Cell;
						StartAttack();
					}
				}
			}
			else
			{
				DealDamageToObstacles(mLastCellTargetted as MyHexagon);
			}
		}
	}

	public override void DoSkill( BaseClass user, Cell cell, bool costsSpirit, float attackStrength )
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// Cleared so the first strike uses the picked cell, not a target left from a previous use.
		nextTarget = null;
		
		StartAttack();
	}

	private void StartAttack()
	{
		// Resets the sequence state for a fresh channel; DoSkill and the (3, 1) chain restart both
		// use it.
		areWeDone = false;
		ShowTrace = false;
		mResourceSkillAnimation = "Channel1";
		SoundFx = FModEvents.GrapplerFistsOfFuryDashSound;
		
		SystemsManager.Instance.DelaySkillCall( this, "DoAnimation", 0.1f );
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		// The base list is built without a preview. Only the targeted unit's preview is updated,
		// and it is doubled: an estimate of 30 shows 60.
		var ret = base.GetTargettedCells(targetCell, castingCell);

		if (showDamagePreview)
		{
			if (targetCell.Unit != null)
			{
				float dmgAmount = EstimatePotentialDamageFromAttack(targetCell, castingCell);
				targetCell.Unit.CharacterClass.UpdateDamagePreview(dmgAmount * 2);
			}
		}
		return ret;
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		List<Cell> targettableCells = new List<Cell>();
		if (FirstCell != null)
		{
			CombatEngineTIO.Instance.SkillBarUiObject.UpdateInfoBar(InfoBarDetailEnum.SelectTarget);
			// Second pick: enemies adjacent to the chosen dash cell.
			targettableCells = FirstCell.GetValidCellNeighboursWithUnits();
			targettableCells.RemoveAll(d => d.Unit.CharacterClass.IsGoodGuy);
		    CanOnlyTargetEmptyCell = CanTargetEmptyCell = false;
		}
		else
		{
			CanOnlyTargetEmptyCell = CanTargetEmptyCell = true;
			// First pick: free cells within 1 of the caster, or within 2 with (0, 0).
			targettableCells.AddRange(CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mLastUser.StageObject.Cell, CheckForUpgrade(0,0) ? 2 : 1).Where(d => !d.IsTaken));
			// Drops cells with no adjacent enemy; i-- keeps the index on the element that shifted
			// into the removed slot.
			for(int i = 0;i < targettableCells.Count; ++i)
				if(targettableCells[i].GetValidCellNeighboursWithUnits().Where(d=>!d.Unit.CharacterClass.IsGoodGuy).ToList().Count == 0)
				targettableCells.RemoveAt(i--);
		}

		return targettableCells;
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(SoundFx);
		// After playing, the event is replaced, so the next OnPlayAudio plays FModEvents.Count
		// unless StartAttack or MiscCallback sets a new one first.
		SoundFx = FModEvents.Count;
	}
}
