/*
 * A melee bounty hunter enemy with four skills. Subdue throws a grenade prop next to the target
 * and subscribes to the turn-start event. After a countdown the grenade disables every unit on its
 * cell and the cells around it. The static GrenadeInUse flag is shared by all hunters, so
 * DoCombatAi offers Subdue only while no grenade is out. Pursue dashes along a line, striking each
 * unit on it. Steel Sweep hits all neighbours at the cost of the hunter's own defense and evasion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BountyHunterEnemy : BaseEnemy {
	public override string VariantOfSameTypeName {
		get { return "BountyHunter"; }
	}
	protected override bool CanShowViolentDeath {
		get { return true; }
	}
	public override FModEvents BasicWeaponSfx {
		get { return FModEvents.GenericSwing; }
	}

	/// <summary>
	/// Set when a grenade is thrown. Cleared when it detonates or when the hunter that threw it
	/// dies.
	/// </summary>
	public static bool GrenadeInUse;

	public BountyHunterEnemy()	: base() {
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.CRUSHING;


		var wep = new WeaponAttack("Disarm", this);
		wep.InitWeaponAttack(ResistType.PIERCING, "Disarming Strike", "", 1, 1, FModEvents.SwordImpale, "", 1, "Attack0", OnDisarm);
		mSkills.Add(wep);

		var skillWithCallback = new SimpleSkillWithCallback("Subdue", this);
		skillWithCallback.InitWeaponAttack(ResistType.FORCE, "Subdue", "", 0, FModEvents.ThrowSomething, "", 3, "Attack1", OnSubdue, SkillTypeClassification.RANGE_DMG);
		skillWithCallback.CooldownRounds = 3;
		skillWithCallback.ShowTargettingOnCell = false;
		skillWithCallback.CanWeCrit = false;
		mSkills.Add(skillWithCallback);

		var skillWithCallback2 = new SimpleSkillWithCallback("Pursue", this);
		skillWithCallback2.InitWeaponAttack(ResistType.PIERCING, "Pursue", "", 0, FModEvents.BountyHunterPursue, "", 3, "Attack3", OnPursue, SkillTypeClassification.MELEE_DMG);
		skillWithCallback2.CooldownRounds = 3;
		skillWithCallback2.IsMovementTypeAbility = true;
		skillWithCallback2.ShowTargettingOnCell = false;
		mSkills.Add(skillWithCallback2);

		var steelSweep = new SimpleSkillWithCallback("SteelSweep", this);
		steelSweep.InitWeaponAttack(ResistType.PIERCING, "Steel Sweep", "", 0, FModEvents.ValkyrieSweepingSpear, "", 1, "Attack2", OnSteelSweep, SkillTypeClassification.MELEE_DMG);
		steelSweep.CooldownRounds = 3;
		steelSweep.ShowTargettingOnCell = false;
		mSkills.Add(steelSweep);

		ClassName = VariantOfSameTypeName;
		ClassDescription = "";
		PreferredCol = CombatPositionCol.FRONT;
	}

	
	/// <summary>
	/// Weakens the disarmed target, passing 2 to the debuff. Adds nothing to the damage dealt.
	/// </summary>
	public float OnDisarm(BaseClass target, bool didWeCrit, float damageDealt) {
		DebuffWeaken disarmed = new DebuffWeaken(target, null, 2);
		target.AddDebuff(disarmed);
		return 0;
	}

	/// <summary>
	/// Example: set to 5, and the check sees 5, 4, 3, 2, 1 and then 0, so detonation happens on the
	/// sixth turn-start event after the throw.
	/// </summary>
	int subdueCounter;
	public void OnSubdue(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		subdueCounter = 5;

		// The handler is subscribed before the coroutine starts, so grenadeCell is only set once
		// the throw begins.
		EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
		SystemsManager.Instance.StartChildCoroutine(_throwGrenade(s, caster, target.StageObject.Cell));
	}
	protected override void _OnDeath() {
		// Unsubscribing and clearing the shared flag on death stops an orphaned countdown and lets
		// other hunters throw again.
		EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
		if (GrenadeObject != null) {
			GameObject.Destroy(GrenadeObject);
		}
		GrenadeInUse = false;
		base._OnDeath();
	}



	private void Instance_OnStartCombatTurnEvent(BaseClass user) {
		if (subdueCounter-- == 0) {
			try {
				// Units are disabled only if the grenade landed and the hunter is still alive. The
				// cleanup below runs in either case.
				if (grenadeCell != null && this != null && StageObject != null && IsAlive) {
					// The grenade's own cell is added to its neighbours, so a unit on the grenade
					// cell is disabled as well.
					var surroundingCells = grenadeCell.GetValidCellNeighbours();
					surroundingCells.Add(grenadeCell);
					foreach (var cell in surroundingCells) {
						if (cell.Unit != null) {
							var dis = new DebuffDisabled(cell.Unit.CharacterClass, null, 1);
							cell.Unit.CharacterClass.AddDebuff(dis);
						}
					}
					FModSounds.Instance.PlayOneShot(FModEvents.BountyHunterSubdueBomb);
					GrenadeObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
				}

				// The reference is dropped here without destroying the object. The "Exit" trigger
				// above plays on it.
				GrenadeObject = null;
				EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
				grenadeCell = null;
				GrenadeInUse = false;
			} catch (Exception e) {
				// The exception is logged rather than thrown out of the event call. If it occurs,
				// the cleanup above is skipped.
				Debug.LogError("BOUNTYHUNTER:: " + e.Message);
			}
		}
	}
	GameObject GrenadeObject;
	Cell grenadeCell;


	IEnumerator _throwGrenade(SimpleSkillWithCallback s, BaseClass caster, Cell targetCell) {
		GrenadeInUse = true;
		Cell cellToAttack = null;
		int maxCount = 0;
		// Prefers the free neighbour of the target, without an existing tile effect, that has the
		// most neighbouring opponents. Ties keep the first such cell found.
		foreach (var c in targetCell.GetValidCellNeighboursNotOccupied()) {
			if (c.IsTaken == false && CombatEngineTIO.Instance.EffectedTiles.Find(cd => cd.OurCell == c) == null) {
				var count = c.GetNeighbourOpponents(true, caster.StageObject.Cell).Count;
				if (count > maxCount) {
					maxCount = count;
					cellToAttack = c;
				}
			}
		}
		if (cellToAttack == null) {
			// If no candidate has any opponent next to it, the grenade goes to the grid cell
			// closest to the target cell's position.
			cellToAttack = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(targetCell.transform.position);
		}

		var timeTween = new TinyTween.FloatTween();
		// Drives the flight parameter from 0 to 1 over 0.65 s.
		timeTween.Start(0, 1, 0.65f);

		var throwPosition = caster.StageObject.CharacterObject.transform.Find("thrownPosition").transform.position;
		// The control point is the midpoint of the throw raised by 250 units.
		var heightOfArc = throwPosition + (cellToAttack.transform.position - throwPosition) * 0.5f + new Vector3(0, 250, 0);
		float lookDirection = 1;
		// The prop is mirrored on x when the landing cell lies left of the hunter.
		if (cellToAttack.transform.position.x < caster.StageObject.transform.position.x) {
			lookDirection = lookDirection * -1;
		}
		GrenadeObject = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/BountyHunterEnemy/Grenade.prefab"));
		GrenadeObject.transform.position = throwPosition;
		GrenadeObject.transform.localScale = new Vector3(lookDirection, 1, 1);
		grenadeCell = cellToAttack;
		while (timeTween.State == TinyTween.TweenState.Running) {
			timeTween.Update(Time.deltaTime);
			// Nested lerps form a quadratic curve. At t = 0.5 the point is 0.25 start + 0.5 apex +
			// 0.25 end, which is 125 units above the straight line.
			var posA = Vector3.Lerp(throwPosition, heightOfArc, timeTween.CurrentValue);
			var posB = Vector3.Lerp(heightOfArc, cellToAttack.transform.position, timeTween.CurrentValue);
			GrenadeObject.transform.position = Vector3.Lerp(posA, posB, timeTween.CurrentValue);
			yield return null;
		}

		GrenadeObject.GetComponentInChildren<Animator>().SetTrigger("AltLoop");
	}



	public void OnPursue(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		// Adds a one-turn +50 crit buff, then walks up to two steps from the hunter toward the
		// target. Each unit met is collected, and the walk stops early on the target's cell.
		var dir = Hexagon.GetHexDirection(caster.StageObject.Cell, target.StageObject.Cell);
		Cell tempCell = caster.StageObject.Cell.GetCelInDirection(dir);
		AddBuff(new BuffGenericStatMod(this, null, 1, 50, "Bonus Critical Chance", "+50 Critical Hit Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false, "genericBuff"));
		var cellsInBetween = new List<Unit>();

		for (int i = 0; i < 2; i++) {
			if (tempCell != null) {
				if (tempCell.Unit != null) {
					cellsInBetween.Add(tempCell.Unit);
				}
				if (tempCell == target.StageObject.Cell) {
					break;
				}
				tempCell = tempCell.GetCelInDirection(dir);
			}
		}
		// Example: with the target 3 cells away, the loop ends on the target's cell without
		// collecting it, and this check adds its unit. The target is hit from up to 3 cells.
		if (tempCell != null && tempCell.Unit != null && !cellsInBetween.Contains(tempCell.Unit)) {
			cellsInBetween.Add(tempCell.Unit);
		}
		SystemsManager.Instance.StartChildCoroutine(doPursueAttacks(s, cellsInBetween));
		// Both coroutines start together, so the hunter moves to the last examined cell while the
		// collected units are knocked aside and damaged.
		SystemsManager.Instance.StartChildCoroutine(doPursue(s, caster, target, tempCell, cellsInBetween));

	}

	IEnumerator doPursueAttacks(SimpleSkillWithCallback s, List<Unit> cellsInBetween) {
		for (int i = 0; i < cellsInBetween.Count; i++) {
			if (cellsInBetween[i] != null) {
				FModSounds.Instance.PlayOneShot(FModEvents.SwordImpale);
				cellsInBetween[i].KnockbackCharacterToTheSide(StageObject.Cell, false);
				s.ApplyDmgToTarget(1, cellsInBetween[i], false);
			}
			// Each yield resumes on a later frame, so the hits land a frame apart.
			yield return 0.025f;
		}
	}

	IEnumerator doPursue(SimpleSkillWithCallback s, BaseClass caster, BaseClass target, Cell c, List<Unit> unitsInBetween) {
		if (c != null) {
			caster.StageObject.ForceMoveToNewLocationGradually(c, 0.1f, false, true, 0f, 0, false, false, false);
		}
		yield return new WaitForSeconds(0.1f);
		caster.SetTriggerAnim("PlayExtraAnim0");
	}

	public void OnSteelSweep(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
		// Damages every valid neighbour cell, then leaves the hunter at -100 DEF and -100 EVA,
		// passing 1 to each debuff.
		foreach (var c in caster.StageObject.Cell.GetValidCellNeighbours()) {
			s.ApplyDmgToTarget(1, c, false);
		}

		AddDebuff(new DebuffGenericStatMod(this, null, 1, -100, "Defense Down", "Lose all Defense", CharacterEnums.CharacterSubStats.DEF, false));
		AddDebuff(new DebuffGenericStatMod(this, null, 1, -100, "Evasion Down", "Lose all Evasion", CharacterEnums.CharacterSubStats.EVA, false));
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
		// The score depends on the target's surroundings, not on the cell argument. If any
		// candidate landing cell already has an opponent next to it under the false flag, the
		// whole skill scores 0. Otherwise the best count scales by 0.6, so 3 gives 1.8.
		if (skill.IdName == "Subdue") {
			float max = 0;
			Cell mostCell = null;
			foreach (var c in target.StageObject.Cell.GetValidCellNeighboursNotOccupied()) {
				if (c.IsTaken == false && CombatEngineTIO.Instance.EffectedTiles.Find(cd => cd.OurCell == c) == null) {
					if (c.GetNeighbourOpponents(false, StageObject.Cell).Count > 0) {
						return 0f;
					}
					var count = c.GetNeighbourOpponents(true, StageObject.Cell).Count;
					if (count > max) {
						max = count;
						mostCell = c;
					}
				}
			}
			if (mostCell == null || max == 0) {
				return 0f;
			}
			return max * 0.6f;


		} else if (skill.IdName == "Pursue") {
			return TioAiFlow.CellValueForChargeAndReplaceCellWithSelf(skill, cell, target);
		} else if (skill.IdName == "SteelSweep") {
			var count = 0;
			foreach (var item in cell.GetValidCellNeighbours()) {
				if (item != null) {
					if (item.Unit != null) {
						if (item.Unit.CharacterClass.IsGoodGuy) {
							count++;
						}
					}
				}
			}

			// Scores by how many good guys are adjacent to the cell. 0 or 1 gives 0, 2 gives 0.75,
			// 3 gives 2, and 4 to 6 give 10.
			switch (count) {
				case 2:
					return 0.75f;
				case 3:
					return 2;
				case 4:
				case 5:
				case 6:
					return 10;
				case 0:
				case 1:
				default:
					return 0;
			}
		}
		return 1;
	}

	public override List<AiCombatDesire> DoCombatAi() {
		var combatActions = new List<AiCombatDesire>();
		// Every hunter reads the same static flag, so only one Subdue grenade is offered across
		// all of them at a time.
		if (GrenadeInUse == false) {
			combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Subdue"), 1));
		}
		combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Pursue"), 1));
		combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("SteelSweep"), 1));
		combatActions.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Disarm"), 1));
		return combatActions;
	}
}
