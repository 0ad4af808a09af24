/*
 * Runs one character's side of combat: setup when an encounter starts, ticks at each round and
 * turn start, ability use, end-of-turn upkeep and teardown when combat ends. The expected order is
 * StartNewCombatEncounter once, then StartNewCombatRound each round, with StartCombatTurn,
 * DoAbility, AbilityFinished and EndOfTurn for each turn, and EndCombat at the end.
 * IsFirstTurnInteraction is set each round and cleared at end of turn unless channeling. While it
 * stays false, a repeat turn in the same round (for example after Wait) skips duration ticking,
 * morale and regen. Sub-stats live in mTioStatObjects, indexed by the CharacterSubStats value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
public partial class BaseClass {
	/// <summary>
	/// In a dungeon the result is "current/max", otherwise only the max; for example HP at 30 of 50
	/// shows "30/50" in a dungeon and "50" elsewhere. HP recalculates its max first and uses
	/// GetMaxHP rather than MaxStat.
	/// </summary>
	public string GetSubStatDisplayValueOverMax(CharacterEnums.CharacterSubStats stat)
	{
		if (stat == CharacterEnums.CharacterSubStats.HP)
		{
			RecalculateMaxHP();
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
			{
				return string.Concat(mTioStatObjects[(int)stat].CalculatedValue, "/", mTioStatObjects[(int)stat].GetMaxHP());
			}
			return mTioStatObjects[(int)stat].GetMaxHP().ToString();
		}
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
		{
			return string.Concat(mTioStatObjects[(int)stat].CalculatedValue, "/", mTioStatObjects[(int)stat].MaxStat);
		}
		return mTioStatObjects[(int)stat].MaxStat.ToString();
	}
	/// <summary>
	/// Each skill is tested against all three rules before moving to the next, so list order
	/// decides between several matches. With no match it falls back to AttackOfOpportunitySkill,
	/// then to the first skill.
	/// </summary>
	public BaseSkill GetDefaultAttack() {
		for (int i = 0; i < mSkills.Count; i++) {
			if (mSkills[i] is WeaponAttack) return mSkills[i];
			if (mSkills[i] is AbilityArrowShot) return mSkills[i];
			if (mSkills[i].IdName == "QuickShot") return mSkills[i];
		}
		if (AttackOfOpportunitySkill == null) return mSkills[0];
		return AttackOfOpportunitySkill;
	}
	
	/// <summary>
	/// With no weapon equipped the base damage is 1.
	/// </summary>
	public virtual float GetWeaponDamage(){
		if (Gear.WeaponItem != null) {
			return (Gear.WeaponItem as WeaponEquipment).AtkPower;
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// Linear search by IdName; the first match wins and null means the character has no such
	/// skill.
	/// </summary>
	public virtual BaseSkill SelectAbility(string abilityName) {
		foreach (BaseSkill ability in mSkills) {
			if (abilityName == ability.IdName) {
				return ability;
			}
		}
		return null;
	}
	
	public void NextAbilityAtNoCost() {
		NextAbilityCostsCharge = false;
	}
	
	/// <summary>
	/// Only gains are scaled by the guild spirit modifier; losses and forced values are applied as
	/// given. For example +5 with a modifier of 1.2 becomes RoundToInt(6.0) = 6. Zero returns
	/// before any icon or UI update. The icon shows only for living good guys, and the value is not
	/// clamped here.
	/// </summary>
	public void ModifySpirit(int spiritChange, bool showChangeIcon = true, bool forceSpecificValue = false) {
		if (spiritChange == 0) return;
		if (spiritChange > 0) {
			if (forceSpecificValue) {
				spiritChange = Utility.RoundToInt(spiritChange);
			} else {
				spiritChange = Utility.RoundToInt(spiritChange * GuildManager.Instance.Upgrades.GetSpiritModifier());
			}
		}
		if (showChangeIcon && IsGoodGuy && IsAlive) {
			AddStatusText(spiritChange > 0 ? Utility.SpiritUpIcon : Utility.SpiritDownIcon);
		}
		mTioStatObjects[(int)CharacterEnums.CharacterSubStats.SPIRIT].BaseValue += spiritChange;
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
	}
	
	public float GetSpirit() {
		return mTioStatObjects[(int)CharacterEnums.CharacterSubStats.SPIRIT].CalculatedValue;
	}
	
	/// <summary>
	/// Shifts current spirit by half the stat's max and converts it to a fraction; spirit 40 with
	/// MaxStat 100 gives (40 + 50) * 0.01 = 0.9.
	/// </summary>
	public float GetSpiritModifier() {
		return (GetSpirit() + (mTioStatObjects[(int)CharacterEnums.CharacterSubStats.SPIRIT].MaxStat * 0.5f)) * 0.01f;
	}
	
	/// <summary>
	/// Returns the rounded HP actually lost, which is negative for healing. HP is floored at 0, or
	/// at 1 when canDie is false. For example, HP 10 with -15 ends at 0 and returns 10, or at 1 and
	/// returns 9 when canDie is false.
	/// </summary>
	public float ModifyHP(int hpChange, bool canDie = true) {
		float old = mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue;
		mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue += hpChange;
		if (mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue < 0) mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue = 0;
		if (!canDie) mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue = Mathf.Max(1, mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue);
		EventManager.Instance.TriggerBaseClassHpChanged(this, mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].Percent);

		// Only a real loss wears gear; healing and zero changes leave it alone.
		if (old - mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue > 0) {
			Gear.OnDamageGear(2, true);
		}
		
		return Mathf.Round(old - mTioStatObjects[(int)CharacterEnums.CharacterSubStats.HP].BaseValue);
	}
	
	/// <summary>
	/// Drops every combat-only modifier so the next encounter starts clean, then plays the win or
	/// loss dialogue and applies the Field Medic bandage.
	/// </summary>
	public void EndCombat() {
		CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.OnOff(false);
		
		for (int i = 0; i < (int)CharacterEnums.CharacterSubStats.NUM_STATS; i++) {
			mTioStatObjects[i].StatMods = new List<StatMod>();
		}
		mTempVulnerability = new List<TempResist>();
		mTempImmunity = new List<TempResist>();
		mTempResists = new List<TempResist>();
		
		BattlePositionSet = false;
		if (StageObject != null) {
			SetAnimBool("Channel0", false, true);
			SetAnimBool("Channel1", false, true);
			SetAnimBool("IsKnockedDown", false, true);
			StageObject.HideTurnIndicator();
		}
		
		// Each effect is shut down before its list is replaced, so it can undo its own changes
		// first; damage focuses are replaced without a shutdown call.
		for (int i = 0; i < mDebuffs.Count; i++) {
			mDebuffs[i].Shutdown();
		}
		
		for (int i = 0; i < mBuffs.Count; i++) {
			mBuffs[i].Shutdown();
		}
		
		foreach (OnDamageMod mod in mOnDamageMods) {
			mod.Shutdown();
		}
		
		foreach (DamageBooster boost in mDamageBoosters) {
			boost.Shutdown();
		}
		
		mBuffs = new List<BuffBase>();
		mDebuffs = new List<DebuffBase>();
		mOnDamageMods = new List<OnDamageMod>();
		mDamageBoosters = new List<DamageBooster>();
		mDamageFocuses = new List<DamageFocus>();
		ForceNextAttackToCrit = false;
		// Re-enables delaying for the "Wait" skill, which is cast to PassTurn.
		for (int i = 0; i < mSkills.Count; i++) {
			if (mSkills[i].IdName == "Wait") {
				(mSkills[i] as PassTurn).CanDelayTurn = true;
			}
		}
		// Counts as won when at least one party member is still alive.
		if (PartyManager.Instance.GetCurrentAliveParty(true).Count > 0) {
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.COMBAT_WON, this);
		} else {
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.COMBAT_LOST, this);
		}
		DynamicDialogueManager.Instance.PlayDialogue();
		
		// IsBandaged makes EndOfTurn skip injury damage in later combats.
		if (PartyManager.Instance.HasJob(CharacterJobEnum.FieldMedic)) {
			IsBandaged = true;
			CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
		}
	}
	
	public virtual void LastThingBeforeStartOfCombat(){
	}
	
	/// <summary>
	/// Resets per-encounter flags and builds the hate list before skills and traits apply their
	/// start-of-combat effects.
	/// </summary>
	public virtual void StartNewCombatEncounter() {
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.COMBAT_START, this);
		if (CheckForChameleonCloak()) AddBuff(new BuffChameleonCloak(this));
		ForceNextAttackToCrit = false;
		CanDoLastChance = true;
		CanMoveThroughEnemies = CheckForPhantomShroud();
		mAllDebuffsThisCombat = new List<ResistType>();
		CurrentCombatRound = 0;
		
		mEnemyHateList = new List<EnemyHateObject>();
		// Good guys get one zero-hate entry per character on the other side.
		if (IsGoodGuy) {
			foreach (BaseClass pz in CombatEngineTIO.Instance.GetCharacters()) {
				if (pz.IsGoodGuy) continue;
				EnemyHateObject hateEntry = new EnemyHateObject();
				hateEntry.CurrentHate = 0;
				hateEntry.Character = pz;
				mEnemyHateList.Add(hateEntry);
			}
		} else {
			// Enemies list living party members nearest first, so ties in hate keep distance
			// order. Both this character and every party member need a StageObject here.
			List<BaseClass> partyMembers = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false)).OrderBy(c => Vector3.Distance(c.StageObject.transform.position, this.StageObject.transform.position)).ToList();
			for (int i = 0; i < partyMembers.Count; i++) {
				BaseClass pz = partyMembers[i];
				EnemyHateObject hateEntry = new EnemyHateObject();
				// The integer overload excludes the upper bound, so starting hate is 0 to 3.
				hateEntry.CurrentHate = UnityEngine.Random.Range(0, 4);
				hateEntry.Character = pz;
				mEnemyHateList.Add(hateEntry);
			}
		}
		
		foreach (BaseSkill skill in mSkills) {
			if (skill != null) {
				skill.StartOfCombat();
			}
		}
		
		// FModEvents.Count acts as the "no sound" value.
		if (!SkipAwakeningSound && AwakeningSound != FModEvents.Count) {
			SkipAwakeningSound = false;
			FModSounds.Instance.PlayOneShot(AwakeningSound);
		}
		
		LastDungeonStats.OnCombatStart();
		
		Gear.OnCombatStart();
		if (HasTrait(CharacterTrait.ShieldBlessing)) {
			// The overshield is worth half of max HP; for example 80 max HP gives 40.
			ApplyOvershield(3, GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.5f);
		}
		if (HasTrait(CharacterTrait.PowerBlessing)) {
			// Buffs are 30% of the current stat, rounded; ATK 17 gives 5.1, which rounds to +5
			// Power.
			float amount = Mathf.Round(GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK) * 0.3f);
			AddBuff(new BuffGenericStatMod(this, null, 3, amount, "Increased Power", "+" + amount + " Power", CharacterEnums.CharacterSubStats.ATK));
			amount = Mathf.Round(GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.3f);
			AddBuff(new BuffGenericStatMod(this, null, 3, amount, "Increased Mending", "+" + amount + " Mending", CharacterEnums.CharacterSubStats.MENDING));
		}
		if (HasTrait(CharacterTrait.CriticalBlessing)) {
			AddBuff(new BuffGenericStatMod(this, null, 3, 30, "Increased Critical Chance", "+30 Critical Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE));
		}
		if (HasTrait(CharacterTrait.DefenseBlessing)) {
			AddBuff(new BuffGenericStatMod(this, null, 3, 25, "Increased Defense", "+25 Defense", CharacterEnums.CharacterSubStats.DEF));
		}
		if (HasTrait(CharacterTrait.EvasionBlessing)) {
			AddBuff(new BuffGenericStatMod(this, null, 3, 50, "Increased Evasion", "+50 Evasion", CharacterEnums.CharacterSubStats.EVA));
		}
		// The shrine shield goes only to good guys.
		if (PartyManager.Instance.HasShrineReward(ShrineReward.shieldBuff) && IsGoodGuy) {
			ApplyOvershield(3, PartyManager.Instance.ShrineRewardValue(ShrineReward.shieldBuff), this, true);
		}
	}
	
	/// <summary>
	/// Runs once per round before any turns in that round; it re-arms IsFirstTurnInteraction and
	/// the Wait delay.
	/// </summary>
	public virtual void StartNewCombatRound() {
		IsFirstTurnInteraction = true;
		PassTurnSkill.CanDelayTurn = true;
		CurrentCombatRound++;
		// Spirit drains by 1 each round without an icon; being negative, the drain skips the guild
		// scaling.
		ModifySpirit(-1, false);
		
		// Traits start working from the second round; Regeneration heals 5% of max HP, so 60 max
		// heals 3.
		if (CurrentCombatRound >= 2) {
			if (HasTrait(CharacterTrait.KeenEye)) GetSubStat(CharacterEnums.CharacterSubStats.CRIT_CHANCE).StatMods.Add(new StatMod(999, 2, 0.0f, this));
			if (HasTrait(CharacterTrait.Regeneration)) HealSelf(Mathf.RoundToInt(GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.05f), true);
		}
	}
	
	public virtual void EndOfTurn() {
		Debug.Log(ClassName + " ending turn");

		// A character left on a cell that is invalid in combat, or forced untargettable, slides to
		// the closest valid cell. Class names containing "Warlord" are exempt from the
		// untargettable rule, and everyone is exempt while the engine's OverrideCannotMiss is set.
		if (!CombatEngineTIO.Instance.OverrideCannotMiss && StageObject != null && StageObject.Cell != null) {
			if (!StageObject.Cell.ValidHexInCombat || (StageObject.Cell.ForceUntargettable && !ClassName.Contains("Warlord"))) {
                StageObject.MoveToNewLocationGradually(CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(StageObject.Cell.transform.position, true));
            }
		}
		
		// Expired effects are collected first and removed after the loop, so the list is never
		// changed while it is being walked.
		List<BuffBase> killQueue = new List<BuffBase>();
		for (int i = 0; i < mDebuffs.Count; i++) {
			DebuffBase reference = mDebuffs[i];
			// On the first interaction of a delayed turn, only debuffs flagged
			// AlwaysDoOnTurnEvenIfWeDelayTurn tick.
			if (IsFirstTurnInteraction && HasBuff("waitingBuff") && !mDebuffs[i].AlwaysDoOnTurnEvenIfWeDelayTurn) continue;
			if (mDebuffs[i].ProcessEndOfTurn() && reference != null) killQueue.Add(reference);
		}
		for (int i = 0; i < killQueue.Count; i++) {
			RemoveDebuff(killQueue[i]);
		}
		
		// Buffs and stat objects tick unless this is the first interaction while waiting;
		// channeling also skips buffs that lack the always-tick flag.
		if (!IsFirstTurnInteraction || !HasBuff("waitingBuff")) {
			killQueue = new List<BuffBase>();
			for (int i = 0; i < mBuffs.Count; i++) {
				BuffBase reference = mBuffs[i];
				if (IsChanneling() && !mBuffs[i].AlwaysDoOnTurnEvenIfWeDelayTurn) continue;
				if (mBuffs[i].ProcessEndOfTurn() && reference != null) killQueue.Add(reference);
			}
			for (int i = 0; i < killQueue.Count; i++) {
				RemoveBuff(killQueue[i]);
			}
			for (int i = 0; i < mTioStatObjects.Count; i++) {
				if (IsFirstTurnInteraction && !IsChanneling()) {
					mTioStatObjects[i].ProcessEndOfTurn();
				}
			}
		}
		// Injury effects run after any skill except Wait and Guard. Damaging skills also pull in
		// TakeDmgWhenAttacking.
		if (LastSkillWeUsed != null && LastSkillWeUsed.IdName != "Wait" && LastSkillWeUsed.IdName != "Guard") {
			InjuryEffectEnum[] argList;
			if (LastSkillWeUsed.CurrentSkillTypeClassification == SkillTypeClassification.MELEE_DMG || LastSkillWeUsed.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG || LastSkillWeUsed.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG || LastSkillWeUsed.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_MELEE_DMG) {
				argList = new InjuryEffectEnum[] {InjuryEffectEnum.ChanceToWorsenInjuryInCombat, InjuryEffectEnum.TakeDmgWhenAttacking, InjuryEffectEnum.EveryActionButWaitingTakesDmg};
			} else {
				argList = new InjuryEffectEnum[] {InjuryEffectEnum.ChanceToWorsenInjuryInCombat, InjuryEffectEnum.EveryActionButWaitingTakesDmg};
			}
	        // Bandaging skips only the damage below; HandleLogic still runs.
	        List<InjuryEffectReasonObject> ies = InjuriesManager.Instance.HandleLogic(argList, this);
	        if (!IsBandaged) {
		        for (int i = 0; i < ies.Count; i++) {
			        switch (ies[i].InjuryEffect.TypeEnum) {
				        // Both damage effects show the injury icon and apply their Amount as
				        // unresisted damage.
				        case InjuryEffectEnum.TakeDmgWhenAttacking:
					        AddStatusText(Utility.GetInjuryIconBasedOnCategory(ies[i].Location.InjuryCategory));
					        TakeDamage(null, null, ResistType.NONE, ies[i].InjuryEffect.Amount, null, false, true, true);
					        break;
				        case InjuryEffectEnum.EveryActionButWaitingTakesDmg:
					        AddStatusText(Utility.GetInjuryIconBasedOnCategory(ies[i].Location.InjuryCategory));
					        TakeDamage(null, null, ResistType.NONE, ies[i].InjuryEffect.Amount, null, false, true, true);
					        break;
			        }
		        }
	        }
		}
		
		if (StageObject != null) {
			StageObject.HideTurnIndicator();
			StageObject.SetAnimFloat("Speed", 0);
			// A downed character plays the knockdown trigger and wears gear only if the animator
			// is not already in KnockedDown, so this happens once per knockdown.
			if (HasDebuff(ResistType.DOWNED)) {
				if (!StageObject.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("KnockedDown")) {
					SetTriggerAnim("TriggerKnockDown");
					Gear.OnDamageGear(8, true, true);
				}
			}
			// A channeler that has not acted this round is moved to the front of the turn order,
			// and the flag is cleared after one use.
			if (doEndOfRoundChannelingLogic && !CombatEngineTIO.Instance.ActedThisRound.Contains(this)) {
				CombatEngineTIO.Instance.AddToFrontOfTurnOrder(this);
			}
			doEndOfRoundChannelingLogic = false;
		}
		// Channeling keeps the turn counted as a first interaction, so the next turn still ticks.
		if (!IsChanneling()) IsFirstTurnInteraction = false;
		CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.UpdateBuffDebuffInfo();
	}
	
	/// <summary>
	/// Skills with range 20 or more are ignored; ranges 1, 4 and 99 give 4, and no skills give 0.
	/// </summary>
	public int GetMaxAttackRange() {
		int longest = 0;
		for (int i = 0; i < mSkills.Count; i++) {
			if (mSkills[i].Range > longest && mSkills[i].Range < 20) {
				longest = mSkills[i].Range;
			}
		}
		return longest;
	}
	
	public virtual bool StartCombatTurn() {
		return StartCombatTurn(false);
	}
	
	/// <summary>
	/// Any loss while Knife's Edge applies empties the pips at once; 3 pips and -1 gives 0.
	/// Otherwise the value is not clamped.
	/// </summary>
	public void ModifyCurrentBleedoutPips(int pipChange) {
		CurrentBleedOutPips += pipChange;
		if (pipChange < 0 && CheckForKnifesEdge()) CurrentBleedOutPips = 0;
	}
	
	/// <summary>
	/// Returns whether the turn should end early. Injury, bleedout, duration ticks, morale and
	/// skill availability are settled before TurnIsReadyToGo finishes the turn setup a moment
	/// later.
	/// </summary>
	public virtual bool StartCombatTurn(bool endTurnEarly) {
		RemoveAllHexAttackWarnings();
		CameraAnimManager.Instance.Effects.ZoomOut();
		LastSkillWeUsed = null;
		EndCurrentTurnAsap = false;
		EarlyStopMoving = false;
		CharacterTurnIsFullyInitialized = false;
		PreventSprintThisTurn = false;
		DoInjuryMovementChecks = true;

		// Injuries that keep a character downed end the turn early and raise the knocked-out
		// event.
		List<InjuryEffectReasonObject> ieros = InjuriesManager.Instance.HandleLogic(new [] {InjuryEffectEnum.AlwaysInDownedState, InjuryEffectEnum.DisableMovementAbilities}, this);
		if (ieros.Find(e => e.InjuryEffect.TypeEnum == InjuryEffectEnum.AlwaysInDownedState) != null) {
			endTurnEarly = true;
			EventManager.Instance.TriggerCharacterKnockedOutEvent(this);
		}

		if (IsKnockedDown) {
			InterruptCasting(null);
			if (!StageObject.GetAnimator().GetBool("IsKnockedDown")) {
				FModSounds.Instance.PlayOneShot(FModEvents.ChracterKnockedDown);
				SetAnimBool("IsKnockedDown", true, true);
			}
			
			// Knocked-down good guys bleed one pip per turn, or two with Hemopheliac; the
			// heartbeat plays while pips remain.
			if (IsGoodGuy) {
				ModifyCurrentBleedoutPips(-1);
				if (HasTrait(CharacterTrait.Hemopheliac)) {
					ModifyCurrentBleedoutPips(-1);
					AddStatusText("Hemopheliac");
					AddStatusText("-2 Bleedout points");
				} else {
					AddStatusText("-1 Bleedout point");
				}
				if (CurrentBleedOutPips > 0) FModSounds.Instance.PlayOneShot(FModEvents.Heartbeat);
			}
			
			CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
		}
		
		// This check runs for every character each turn, whether or not it is knocked down.
		if (CurrentBleedOutPips <= 0) _OnDeath();
		
		for (int i = 0; i < mEnemyHateList.Count; i++) {
			mEnemyHateList[i].TempHate = 0;
		}
		
		CanUndoMovement = true;
		_RecalculateResists();
		// Damage focuses pointing at this character, on any character, age by one round per turn
		// of this character. RemoveAt with i-- keeps the next entry from being skipped. With
		// TotalRounds 2 the focus survives one turn and is removed on the second.
		foreach (BaseClass pz in CombatEngineTIO.Instance.GetCharacters()) {
			List<DamageFocus> focuses = pz.GetDamageFocuses();
			for (int i = 0; i < focuses.Count; i++) {
				if (focuses[i].Character.UNIQUE_ID == UNIQUE_ID) {
					if (++focuses[i].CurrentRounds >= focuses[i].TotalRounds) {
						focuses.RemoveAt(i--);
					}
				}
			}
		}
		bool enemyHateStopped = false;
		if (IsFirstTurnInteraction && !IsChanneling()) {
			
			for (int i = 0; i < mTempResists.Count; i++) {
				// The post-increment compares the old count; with TotalRounds 2 and a start of 0,
				// the entry survives two turns and is removed on the third.
				if (mTempResists[i].CurrentRound++ >= mTempResists[i].TotalRounds) {
					mTempResists.RemoveAt(i--);
				}
			}
			for (int i = 0; i < mTempImmunity.Count; i++) {
				if (mTempImmunity[i].CurrentRound++ >= mTempImmunity[i].TotalRounds) {
					mTempImmunity.RemoveAt(i--);
				}
			}
			for (int i = 0; i < mTempVulnerability.Count; i++) {
				if (mTempVulnerability[i].CurrentRound++ >= mTempVulnerability[i].TotalRounds) {
					mTempVulnerability.RemoveAt(i--);
				}
			}
			
			// ProcessNextTurn returning true means the effect expired, so it leaves the UI, shuts
			// down and is removed.
			for (int i = 0; i < mDamageBoosters.Count; i++) {
				if (mDamageBoosters[i] != null && mDamageBoosters[i].ProcessNextTurn(this)) {
					CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(mDamageBoosters[i]);
					mDamageBoosters[i].Shutdown();
					mDamageBoosters.RemoveAt(i--);
				}
			}
			
			for (int i = 0; i < mOnDamageMods.Count; i++) {
				if (mOnDamageMods[i] != null && mOnDamageMods[i].ProcessNextTurn(this)) {
					CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(mOnDamageMods[i]);
					mOnDamageMods[i].Shutdown();
					mOnDamageMods.RemoveAt(i--);
				}
			}
			// Morale can fail only for good guys that are not temporary allies, not channeling,
			// with spirit at 20 or less, from engine round 1 on.
			if (!IsChanneling() && IsGoodGuy && CombatEngineTIO.Instance.NumRounds >= 1 && !PartyManager.Instance.IsTempAlly(this)) {
				float spirit = GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
				// The chance is half of (20 - spirit) / 125: spirit 10 gives 0.5 * 10/125 = 4%,
				// spirit 0 gives 8%, and spirit 20 never fails.
				if (spirit <= 20.0f && UnityEngine.Random.Range(0, 100) < 50 && UnityEngine.Random.Range(0, 125) < 20.0f - spirit) {
					// A failed check forces Wait with two extra delay when delaying is still
					// allowed, or ends the turn. Either way abilities are disabled.
					PassTurn waitTurn = GetSkills().First(d => d.IdName == "Wait") as PassTurn;
					if (waitTurn.CanDelayTurn) {
						waitTurn.ExtraDelay = 2;
						waitTurn.OnSelectedOnTaskBar(this);
					} else {
						endTurnEarly = true;
					}
					enemyHateStopped = true;
					CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
					AddStatusText("Failed Morale Check", StatusEffectType.NEGATIVE, ResistType.NONE, "moraleFailed");
				}
			}
		}
		bool cantMove = ieros.Find(ef => ef.InjuryEffect.TypeEnum == InjuryEffectEnum.DisableMovementAbilities) != null;
		
		// Each chance entry rolls 0 to 99 against <=, so AmountInt 10 passes on 11 of 100 rolls;
		// one pass is enough to block movement.
		List<InjuryEffectReasonObject> disableMovementChance = ieros.FindAll(ef => ef.InjuryEffect.TypeEnum == InjuryEffectEnum.DisableMovementChance);
		for (int i = 0; i < disableMovementChance.Count; i++) {
			if (UnityEngine.Random.Range(0, 100) <= disableMovementChance[i].InjuryEffect.AmountInt) {
				cantMove = true;
				break;
			}
		}
		
		
		
		// Any skill's StartOfTurn can end the turn early. Movement skills are unusable when
		// movement is blocked or RESTRAIN applies, and every skill is unusable after a failed
		// morale check.
		foreach (BaseSkill skill in mSkills) {
			if (skill.StartOfTurn(this)) endTurnEarly = true;
			string reasonForDisabled = string.Empty;
			bool useBool = !((cantMove && skill.IsMovementTypeAbility) || (skill.IsMovementTypeAbility && HasDebuff(ResistType.RESTRAIN)));
			skill.SetUsable(useBool && !enemyHateStopped, reasonForDisabled);
		}
		for (int i = 0; i < mDebuffs.Count; i++) {
			if (mDebuffs[i] != null) {
				// The condition reads as (first interaction and not channeling) or always-tick.
				if (IsFirstTurnInteraction && !IsChanneling() || mDebuffs[i].AlwaysDoOnTurnEvenIfWeDelayTurn) mDebuffs[i].BeforeProcessNextTurn(this);
			}
		}
		// Debuffs that finish are gathered by type, because ProcessNextTurn can change the list.
		// The index and null checks guard that, and null slots are purged before removal by type.
		List<ResistType> shutDowns = new List<ResistType>();
		for (int i = 0; i < mDebuffs.Count; i++) {
			if (mDebuffs[i] != null) {
				if (IsFirstTurnInteraction && !IsChanneling() || mDebuffs[i].AlwaysDoOnTurnEvenIfWeDelayTurn) {
					if (mDebuffs[i].ProcessNextTurn(this) && i < mDebuffs.Count && mDebuffs[i] != null) shutDowns.Add(mDebuffs[i].Type);
				}
			}
		}
		for (int i = 0; i < mDebuffs.Count; i++) {
			if (mDebuffs[i] == null) mDebuffs.RemoveAt(i--);
		}
		for (int i = 0; i < shutDowns.Count; i++) {
			RemoveDebuffByType(shutDowns[i]);
		}
		// Subclasses get the final say on ending the turn early.
		endTurnEarly = DoFinalStartOfTurnCheck(endTurnEarly);
		
		for (int i = 0; i < mTioStatObjects.Count; i++) {
			if (IsFirstTurnInteraction && !IsChanneling()) {
				mTioStatObjects[i].ProcessStartOfTurn();
			}
		}
		
		// HpRegen enchantments add up as fractions of max HP; 0.02 plus 0.03 with 100 max heals 5,
		// but not while knocked down.
		if (IsFirstTurnInteraction) {
			float hpRegen = 0;
			foreach (GearEnchantmentEffect effect in Gear.GetEnchantmentEffects(EnchantmentEffect.HpRegen)) {
				hpRegen = hpRegen + effect.ValueA;
			}
			if (hpRegen > 0 && !IsKnockedDown) {
				HealSelf((int)(GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * hpRegen), false);
			}
			
			// Healer casts a 30-point heal on each unit GetNeighbourOpponents returns for this
			// character's side.
			if (HasTrait(CharacterTrait.Healer) && StageObject != null && StageObject.Cell != null) {
				foreach (Unit unit in StageObject.Cell.GetNeighbourOpponents(IsGoodGuy)) {
					CastHeal(unit.CharacterClass, 30);
				}
			}
		}

		EventManager.Instance.TriggerOnStartCombatTurnEvent(this);

		// The turn only becomes fully initialized when this coroutine finishes, after this method
		// has returned.
		SystemsManager.Instance.StartChildCoroutine(TurnIsReadyToGo());

		CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.UpdateBuffDebuffInfo();
		
		return endTurnEarly;
	}
	
	protected virtual bool DoFinalStartOfTurnCheck(bool endTurnEarly){
		return endTurnEarly;
	}
	
	/// <summary>
	/// After 0.1 s it may pan the camera. A PanToOnTurn value of 3 disables panning, 2 skips good
	/// guys and 1 skips enemies, and characters left of the combat tile are never panned to.
	/// </summary>
	private IEnumerator TurnIsReadyToGo() {
		yield return new UnityEngine.WaitForSeconds(0.1f);
		if (ConsoleInitializer.CameraPanFocusEnabled 
		    && (!ConsoleInitializer.CameraPanFocusJustOnEnemy 
		        || (ConsoleInitializer.CameraPanFocusJustOnEnemy && !IsGoodGuy))) {
			if (!(StageObject.transform.position.x < TioDungeons.Instance.CurrentCombatTile.transform.position.x)
			    && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3
			    && ((IsGoodGuy && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 2)
			        || (!IsGoodGuy && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 1))
			   ) {
				CameraAnimManager.Instance.AddCameraFocus(
					StageObject.GetCameraFocusPosition(), 0.5f, 0.5f);
			}
		}

		// Only characters that can attack and are not charmed wait out camera motion, play turn
		// dialogue and set CharacterTurnIsFullyInitialized. For others the flag stays false.
		if (CanAttack && !HasDebuff(ResistType.CHARM)) {
			StageObject.ShowTurnIndicator();
			FlashColor(Color.white, 0.1f);
			while (CameraAnimManager.Instance.IsCombatCameraAnimating) {
				yield return null;
			}

			if (IsGoodGuy) {
				EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ALLY_TURN, this);
			} else {
				EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ENEMY_TURN, this);
			}
			DynamicDialogueManager.Instance.PlayDialogue();
			
			CharacterTurnIsFullyInitialized = true;
		}
	}
	
	/// <summary>
	/// Spends one point to unlock; with no points it does nothing.
	/// </summary>
	public void UpgradeAbility(PlayerSkill ability, int tier, int index) {
		if (AbilityUpgradePoints > 0) {
			ability.UpgradeData.GetUpgrade(tier, index).IsUnlocked = true;
			AbilityUpgradePoints--;
			ability.UpgradeData.StatusChanged();
		}
	}
	
	/// <summary>
	/// Locks the upgrade and refunds one point, reversing UpgradeAbility.
	/// </summary>
	public void RevertUpgradeAbility(PlayerSkill ability, int tier, int index) {
		ability.UpgradeData.GetUpgrade(tier, index).IsUnlocked = false;
		AbilityUpgradePoints++;
		ability.UpgradeData.StatusChanged();
	}
	
	/// <summary>
	/// Returns the live list; StartCombatTurn removes expired focuses through it.
	/// </summary>
	public List<DamageFocus> GetDamageFocuses() {
	    return mDamageFocuses;
	}
	
	public virtual void DoAbility(string idName, Cell cell, bool costsSpirit = false) {
		DoAbility(idName, cell, costsSpirit, 1f);
	}
	
	/// <summary>
	/// Runs the first skill whose IdName matches, provided the stage object exists. An unknown name
	/// only disables the taskbar and hides the indicator.
	/// </summary>
	public virtual void DoAbility(string idName, Cell cell, bool costsSpirit, float attackStrength) {
		Debug.Log("Using ability " + idName + " | costsSpirit = " + (costsSpirit ? "true" : "false") + " | attackStrength = " + attackStrength);
		CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
		if (StageObject != null) StageObject.HideTurnIndicator();
		
		for (int i = 0; i < mSkills.Count; i++) {
			BaseSkill skill = mSkills[i];
			if (idName == skill.IdName && mStageObject.GetStageObject() != null) {
				
				Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
				
				if (!IsGoodGuy) CombatEngineTIO.Instance.SetExtraInfoText(skill.Name);
				
				// An enemy target carrying damage focuses redirects the skill to the first focus
				// whose Type matches the skill's DamageSource.
				if (skill.CanBeRedirected && unit != null && unit.CharacterClass != null && unit.CharacterClass.IsGoodGuy != IsGoodGuy) {
					List<DamageFocus> focuses = unit.CharacterClass.GetDamageFocuses();
					if (focuses.Count > 0) {
						foreach (DamageFocus focus in focuses) {
							if (skill.DamageSource == focus.Type) {
								cell = focus.Character.StageObject.CharacterUnit.Cell;
								break;
							}
						}
					}
				}
				
				skill.DoSkill(this, cell, costsSpirit, attackStrength);
				CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
				// LastSkillWeUsed drives the injury checks in EndOfTurn, and StartCombatTurn
				// clears it.
				LastSkillWeUsed = skill;
				SkillUsedLastRound = skill;
				
				CombatEngineTIO.Instance.AbilityIsAnimating = true;
				return;
			}
		}
	}
	
	/// <summary>
	/// Advances to the next turn only while combat is active.
	/// </summary>
	public virtual void AbilityFinished(BaseSkill skill = null) {
		Debug.Log(CharacterInfo.FirstLastName + " - AbilityFinished " + (skill == null? "" : skill.IdName));
		if (CombatEngineTIO.Instance.IsCombatActive) {
			CombatEngineTIO.Instance.GoToNextTurn(this, 0);
		}
	}
	
	private IEnumerator HitStop() {
		yield return null;
	}
}
