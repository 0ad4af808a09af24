/*
 * Fires arrows along a straight line of cells from the caster, or with (3,0) at enemy or
 * object-bearing neighbours of a chosen cell. Without (3,1), the skill channels first: DoSkill
 * starts a channel of LengthOfChannel turns, subscribes knockout, death and combat-end handlers
 * that cancel it, and passes the turn after one second. FinishChanneling then starts _unleash if
 * the channel is still active. With (3,1), _unleash starts at once. _unleash plays the shot
 * animation, and doAttackArrows gathers the target cells and triggers one arrow animation per
 * cell. MiscCallback resolves one cell per call through CurIndexOfVolley, and after the last cell
 * the turn passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityVolley : PlayerSkill
{
	/// <summary>
	/// Holds the index of the next cell MiscCallback will resolve. doAttackArrows sets it back to
	/// 0.
	/// </summary>
	private int CurIndexOfVolley;

	/// <summary>
	/// Cleared at the start of each cast and filled by doAttackArrows with the cells to hit.
	/// </summary>
	private List<Cell> targetsOfVolley = new List<Cell>();

	public override void PostInit()
	{
		base.PostInit();
		base.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		base.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
	}

	public AbilityVolley(BaseClass c)
		: base(c)
	{
		base.CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
		IdName = "Volley";
		Description = "";
		CanWeCrit = true;
		CanTargetEmptyCell = true;
		AnimationIsBool = true;
		mResourceSkillAnimation = "Channel1";
		base.mToolTipInfo.aoeDetails = "1";
		base.mToolTipInfo.castTimeInfo = "Instant";
		SkillBarInfoType = InfoBarDetailEnum.SelectDirection;
	}

	public override int LengthOfChannel
	{
		get
		{
			// Channel length is 5 turns by default, 4 with (1,1), 3 with (2,1) and 0 with (3,1).
			// Checks run from the strongest upgrade down, so (2,1) wins over (1,1) when both are
			// owned.
			if (CheckForUpgrade(3, 1))
			{
				return 0;
			}
			if (CheckForUpgrade(2, 1))
			{
				return 3;
			}
			if (CheckForUpgrade(1, 1))
			{
				return 4;
			}
			return 5;
		}
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.QuiverAndPullBow);
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		targetsOfVolley = new List<Cell>();
		// The animation fields are reset on every cast because _unleash, FinishChanneling and
		// InterruptCasting overwrite them. The instant clip is used with (3,1), and the Channel1
		// bool otherwise.
		if (CheckForUpgrade(3, 1))
		{
			mResourceSkillAnimation = "Attack6";
			AnimationIsBool = false;
			base.IsCurrentlyChanneling = false;
		}
		else
		{
			AnimationIsBool = true;
			mResourceSkillAnimation = "Channel1";
		}
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		if (!CheckForUpgrade(3, 1))
		{
			base.IsCurrentlyChanneling = true;
			CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
			// These handlers let the caster's knockout or death, or the end of combat, cancel the
			// channel through Reset, which unsubscribes all three.
			EventManager.Instance.OnCharacterKnockedOutEvent += DispellChannel;
			EventManager.Instance.OnCharacterDiedEvent += OnDied;
			EventManager.Instance.OnCombatEnd += EndOfCombat;
			// The turn passes after one second while the channel continues across turns.
			SystemsManager.Instance.StartChildCoroutine(_delayStart());
			SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
		}
		else
		{
			SystemsManager.Instance.StartChildCoroutine(_unleash());
		}
	}

	private void OnDied(BaseClass bc, Cell c)
	{
		DispellChannel(bc);
	}

	private void DispellChannel(BaseClass bc)
	{
		// Knockouts and deaths of any character arrive here, but only the caster's own cancels the
		// channel.
		if (bc == mLastUser)
		{
			Reset();
		}
	}

	private void EndOfCombat(EndOfCombatReason reason)
	{
		Reset();
	}

	private void Reset()
	{
		// Removing a handler that is not subscribed does nothing, so Reset can run more than once
		// per cast.
		base.Caster.SetAnimBool("Channel1", false, true);
		base.IsCurrentlyChanneling = false;
		EventManager.Instance.OnCharacterKnockedOutEvent -= DispellChannel;
		EventManager.Instance.OnCharacterDiedEvent -= OnDied;
		EventManager.Instance.OnCombatEnd -= EndOfCombat;
	}

	private IEnumerator _delayStart()
	{
		yield return new WaitForSeconds(1f);
		CombatEngineTIO.Instance.GoToNextTurn(mLastUser);
	}

	public override void InterruptCasting()
	{
		// Random.Range(0, 100) returns 0 to 99, and the <= 50 test passes for 51 of those values.
		// So an interrupted channel with (1,0) refunds a use 51% of the time.
		if (base.IsCurrentlyChanneling && CheckForUpgrade(1, 0) && UnityEngine.Random.Range(0, 100) <= 50)
		{
			UpgradeData.GiveNumUses(1);
		}
		base.InterruptCasting();
		AnimationIsBool = true;
		mResourceSkillAnimation = "Channel1";
		base.IsCurrentlyChanneling = false;
		Reset();
	}

	protected override bool FinishChanneling()
	{
		base.FinishChanneling();
		// Arrows fire only if the channel is still active after the base call. Otherwise the
		// animation is stopped and the handlers are removed.
		if (base.IsCurrentlyChanneling)
		{
			SystemsManager.Instance.StartChildCoroutine(_unleash());
		}
		else
		{
			base.Caster.SetAnimBool("Channel1", false, true);
			AnimationIsBool = false;
			Reset();
		}
		return true;
	}

	private IEnumerator _unleash()
	{
		yield return new WaitForSeconds(0.75f);
		FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
		// The ability is queued, and the caster switches from the channel loop to the Attack6 clip
		// before the arrows start.
		CombatEngineTIO.Instance.SetQueuedAbility(this);
		mResourceSkillAnimation = "Attack6";
		AnimationIsBool = false;
		base.Caster.SetAnimBool("Channel1", false, true);
		base.IsCurrentlyChanneling = false;
		DoAnimation();
		SystemsManager.Instance.StartChildCoroutine(doAttackArrows());
	}

	public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
	{
		if (CheckForUpgrade(3, 1))
		{
			mResourceSkillAnimation = "Attack6";
			AnimationIsBool = false;
			base.IsCurrentlyChanneling = false;
		}
		base.OnMouseOverAbilityOnTaskBar(unit, cell);
	}

	public override void MiscCallback()
	{
		base.MiscCallback();
		if (CurIndexOfVolley < targetsOfVolley.Count)
		{
			List<Cell> targets = targetsOfVolley;
			// The post-increment moves the index even when a cell is missed, so each call consumes
			// exactly one target.
			int index = CurIndexOfVolley++;
			Unit unit = targets[index].Unit;
			// A non-good-guy unit that does not block or dodge takes the hit. Otherwise an
			// obstacle on the cell takes 1 damage, or the ground sound plays.
			if (unit != null && !unit.CharacterClass.IsGoodGuy && !CheckForBlockOrDodge(unit.CharacterClass))
			{
				float damage = GetDamageAmount(mLastUser, base.mDamageStrength);
				if (CheckForUpgrade(2, 0))
				{
					unit.CharacterClass.AddDebuff(new DebuffGreviousWounds(unit.CharacterClass, 2));
				}
				// With (2,3), targets at full HP take 25% more damage, so 40 becomes 50.
				if (CheckForUpgrade(2, 3) && unit.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) >= 1f)
				{
					damage *= 1.25f;
				}
				bool bypassAllMitigation = false;
				if (_CheckForCrit(mLastUser, unit.CharacterClass))
				{
					bypassAllMitigation = true;
					damage = GetCritDamageAmount(damage);
				}
				// With (0,1), the hit is flagged as non-resistable terrain damage when the
				// target's DEF is below 20.
				bool fromNonresistableTerrainEffects = CheckForUpgrade(0, 1) && unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) < 20f;
				unit.CharacterClass.TakeDamage(this, null, base.mDamageType, damage * 1f, mLastUser, bypassAllMitigation, false, true, fromNonresistableTerrainEffects);
			}
			else if ((targets[index] as MyHexagon).Obstacle != null)
			{
				(targets[index] as MyHexagon).Obstacle.TakeDamage(1f, null);
			}
			else
			{
				FModSounds.Instance.PlayOneShot(FModEvents.StabGround);
			}
		}
		// Once every cell is resolved, the turn passes after 0.7 seconds.
		if (CurIndexOfVolley >= targetsOfVolley.Count)
		{
			SystemsManager.Instance.StartChildCoroutine(_delayEnd());
		}
	}

	private IEnumerator _delayEnd()
	{
		yield return new WaitForSeconds(0.7f);
		CombatEngineTIO.Instance.GoToNextTurn(mLastUser);
	}

	protected override float BonusCritChanceForSkill()
	{
		// Upgrade (2,2) adds 20 to the crit chance when the Caster.HasBuff check holds.
		return base.BonusCritChanceForSkill() + (float)((CheckForUpgrade(2, 2) && Caster.HasBuff("")) ? 20 : 0);
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		// In (3,0) mode, targets are neighbours of targetCell that hold a non-good-guy unit, or
		// that have no unit but an occupying object.
		if (CheckForUpgrade(3, 0))
		{
			List<Cell> validCellNeighbours = targetCell.GetValidCellNeighbours();
			List<Cell> targets = new List<Cell>();
			{
				foreach (Cell neighbour in validCellNeighbours)
				{
					if ((neighbour.Unit != null && !neighbour.Unit.CharacterClass.IsGoodGuy) || (neighbour.Unit == null && neighbour.OccupyingObject != null))
					{
						targets.Add(neighbour);
					}
				}
				return targets;
			}
		}
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> lineCells = new List<Cell>();
		// The walk goes outward from the caster until it leaves the grid or reaches an invalid
		// hex. A cell with a full obstacle is included and then ends the line.
		for (Cell celInDirection = castingCell.GetCelInDirection(hexDirection); celInDirection != null && celInDirection.ValidHexInCombat; celInDirection = celInDirection.GetCelInDirection(hexDirection))
		{
			lineCells.Add(celInDirection);
			MyHexagon myHexagon = celInDirection as MyHexagon;
			if (myHexagon.Obstacle != null && myHexagon.Obstacle.ObstructionType == ObstructionTypeEnum.FULL)
			{
				break;
			}
		}
		// Good-guy units are removed from the line, so allies in the path are skipped rather than
		// hit.
		lineCells.RemoveAll((Cell d) => d.Unit != null && d.Unit.CharacterClass.IsGoodGuy);
		if (showDamagePreview)
		{
			{
				foreach (Cell lineCell in lineCells)
				{
					if (lineCell.Unit != null && !lineCell.Unit.CharacterClass.IsGoodGuy)
					{
						float potentialDamage = EstimatePotentialDamageFromAttack(lineCell, castingCell, 1f, targetCell);
						// The preview applies the same 25% full-HP bonus that MiscCallback applies
						// when the hit lands.
						if (CheckForUpgrade(2, 3) && lineCell.Unit.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) >= 1f)
						{
							potentialDamage *= 1.25f;
						}
						lineCell.Unit.CharacterClass.UpdateDamagePreview(potentialDamage);
					}
				}
				return lineCells;
			}
		}
		return lineCells;
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		if (CheckForUpgrade(3, 0))
		{
			// In (3,0) mode, any cell within 5 of the caster can be chosen as the centre.
			return CombatEngineTIO.Instance.CellGrid.GetCellsInRange(unit.Cell, 5);
		}
		List<Cell> neighbours = unit.Cell.GetNeighbours();
		neighbours.RemoveAll((Cell c) => c == null);
		// Only adjacent cells can be picked to set the direction, so fully obstructed neighbours
		// are excluded.
		for (int i = 0; i < neighbours.Count; i++)
		{
			MyHexagon myHexagon = neighbours[i] as MyHexagon;
			if (myHexagon.Obstacle != null && myHexagon.Obstacle.ObstructionType == ObstructionTypeEnum.FULL)
			{
				neighbours.RemoveAt(i--);
			}
		}
		return neighbours;
	}

	private IEnumerator doAttackArrows()
	{
		CurIndexOfVolley = 0;
		// Targets are computed from the caster's current cell at firing time, not from the cell
		// the cast was aimed from.
		targetsOfVolley = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell);
		float scaleX = mLastUser.StageObject.IsFacingRight ? 1 : (-1);
		for (int i = 0; i < targetsOfVolley.Count; i++)
		{
			// Each arrow starts 200 units behind the cell, mirrored by facing, and 700 units above
			// it. It aims at the unit's centre if one is present, otherwise at the cell.
			Vector3 quiverPos = targetsOfVolley[i].transform.position + new Vector3(-200f * scaleX, 700f, 0f);
			Unit unitOnCell = targetsOfVolley[i].Unit;
			Vector3 target = ((unitOnCell == null) ? targetsOfVolley[i].transform.position : unitOnCell.CharacterClass.StageObject.GetCenterOfCharacterWorldPos());
			FModSounds.Instance.PlayOneShot(FModEvents.LightWoosh);
			((Huntress)mLastUser).TriggerShootArrowAtTargetAnim(quiverPos, target, this);
			// Arrows are staggered 0.075 seconds apart.
			yield return new WaitForSeconds(0.075f);
		}
		// Reset runs as soon as every arrow has been triggered, clearing the channel state and
		// handlers before the hits themselves resolve.
		Reset();
	}
}
