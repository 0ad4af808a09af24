/*
 * A blighted demon melee enemy with a two-turn stampede. On one turn DoCombatAi picks chargeToCell
 * and may offer the StampedeChannel skill. Its callback sets IsCharging and marks the path with
 * hex warnings. On the next turn DoCombatAi offers only StampedeAttack, whose coroutine walks the
 * hulk along the path, knocking aside and damaging every unit it meets. chargeToCell must be
 * chosen before the channel resolves. InterruptCasting clears IsCharging. Only one living hulk may
 * be charging when another decides to channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class BlightedHulk : BlightedSicknessCharacter {
	public override string VariantOfSameTypeName {
		get { return "BlightedHulk"; }
	}
	public override FModEvents BasicWeaponSfx {
		get { return FModEvents.Count; }
	}

	SimpleSkillWithCallback chargeSkill;
	SimpleSkillWithCallback pullAttack;
	/// <summary>
	/// True from a successful channel until the stampede attack or an interrupt. While true,
	/// DoCombatAi offers nothing but StampedeAttack, and other hulks will not start their own
	/// channel.
	/// </summary>
	bool IsCharging;
	/// <summary>
	/// Set only by DoCombatAi, to the cell of the farthest party member within 5 cells. It keeps
	/// its old value when no one qualifies.
	/// </summary>
	Cell chargeToCell;

	public BlightedHulk() : base() {

		HasPrimalInstincts = true;

		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;

		// Basic attack, also used as the attack of opportunity; OnTouch adds the knockback.
		var wep = new WeaponAttack("Overpower", this);
		wep.InitWeaponAttack(ResistType.SLASHING, "Overpower", "", 1, 0, FModEvents.BlightedSwipe, "", 1, "Attack0", OnTouch);
		mSkills.Add(wep);
		AttackOfOpportunitySkill = wep;

		// Eviscerate is offered by DoCombatAi only when the variant name is BlightedCleaver.
		var cleave = new SimpleSkillWithCallback("Eviscerate", this);
		cleave.InitWeaponAttack(ResistType.SLASHING, "Eviscerate", "", 0, FModEvents.BlightedSwipe, "", 1, "Attack0", OnEviscerate, SkillTypeClassification.MELEE_DMG);
		mSkills.Add(cleave);

		chargeSkill = new SimpleSkillWithCallback("StampedeChannel", this);
		// The channel drives the bool animation "Channel0", which both callbacks switch off again.
		chargeSkill.InitWeaponAttack(ResistType.NONE, "Stampede", "", 0, FModEvents.BlightedStampedeStart, "", 99, "Channel0", StampedeChargeCallback, SkillTypeClassification.SPELL_DMG);
		chargeSkill.AnimationIsBool = true;
		chargeSkill.CooldownRounds = 4;
		chargeSkill.ChannelTurnLength = 6;
		chargeSkill.IsMovementTypeAbility = true;
		chargeSkill.CanWeCrit = false;
		mSkills.Add(chargeSkill);

		pullAttack = new SimpleSkillWithCallback("StampedeAttack", this);
		pullAttack.InitWeaponAttack(ResistType.NONE, "Stampede", "", 0, FModEvents.Count, "", 99, "Attack1", StampedeCallback, SkillTypeClassification.MELEE_DMG);
		pullAttack.CanWeCrit = false;
		pullAttack.PreventMovement = true;
		pullAttack.IsMovementTypeAbility = true;
		mSkills.Add(pullAttack);


		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Demon";
		PreferredCol = CombatPositionCol.FRONT;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.Count;
	}

	/// <summary>
	/// Dropping IsCharging keeps a broken channel from being followed by StampedeAttack, and lets
	/// other hulks channel again.
	/// </summary>
	public override void InterruptCasting(List<ResistType> conditionsToRemove) {
		base.InterruptCasting(conditionsToRemove);
		IsCharging = false;
	}

	/// <summary>
	/// With no destination chosen, the channel just ends its animation and the hulk does not enter
	/// the charging state.
	/// </summary>
	public void StampedeChargeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		if (chargeToCell != null) {
			IsCharging = true;
			//We want to make sure we dont change targets next turn, so lets set it
			SetChanneledTargets();
		} else {
			SetAnimBool("Channel0", false);
		}
	}
	//Call this at the start of the round, this is the charging turn.
	public override void SetChanneledTargets() {
		// The route comes from the same path call that _charge uses, so the warned cells match the
		// charge path while the grid is unchanged.
		base.SetChanneledTargets();

		var cellsInBetween = StageObject.FindPathIgnoreOtherUnits(CombatEngineTIO.Instance.CellGrid.Cells, chargeToCell);
		for (int i = 0; i < cellsInBetween.Count; i++) {
			AddHexAttackWarning(cellsInBetween[i] as MyHexagon);
		}

	}

	public void StampedeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		IsCharging = false;
		SetAnimBool("Channel0", false);
		// The skill callback returns at once. AbilityFinished is called at the end of the
		// coroutine instead.
		SystemsManager.Instance.StartCoroutine(_charge(s));

	}
	IEnumerator _charge(SimpleSkillWithCallback skill) {
		// A restrained hulk does not move and only waits 1.25 s before finishing.
		if (!HasDebuff(ResistType.RESTRAIN)) {
			FModSounds.Instance.PlayOneShot(FModEvents.BlightedStampedeAttack);
			var cellsInBetween = StageObject.FindPathIgnoreOtherUnits(CombatEngineTIO.Instance.CellGrid.Cells, chargeToCell);
			// After reversing, the last entry is treated as the destination. The loop stops one
			// short of it, and the unit on chargeToCell is handled afterwards.
			cellsInBetween.Reverse();
			for (int i = 0; i < cellsInBetween.Count - 1; i++) {
				var cell = cellsInBetween[i];
				// A unit in the way is pushed aside from the hulk's current cell and takes
				// crushing damage from StampedeAttack before the hulk steps in.
				if (cell.Unit != null) {
					cell.Unit.KnockbackCharacterToTheSide(StageObject.Cell, false, false, true);
					var ski = GetSkillById("StampedeAttack");
					cell.Unit.CharacterClass.TakeDamage(ski, null, ResistType.CRUSHING, ski.GetDamageAmount(cell.Unit.CharacterClass), this, false, false, true);
					FModSounds.Instance.PlayOneShot(FModEvents.BluntedHit);
				}
				StageObject.ForceMoveToNewLocationGradually(cell, 0.1f, false, true, 0f, 0, false, false, true);
				// Waits frame by frame until the move lands. EndCurrentTurnAsap breaks out of both
				// this wait and the outer loop.
				while (StageObject.Cell != cell) {
					if (EndCurrentTurnAsap) {
						break;
					}
					yield return null;
				}
				if (EndCurrentTurnAsap) {
					break;
				}
			}
			// Example: a reversed path [a, b, c, dest] moves the hulk to a, b and c, and then the
			// unit on dest is knocked aside and hit. The hulk never enters dest.
			if (chargeToCell.Unit != null) {
				var targetClass = chargeToCell.Unit.CharacterClass;
				chargeToCell.Unit.KnockbackCharacterToTheSide(StageObject.Cell, false, true, false);
				var ski = GetSkillById("StampedeAttack");
				targetClass.TakeDamage(ski, null, ResistType.CRUSHING, ski.GetDamageAmount(targetClass), this, false, false, true);
				FModSounds.Instance.PlayOneShot(FModEvents.BluntedHit);
			}
			if (!EndCurrentTurnAsap) {
				SetTriggerAnim("Attack2");
				yield return new WaitForSeconds(2f);
			} else {
				GetAnimator()?.Play("Idle");
			}
		} else {
			yield return new WaitForSeconds(1.25f);
		}
		// Only the turn owner releases IsForcingAbility and finishes the ability. If the turn has
		// already passed, this is skipped.
		if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this) {
			CombatEngineTIO.Instance.IsForcingAbility = false;
			AbilityFinished(skill);
		}

	}

	/// <summary>
	/// No knockback when it is the target's own turn, so an attack of opportunity on a moving
	/// target does not push it. Always returns 0.
	/// </summary>
	public float OnTouch(BaseClass target, bool didWeCrit, float damageDealt) {
		if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() != target) {
			target.StageObject.KnockbackCharacter(StageObject.Cell, 2, 0, false);
		}
		return 0;
	}

	public void OnEviscerate(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		// Hits at most the first two occupied cells in the arc around the target, whatever side
		// those units are on. Empty cells do not count toward the two.
		var neighs = s.GetNeighborCellsInArc(target.StageObject.Cell);
		int hitCount = 0;
		foreach (var item in neighs) {
			if (item.Unit != null) {
				s.ApplyDmgToTarget(1, item.Unit, false);
				hitCount++;
				if (hitCount >= 2) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// The channel is viable only if the cells behind both the target and the attacking cell, each
	/// seen from the other, can be stood on. Any exception in these lookups scores 0. All other
	/// skills score 1.
	/// </summary>
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
		if (skill.IdName == "StampedeChannel") {
			try {
				if (cell.GetCellBehind(target.StageObject.Cell).CanWeStandHere && target.StageObject.Cell.GetCellBehind(cell).CanWeStandHere) {
					return TioAiFlow.CellValueForKnockback(skill, cell, target, 0.9f);
				} else {
					return 0;
				}
			} catch (Exception) {
				return 0;
			}
		}
		return 1;
	}
	public override List<AiCombatDesire> DoCombatAi() {
		var combatActions = new List<AiCombatDesire>();

		if (IsCharging) {
			var combatDesire = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("StampedeAttack"), 1);
			combatActions.Add(combatDesire);
		} else {
			// Checks every living hulk, this one included. This one is not charging in this
			// branch.
			bool canCastPull = true;
			foreach (var enemy in CombatEngineTIO.Instance.GetEnemies()) {
				if (enemy.IsAlive && enemy is BlightedHulk) {
					if ((enemy as BlightedHulk).IsCharging) {
						canCastPull = false;
					}
				}
			}
			if (canCastPull) {
				// Example: party distances 2, 4 and 7 give closest 2 and farthest 4, so
				// chargeToCell becomes the cell at distance 4 and the one at 7 is ignored. The
				// channel is then offered on half of the rolls.
				int closest = 999;
				int farthest = 0;
				foreach (var pc in PartyManager.Instance.GetCurrentAliveParty(false, true)) {
					int dist = pc.StageObject.Cell.GetDistance(StageObject.Cell);
					if (dist < closest) {
						closest = dist;
					}
					if (dist > farthest && dist <= 5) {
						farthest = dist;
						chargeToCell = pc.StageObject.Cell;
					}
				}
				if (UnityEngine.Random.Range(0, 100) < 50 && closest <= 5) {
					var combatDesire = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("StampedeChannel"), 1);
					// The channel can be cast without a target, since the stampede aims at
					// chargeToCell instead.
					combatDesire.CanStillAttackWithoutTarget = true;
					combatActions.Add(combatDesire);
				}
			}
			if (VariantOfSameTypeName == "BlightedCleaver") {
				combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Eviscerate"), 1));
			} else {
				combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Overpower"), 1));
			}
		}
		return combatActions;
	}
}
