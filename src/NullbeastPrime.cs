/*
 * Builds the Nullbeast enemy family. Its constructor picks skills by VariantOfSameTypeName, and
 * the family spreads deadzone tiles over the combat grid and then uses them. Claw, Amplify and
 * Surge place tiles through AddDeadzoneToCell, which records deadzone tiles in the static
 * DeadzoneEffects list. Ambush scoring, Roar, Amplify and the AI all read that list. Surge works
 * in two stages: SurgeCallback scores the cells ahead and starts AnimateSurge, which lays tiles
 * along the path and waits for SurgePauseIfNotDone to set its flag before teleporting the unit.
 * Shroud swaps in a stealth material that StartCombatTurn later removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NullbeastPrime : BaseEnemy
{
	public override string VariantOfSameTypeName { get { return "NullbeastPrime"; } }
	public override FModEvents BasicWeaponSfx { get { return FModEvents.GenericSwing; } }
	/// <summary>
	/// Set to 4 by ShroudCallback and lowered at each turn start; the shroud ends when it reaches
	/// 1, which is three turn starts after casting.
	/// </summary>
	public int ShroudCooldown;
	/// <summary>
	/// True while shrouded; it also makes Claw apply Bleed.
	/// </summary>
	public bool IsShrouded;

	public NullbeastPrime ()
	{
		mCanBeHitWithAttackOfOpportunity = false;
		mIsGoodGuy = false;

		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;

		WeaponAttack attackClaw = new WeaponAttack ("Claw", this);
		// VariantOfSameTypeName is virtual, so even in this constructor it returns the most
		// derived override, letting variants change Claw's damage type and name.
		attackClaw.InitWeaponAttack (VariantOfSameTypeName == "CorruptedNullbeast" ? ResistType.VIRUS : ResistType.PIERCING, VariantOfSameTypeName == "CorruptedNullbeast" ? "Corrupting Swipe" : "Claw", "", 1, 1, FModEvents.NullbeastClaw, "", 1, "Attack0", OnClaw);
		attackClaw.OnHitLandedSound = FModEvents.ClawHit;
		mSkills.Add (attackClaw);
		AttackOfOpportunitySkill = attackClaw;

		WeaponAttack attackAmbush = new WeaponAttack ("Ambush", this);
		attackAmbush.InitWeaponAttack (ResistType.SLASHING, "Ambush", "", 1, 1, FModEvents.NullbeastClaw, "", 1, "Attack0", OnAmbush);
		attackAmbush.CanWeCrit = false;
		attackAmbush.CooldownRounds = 3;
		attackAmbush.OnHitLandedSound = FModEvents.ClawHit;
		mSkills.Add (attackAmbush);

		// Skills by variant: Amplify only for NullbeastDisrupter, Roar only for NullbeastPrime,
		// Shroud for every variant but NullbeastStalker, and Surge for Prime, Disrupter and
		// CorruptedNullbeast.
		if (VariantOfSameTypeName == "NullbeastDisrupter") {
			SimpleSkillWithCallback amplify = new SimpleSkillWithCallback ("Amplify", this);
			amplify.InitWeaponAttack (ResistType.NONE, "Amplify", "", 0, FModEvents.NullbeastAmplify, "", 1, "Attack1", AmplifyCallback, SkillTypeClassification.BUFF_SELF, null, 0);
			// The AI may choose Amplify only while this unit stands on a deadzone tile.
			amplify.AiTargetTestCallback = TestIfCanAmplify;
			amplify.PanToTargetOnUse = amplify.ShowTargettingOnCell = false;
			amplify.CanWeCrit = false;
			amplify.CooldownRounds = 4;
			mSkills.Add (amplify);
		}
		if (VariantOfSameTypeName == "NullbeastPrime") {
			SimpleSkillWithCallback roar = new SimpleSkillWithCallback ("Roar", this);
			roar.InitWeaponAttack (ResistType.NONE, "Paralyzing Roar", "", 0, FModEvents.NullbeastGrowl, "", 1, "Attack3", RoarCallback, SkillTypeClassification.SPELL_BUFF, null, 0);
			roar.PanToTargetOnUse = roar.ShowTargettingOnCell = false;
			roar.CanWeCrit = false;
			roar.CooldownRounds = 4;
			mSkills.Add (roar);
		}

		if (VariantOfSameTypeName != "NullbeastStalker")
		{
			SimpleSkillWithCallback shroud = new SimpleSkillWithCallback("Shroud", this);
			shroud.InitWeaponAttack (ResistType.NONE, "Deadzone Shroud", "", 0, FModEvents.NullbeastShroud, "", 1, "Attack3", ShroudCallback, SkillTypeClassification.BUFF_SELF, null, 0);
			shroud.CanWeCrit = false;
			shroud.CooldownRounds = 4;
			mSkills.Add (shroud);
		}

		if (VariantOfSameTypeName == "NullbeastPrime" || VariantOfSameTypeName == "NullbeastDisrupter" || VariantOfSameTypeName == "CorruptedNullbeast")
		{
			SimpleSkillWithCallback surge = new SimpleSkillWithCallback ("Surge", this);
			surge.InitWeaponAttack (ResistType.NONE, "Deadzone Surge", "", 0, FModEvents.NullbeastSurgeStart, "", 3, "Attack2", SurgeCallback, SkillTypeClassification.SPELL_DEBUFF, null, 0);
			// Hooks SurgePauseIfNotDone, whose flag AnimateSurge waits on before it moves the
			// unit.
			surge.MiscCB = SurgePauseIfNotDone;
			surge.CanWeCrit = false;
			surge.CooldownRounds = 2;
			surge.IsMovementTypeAbility = true;
			surge.PanToTargetOnUse = surge.ShowTargettingOnCell = false;
			mSkills.Add (surge);
		}

		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Human";

		PreferredCol = CombatPositionCol.FRONT;
		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		VoicePack.OnTakeDamage = FModEvents.NullbeastHit;
		DeathCry = FModEvents.BodyFallDown;
	}

	/// <summary>
	/// Index into ExtraMaterials for the shrouded look; StartCombatTurn restores index 0.
	/// </summary>
	private static int STEALTH_SHADER_INDEX = 1;

	public bool TestIfCanAmplify(BaseClass unit, BaseSkill skill)
	{
		// Finds the tile because AddDeadzoneToCell parents each deadzone object under its cell.
		return unit.StageObject.Cell.GetComponentInChildren<DeadzoneTile> () != null;
	}

	public void ShroudCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		IsShrouded = true;
		// Countdown trace: 4 becomes 3, 2, then 1 at the third turn start, which lifts the shroud.
		ShroudCooldown = 4;
		// StartCombatTurn makes the unit targetable again when the shroud ends.
		IsTargettable = false;
		StageObject.CharacterSprite.material = StageObject.CharacterObject.GetComponent<CharacterAnimationHandler>().ExtraMaterials[STEALTH_SHADER_INDEX];
		ClearConditions (false, true, false);
	}

	public void AmplifyCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Prunes destroyed tiles and tiles without a cell so the random pick below lands on a live
		// tile; i-- rechecks the index that shifted down.
		for(int i = 0; i < DeadzoneEffects.Count; i++)
		{
			if(DeadzoneEffects[i] == null || DeadzoneEffects[i].OurCell == null)
			{
				DeadzoneEffects.RemoveAt (i--);
				continue;
			}
		}

		if(DeadzoneEffects.Count > 0)
		{
			// Unity's integer Random.Range excludes the upper bound, so any index from 0 to
			// Count-1 can be drawn.
			IList<Cell> cells = DeadzoneEffects [UnityEngine.Random.Range(0,DeadzoneEffects.Count)].OurCell.GetValidCellNeighbours ();
			foreach(Cell cell in cells)
			{
				// Skips neighbours that hold an obstacle; AddDeadzoneToCell still applies its own
				// cell checks to the rest.
				if( ((MyHexagon)cell).Obstacle == null)
					AddDeadzoneToCell (cell);
			}
		}
	}

	public void RoarCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// For each tile with a living party member on its cell, that member gets DebuffSleep; the
		// break stops after the first match per tile.
		IList<BaseClass> mostHated = PartyManager.Instance.GetCurrentAliveParty (false, true);
		foreach(DeadzoneTile zone in DeadzoneEffects)
		{
		if (zone == null)
			continue;
		foreach (BaseClass player in mostHated)
			{
				if( zone.OurCell == player.StageObject.Cell)
				{
                    player.AddDebuff(new DebuffSleep(player, null, 1, "", 1));
					break;
				}
			}
		}
	}

    public override bool StartCombatTurn()
	{
		// Runs at every turn start, shrouded or not, so the counter keeps falling between shrouds
		// until ShroudCallback resets it.
		ShroudCooldown--;

		if (ShroudCooldown <= 1 && IsShrouded) {
			IsTargettable = true;
			IsShrouded = false;
			// Material 0 undoes the stealth material set in ShroudCallback.
			StageObject.CharacterSprite.material = StageObject.CharacterObject.GetComponent<CharacterAnimationHandler>().ExtraMaterials[0];
		}

		return base.StartCombatTurn ();
	}

	/// <summary>
	/// isSurging marks a surge in progress; surgeFadedOut is the flag AnimateSurge waits on.
	/// </summary>
	private bool isSurging = false;
	private bool surgeFadedOut = false;
	/// <summary>
	/// Freezes the animator while a surge is in progress, which holds the pose until AnimateSurge
	/// sets speed back to 1, and releases AnimateSurge's wait loop.
	/// </summary>
	public void SurgePauseIfNotDone(BaseSkill skill, BaseClass user, BaseClass target)
	{
		if(isSurging)
		{
			StageObject.GetAnimator ().speed = 0;
		}
		surgeFadedOut = true;
	}

	public void SurgeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Clearing surgeFadedOut makes AnimateSurge wait for a new signal rather than using one
		// left over from an earlier surge.
		surgeFadedOut = false;
		isSurging = true;
		// Surge only travels straight left or right, toward the target's side; equal x goes left.
		HexDirection dir = target.StageObject.Cell.transform.position.x > caster.StageObject.Cell.transform.position.x ? HexDirection.RIGHT : HexDirection.LEFT;
		Cell targetCell = caster.StageObject.Cell;

		IList<BaseClass> mostHated = PartyManager.Instance.GetCurrentAlivePartySortedByMostHated (this);

		List<MyTestedCell> Cells = new List<MyTestedCell> ();
		if (targetCell != null) {
			// Walks up to five cells in that direction, stops at the grid edge, and scores each
			// cell.
			for (int i = 0; i < 5; i++) {
				targetCell = targetCell.GetCelInDirection (dir);
				if (targetCell == null)
					break;

				MyTestedCell cell = new MyTestedCell ();
				cell.cell = targetCell as MyHexagon;
				cell.character = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell (targetCell);
				// Occupied cells keep favorability 0. An empty cell gains 100 - 10*hateIndex for
				// each adjacent party member and another 50 if it lies directly past that member
				// in the surge direction. It loses 100 per such member if it is within 2 of the
				// caster. Example: an empty cell 4 away, directly behind the most hated member
				// (index 0), scores 150; a cell 2 away next to index 1 scores -10.
				if (cell.character == null) {
					for (int hateIndex = 0; hateIndex < mostHated.Count; hateIndex++) {
						if (mostHated [hateIndex].StageObject.Cell.GetDistance (targetCell) == 1) {
							if (caster.StageObject.Cell.GetDistance (cell.cell) < 3)
								cell.favorability -= 100;
							cell.favorability += 100 - (hateIndex * 10);
							if (mostHated [hateIndex].StageObject.Cell.GetCelInDirection (dir) == targetCell)
								cell.favorability += 50;
						}
					}
				}

				Cells.Add (cell);
			}

			// OrderByDescending keeps ties in walk order, so among equal scores the nearer cell
			// wins.
			List<MyTestedCell> sortedCells = Cells.OrderByDescending (d => d.favorability).ToList ();

			MyHexagon finalTarget = sortedCells[0].cell;
			int sortE = 1;
			// Moves down the ranking until it finds a standable cell; if there is none, it logs
			// the warning and keeps the last candidate.
			while(!finalTarget.CanWeStandHere)
			{
				if(sortE >= sortedCells.Count)
				{
					Debug.LogWarning ("Nullbeast couldn't find a valid hex to warp to");
					break;
				}

				finalTarget = sortedCells [sortE++].cell;
			}

			// The move itself happens later in AnimateSurge, not in this method.
			SystemsManager.Instance.StartChildCoroutine(AnimateSurge (Cells, finalTarget, dir));
		}
	}

	//Handles animating the surge
	IEnumerator AnimateSurge(List<MyTestedCell> Cells, MyHexagon destination, HexDirection dir)
	{
		yield return new WaitForSeconds (0.1f);

		// Each path cell before the destination gets a surge effect and a deadzone, 0.1 s apart;
		// cells beyond the destination are left untouched.
		for (int i = 0; i < Cells.Count; i++) {
			MyHexagon cellToTake = Cells [i].cell;
			if (cellToTake == destination)
				break;

			FModSounds.Instance.PlayOneShot (FModEvents.NullbeastSurgeMid);
			GameObject obj = GameObject.Instantiate(StageObject.EffectPrefabs[0], cellToTake.transform.position, Quaternion.identity) as GameObject;
			AddDeadzoneToCell (cellToTake);

			if (dir == HexDirection.LEFT) {
				// Mirrors the effect for leftward surges.
				obj.transform.localScale = new Vector3 (-1, 1, 1);
			}

			yield return new WaitForSeconds (0.1f);
		}

		// Holds the move until SurgePauseIfNotDone has set surgeFadedOut.
		while(!surgeFadedOut)
			yield return null;

		// Order matters: it raises the exit event and clears the old cell's occupant before
		// teleporting, then occupies the new cell and raises the enter event, so only one cell
		// holds the unit.
		EventManager.Instance.TriggerOnExitCombatCellEvent(StageObject.Cell, this);
		FModSounds.Instance.PlayOneShot (FModEvents.NullbeastSurgeEnd);
		isSurging = false;
		StageObject.GetAnimator ().speed = 1;
		StageObject.Cell.SetOccupiedObject (null);
		StageObject.transform.position = destination.transform.position;
		StageObject.Cell = destination;
		StageObject.Cell.SetOccupiedObject (StageObject);
		EventManager.Instance.TriggerOnEnterCombatCellEvent(StageObject.Cell, this);
		// The destination gets its deadzone only after arrival, because the path loop stops before
		// it.
		AddDeadzoneToCell (destination);

		yield return null;
	}

	public float OnClaw(BaseClass target, bool didWeCrit, float damageDealt)
	{
		if (IsShrouded) {
			target.AddDebuff (new DebuffBleed (target, this, 99));
		}

		// CorruptedNullbeast leaves a CorruptedTile that is not recorded in DeadzoneEffects; other
		// variants deadzone the target's cell.
		if (VariantOfSameTypeName == "CorruptedNullbeast") {
			GameObject o = GameObject.Instantiate (StageObject.EffectPrefabs [2], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform) as GameObject;
			o.GetComponent<CorruptedTile> ().OurCell = target.StageObject.Cell;
		} else {
			AddDeadzoneToCell (target.StageObject.Cell);
		}
		return 0;
	}
	public float OnAmbush(BaseClass target, bool didWeCrit, float damageDealt)
	{
		target.AddDebuff (new DebuffGreviousWounds (target, 3));
		return 0;
	}

	/// <summary>
	/// Static, so it is shared by all Nullbeast instances; destroyed entries are pruned lazily
	/// wherever the list is walked.
	/// </summary>
	public static List<DeadzoneTile> DeadzoneEffects = new List<DeadzoneTile>();
	private void AddDeadzoneToCell(Cell cell)
	{
		// Places no tile on a missing, off-grid or forced-untargettable cell, nor on a hole.
		if (cell == null || cell.ValidHexInCombat == false || cell.ForceUntargettable)
			return;

		if (cell.OccupyingObject as CombatGridObstacle != null && (cell.OccupyingObject as CombatGridObstacle).IsHole)
			return;

		// Keeps one tile per cell: any existing deadzone on this cell is shut down and removed
		// before a new one is placed, and null entries are pruned along the way.
		for(int i = 0; i < DeadzoneEffects.Count; i++)
		{
			if(DeadzoneEffects[i] == null)
			{
				DeadzoneEffects.RemoveAt (i--);
				continue;
			}

			if (DeadzoneEffects [i].OurCell == cell) {
				DeadzoneEffects [i].Shutdown ();
				DeadzoneEffects.RemoveAt (i--);
			}
		}

		// DiseasedNullbeast places a MiasmaTile instead and never registers it, though any old
		// deadzone on the cell was still removed above.
		if (VariantOfSameTypeName == "DiseasedNullbeast") {
			GameObject o = GameObject.Instantiate (StageObject.EffectPrefabs [3], cell.transform.position, Quaternion.identity, cell.transform) as GameObject;
			o.GetComponent<MiasmaTile> ().OurCell = cell;
			return;
		}

		GameObject go = GameObject.Instantiate(StageObject.EffectPrefabs[1], cell.transform.position, Quaternion.identity) as GameObject;
		go.transform.SetParent (cell.transform);
		// TestIfCanAmplify depends on this parenting to find the tile.
		go.name = "deadzone";
		DeadzoneTile dtile = go.GetComponent<DeadzoneTile> ();
		dtile.OurCell = cell;
		DeadzoneEffects.Add (dtile);
	}

	//Nullbeasts prefer to stay on top of players
	public override int GetPreferredDistance(BaseSkill skill)
	{
		return 1;
	}

	class MyTestedCell
	{
		/// <summary>
		/// Scoring record for one cell on the surge path; favorability starts at 0.
		/// </summary>
		public MyHexagon cell;
		public Unit character;
		public float favorability;
	}

	public static bool AnyPlayersInDeadzones()
	{
		// Returns true when any living party member stands on a deadzone tile's cell; DoCombatAi
		// uses it to decide whether to offer Roar.
		IList<BaseClass> mostHated = PartyManager.Instance.GetCurrentAliveParty (false, true);
		foreach(DeadzoneTile zone in DeadzoneEffects)
		{
			if (zone == null)
				continue;

			foreach (BaseClass player in mostHated)
			{
				if( zone.OurCell == player.StageObject.Cell)
				{
					return true;
				}
			}
		}

		return false;
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		// Ambush is worth using only from a deadzone cell: it scores 1 there and 0 elsewhere.
		if (skill.IdName == "Ambush") {
			foreach (DeadzoneTile tile in DeadzoneEffects) {
				if (tile != null && tile.OurCell == cell)
					return 1;
			}

			return 0;
		} else if (skill.IdName == "Surge")
		{
			// Surge is scored only when the target lies straight left or right of the cell. The
			// two cells ahead may hold party members but no other unit, and the third cell must be
			// standable as the landing spot. Two party members ahead score 2. One scores 1 only if
			// the target isn't adjacent, e.g. an empty cell, then the target, then a standable
			// cell.
			HexDirection hexG = Hexagon.GetHexDirection (cell, target.StageObject.Cell);
			float goodies = 0;
			if (hexG == HexDirection.LEFT || hexG == HexDirection.RIGHT) {
				Cell nextCell = cell.GetCelInDirection (hexG);
				for (int i = 0; i < 2; i++) {
					if (nextCell == null)
						return 0;

					if(nextCell.Unit != null)
					{
						if (nextCell.Unit.CharacterClass.IsGoodGuy == false)
							return 0;

						goodies++;
					}
					nextCell = nextCell.GetCelInDirection (hexG);
				}

				//Yeah buddy, don't let him take you nowhere!
				if (nextCell == null || nextCell.CanWeStandHere == false)
					return 0;

				if (goodies == 1 && target.StageObject.Cell.GetDistance (cell) > 1)
					return 1;

				if (goodies == 2)
					return 2;

				return 0;
			}
			else
				return 0;
		}

		// Any other skill is equally viable from any cell.
		return 1;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> ReturnList = new List<AiCombatDesire> ();

		// Desires are only gathered here: Ambush for Prime and Stalker, then Roar, Amplify, Surge
		// and Claw under the conditions below.
		if (VariantOfSameTypeName == "NullbeastPrime" || VariantOfSameTypeName == "NullbeastStalker") {
			ReturnList.Add (new AiCombatDesire (AiCombatDesireType.MeleeAttack, GetSkillById ("Ambush"), 1));
		}

		// Range(0,100) yields 0 to 99, so < 70 passes on 70 of 100 values.
		if (UnityEngine.Random.Range (0, 100) < 70 && AnyPlayersInDeadzones ()) {
			AiCombatDesire calledshot = new AiCombatDesire (AiCombatDesireType.BuffUnit, GetSkillById ("Roar"), 1);
			ReturnList.Add (calledshot);
		}
		
		// Count can include destroyed tiles that have not been pruned yet.
		if (UnityEngine.Random.Range (0, 100) < 50 && DeadzoneEffects.Count > 0) {
			AiCombatDesire calledshot = new AiCombatDesire (AiCombatDesireType.BuffSelf, GetSkillById ("Amplify"), 1);
			ReturnList.Add (calledshot);
		}

		// Surge is offered unless the unit is restrained; Claw is always offered.
		if (HasDebuff (ResistType.RESTRAIN) == false) {
			AiCombatDesire calledshot = new AiCombatDesire (AiCombatDesireType.RangeAttack, GetSkillById ("Surge"), 1);
			ReturnList.Add (calledshot);
		}

		AiCombatDesire standard = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Claw"), 1);
		ReturnList.Add (standard);

		return ReturnList;
	}
}
