/*
 * Three blighted melee variants share one skill set and differ only by name. DoCombatAi branches
 * on VariantOfSameTypeName. CorruptedWretch only uses Corrupting Swipe, which leaves a corrupted
 * tile under the target. BlightedWretch may Shed, poisoning its neighbours and clearing its own
 * conditions, with a chance that grows with adjacent good guys and its own debuffs. Any other
 * variant, such as HardenedWretch, is offered Shell, and every variant except the corrupted one
 * also offers Mutilate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Behaviour comes entirely from the else branch of BlightedWretch.DoCombatAi.
/// </summary>
public class HardenedWretch : BlightedWretch {
	public override string VariantOfSameTypeName {
		get { return "HardenedWretch"; }
	}
	public HardenedWretch() : base() {

	}
}
/// <summary>
/// Selected by name in DoCombatAi, where it uses only Corrupting Swipe.
/// </summary>
public class CorruptedWretch : BlightedWretch {
	public override string VariantOfSameTypeName {
		get { return "CorruptedWretch"; }
	}

	public CorruptedWretch() : base() {

	}


}

public class BlightedWretch : BlightedSicknessCharacter {
	public override string VariantOfSameTypeName {
		get { return "BlightedWretch"; }
	}
	public override FModEvents BasicWeaponSfx {
		get { return FModEvents.Count; }
	}
	public BlightedWretch() : base() {
		HasPrimalInstincts = true;

		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;


		var wep = new WeaponAttack("Mutilate", this);
		wep.InitWeaponAttack(ResistType.SLASHING, "Mutilate", "", 1, 0, FModEvents.BlightedSwipeSmall, "", 1, "Attack0", OnTouch);
		mSkills.Add(wep);
		AttackOfOpportunitySkill = wep;



		// The variable wep is reused here, so the attack of opportunity stays Mutilate.
		wep = new WeaponAttack("Corrupting", this);
		wep.InitWeaponAttack(ResistType.DARK, "Corrupting Swipe", "", 1, 0, FModEvents.BlightedSwipeSmall, "", 1, "Attack0", OnSwipe);
		mSkills.Add(wep);

		var cleave = new SimpleSkillWithCallback("Shed", this);
		cleave.OnHitLandedSound = FModEvents.SliceBodyImpact;
		cleave.InitWeaponAttack(ResistType.SLASHING, "Shed", "", 0, FModEvents.BlightedShed, "", 1, "Attack1", OnShed, SkillTypeClassification.SPELL_BUFF);
		mSkills.Add(cleave);

		// Shell has a 3-round cooldown, and DoCombatAi offers it only to variants other than
		// BlightedWretch and CorruptedWretch.
		cleave = new SimpleSkillWithCallback("Shell", this);
		cleave.InitWeaponAttack(ResistType.SLASHING, "Shell", "", 0, FModEvents.BlightedShed, "", 1, "Attack1", OnShell, SkillTypeClassification.SPELL_BUFF);
		cleave.CooldownRounds = 3;
		mSkills.Add(cleave);

		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Demon";
		PreferredCol = CombatPositionCol.FRONT;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.Count;
	}

	public void OnShed(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		// Poisons every unit in a neighbouring cell, friend or foe, then clears this wretch's own
		// conditions.
		var neighs = StageObject.Cell.GetValidCellNeighboursWithUnits();
		foreach (var item in neighs) {
			item.Unit.CharacterClass.AddDebuff(new DebuffPoison(item.Unit.CharacterClass, this, 99));
		}
		ClearConditions(false);
	}
	public void OnShell(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		// Applies a taunt from this wretch to the target.
		target.AddDebuff(new DebuffTaunt(target, this, 2));
	}

	public float OnTouch(BaseClass target, bool didWeCrit, float damageDealt) {
		return 0;
	}
	public float OnSwipe(BaseClass target, bool didWeCrit, float damageDealt) {
		// Needs at least one entry in EffectPrefabs, and the first entry must carry CorruptedTile.
		// The spawned tile is parented to the target's cell and bound to that cell.
		var corruptSplash = GameObject.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform);
		corruptSplash.GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
		return 0;
	}

	public override List<AiCombatDesire> DoCombatAi() {
		if (VariantOfSameTypeName == "CorruptedWretch") {
			return new List<AiCombatDesire>() { new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Corrupting"), 1) };
		} else {
			var combatActions = new List<AiCombatDesire>();
			if (VariantOfSameTypeName == "BlightedWretch") {
				var enemyCount = StageObject.Cell.GetValidCellNeighboursWithUnits().Where(d => d.Unit.CharacterClass.IsGoodGuy).ToList().Count;
				var debuffCount = CurrentDebuffs.Count;
				// Example: 2 adjacent good guys and 1 debuff give 2 * 30 + 1 * 15 = 75, so Shed is
				// offered on 75 of 100 rolls. At 100 or more it is always offered.
				var percent = (enemyCount * 30) + (debuffCount * 15);
				if (UnityEngine.Random.Range(0, 100) < percent) {
					var combatDesire = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("Shed"), 1);
					// Shed can go out without a target only when this wretch has debuffs for it to
					// clear.
					combatDesire.CanStillAttackWithoutTarget = CurrentDebuffs.Count > 0;
					combatActions.Add(combatDesire);
				}

			} else {//Hardened Version
				// Hardened variants always offer Shell, at weight 0.8.
				combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Shell"), 0.8f));
			}
			combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Mutilate"), 1));
			return combatActions;
		}
	}

}
