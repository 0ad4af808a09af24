/*
 * Implements a channeled single-target strike that holds its target in place until it lands.
 * DoSkill restrains the unit in the chosen cell, starts a channel of LengthOfChannel turns and
 * subscribes four event handlers. A knockout, a death, the end of combat, or either party moving
 * cell ends the channel through Reset. FinishChanneling queues the strike if the channel is still
 * live, and DealDamage later resolves the hit and its upgrade effects. The target field is shared
 * by the hover preview, the channel length, the damage step and Reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityJudgement : PlayerSkill
{
	public AbilityJudgement(BaseClass c) : base(c)
	{
		IdName = "Judgment";
		CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
		mResourceSkillAnimation = "Channel1";
		AnimationIsBool = true;
		mToolTipInfo.aoeDetails = "1";
		mToolTipInfo.castTimeInfo = "5 Turns";
	}

	/// <summary>
	/// Starts at 5 turns and loses one turn for each of two upgrades; upgrade (0,0) counts only
	/// when a target is set and flanked. For example, with both upgrades and a flanked target the
	/// channel is 5 - 1 - 1 = 3 turns.
	/// </summary>
	public override int LengthOfChannel
	{
		get
		{
			int turns = 5;
			if(CheckForUpgrade(0, 0) && target != null)
			{
				if(target.StageObject.IsFlanked)
				{
					turns--;
				}
			}
			if(CheckForUpgrade(1, 1))
			{
				turns--;
			}
			return turns;
		}
	}

	public override void OnCellHighlight(Unit caster, Cell targetCell, CellGrid cellGrid, bool showFullCellLit)
	{
		// Only hovering a non-good-guy unit as the current user updates the target, so the
		// turn-order preview reflects the flank reduction for that unit.
		if(caster.CharacterClass == mLastUser && targetCell != null && targetCell.Unit != null && !targetCell.Unit.CharacterClass.IsGoodGuy)
		{
			target = targetCell.Unit.CharacterClass;
			CombatEngineTIO.Instance.TurnOrderUI.SetChannelPreview(LengthOfChannel);
		}
		base.OnCellHighlight(caster, targetCell, cellGrid, showFullCellLit);
	}

	public override void PostInit()
	{
		base.PostInit();
		// CUSTOM entries have no generic effect; this class reads them itself through
		// CheckForUpgrade.
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
	}

	public override void InterruptCasting()
	{
		base.InterruptCasting();
		Reset();
	}

	public override void OnCasterDeath()
	{
		// Reset runs before the base handler, while the restrain and event subscriptions still
		// refer to this cast.
		Reset();
		base.OnCasterDeath();
	}

	/// <summary>
	/// Lifts the restrain, stops the channel animation and unsubscribes every handler DoSkill
	/// added. In C#, removing a handler that is not subscribed does nothing, so repeated calls are
	/// harmless.
	/// </summary>
	private void Reset()
	{
		if(target != null)
		{
			target.RemoveDebuffByType(ResistType.RESTRAIN);
		}
		if(mLastUser != null)
		{
			mLastUser.SetAnimBool("Channel1", false, true);
		}
		IsCurrentlyChanneling = false;
		EventManager.Instance.OnCharacterKnockedOutEvent -= KnockedOut;
		EventManager.Instance.OnCharacterDiedEvent -= DispellChannel;
		EventManager.Instance.OnCombatEnd -= EndOfCombat;
		EventManager.Instance.OnEnterCombatCellEvent -= OnMovedToNewCell;
	}

	protected override void DealDamage(float attackStrength)
	{
		if(target != null && !CheckForBlockOrDodge(target))
		{
			// The restrain from DoSkill lasts 999 turns, so it is removed here when the strike
			// connects.
			target.RemoveDebuffByType(ResistType.RESTRAIN);
			float damage = base.GetDamageAmount(mLastUser, mDamageStrength);
			bool crit = false;
			if(base._CheckForCrit(mLastUser, target, 0f))
			{
				crit = true;
				damage = base.GetCritDamageAmount(damage);
			}
			if(CheckForUpgrade(2, 2))
			{
				// Adds 15% per point of PassiveTracker; a tracker of 2 gives damage * 1.3.
				damage += damage * (mLastUser as Guardian).PassiveTracker * 0.15f;
			}
			float damageDealt = target.TakeDamage(this, null, mDamageType, damage, mLastUser, crit, false, true, false, false, true, false);
			if(CheckForUpgrade(2, 0))
			{
				target.AddDebuff(new DebuffGreviousWounds(target, 3));
			}
			CombatEngineRef.KnockbackCharacter(target, true, mDamageType, 0f, 1);
			// The tracker and radiance buff are cleared only after they have boosted this hit, so
			// the bonus is spent once.
			if(CheckForUpgrade(2, 2))
			{
				mLastUser.RemoveBuff("radiance");
				(mLastUser as Guardian).PassiveTracker = 0;
			}
			if(!target.IsAlive)
			{
				// The flag is never set back to true in this class, so this refund happens at most
				// once per instance.
				if(CanDoRighteousUpgrade && CheckForUpgrade(3, 0))
				{
					CanDoRighteousUpgrade = false;
					UpgradeData.GiveNumUses(1);
				}
				if(CheckForUpgrade(3, 1))
				{
					// Grants a 3-turn overshield worth a quarter of the damage actually dealt; 80
					// dealt gives 20.
					mLastUser.ApplyOvershield(3, damageDealt * 0.25f, mLastUser, false);
				}
			}
		}
		else
		{
			// Reached both when there is no target and when the hit is blocked or dodged.
			DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1f);
		}
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
		Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
		// Clears any target left by the hover preview, so an empty cell leaves the strike with no
		// target.
		target = null;
		if(unitOfCell != null)
		{
			target = unitOfCell.CharacterClass;
			// Duration 999 keeps the unit restrained for the whole channel; Reset or DealDamage
			// removes it.
			DebuffRestrain debuff = new DebuffRestrain(target, user, 999);
			target.AddDebuff(debuff);
		}
		if(CheckForUpgrade(0, 1) && target != null)
		{
			target.AddDebuff(new DebuffMarked(target, null, (!CheckForUpgrade(2, 3)) ? 2 : 3));
		}
		if(CheckForUpgrade(2, 1))
		{
			user.AddBuff(new BuffDefense(user, null, 1, 0f, 50));
		}
		// The channel length is read after target is set, so the flank reduction applies to the
		// unit actually chosen.
		CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
		IsCurrentlyChanneling = true;
		EventManager.Instance.OnCharacterKnockedOutEvent += KnockedOut;
		EventManager.Instance.OnCharacterDiedEvent += DispellChannel;
		EventManager.Instance.OnCombatEnd += EndOfCombat;
		EventManager.Instance.OnEnterCombatCellEvent += OnMovedToNewCell;
		CheckIfDone();
	}

	/// <summary>
	/// Adapts the knockout event to DispellChannel, with no cell.
	/// </summary>
	private void KnockedOut(BaseClass c)
	{
		DispellChannel(c, null);
	}

	public void DispellChannel(BaseClass c, Cell cell)
	{
		// Compares against mLastTarget rather than the target field.
		if(c == mLastUser || (mLastTarget != null && mLastTarget.CharacterClass == c))
		{
			Reset();
		}
	}

	protected override bool FinishChanneling()
	{
		base.FinishChanneling();
		// False here means Reset already broke the channel, so only the animation is stopped and
		// no strike is queued.
		if(IsCurrentlyChanneling)
		{
			FModSounds.Instance.PlayOneShot(FModEvents.GuardianJudgementSwing);
			CombatEngineRef.SetCombatState(CombatState.WAITING);
			CombatEngineTIO.Instance.SetQueuedAbility(this);
			mLastUser.SetTriggerAnim("Attack1", true);
			IsCurrentlyChanneling = false;
			Caster.SetAnimBool("Channel1", false, true);
		}
		else
		{
			Caster.SetAnimBool("Channel1", false, true);
		}
		Reset();
		return true;
	}

	private void OnMovedToNewCell(Cell c, BaseClass character)
	{
		// Moving either the caster or the target breaks the channel.
		if(character == mLastUser || target == character)
		{
			Reset();
		}
	}

	private void EndOfCombat(EndOfCombatReason reason)
	{
		Reset();
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.GuardianJudgement);
	}

	/// <summary>
	/// Set both by OnCellHighlight for previews and by DoSkill for the real cast.
	/// </summary>
	private BaseClass target;

	public bool CanDoRighteousUpgrade = true;
}
