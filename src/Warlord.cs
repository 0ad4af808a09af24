/*
 * Ranged boss enemy whose AI alternates between arrow fire and melee skills. It has two channelled
 * abilities, Viper's Strike and Death From Above, each finished by a separate follow-up skill. A
 * shooting-star volley marks hexes on one turn and fires at them at the start of a later turn.
 * ForceShoot toggles every turn, and EndOfTurn reads it to decide whether to remove the unit from
 * ActedThisRound. With HasPassive set, the first kill each turn heals the Warlord for 200.
 */
using System.Collections.Generic;
using UnityEngine;

public class Warlord : BaseEnemy
{
	private SimpleSkillWithCallback viperSkill;

	private SimpleSkillWithCallback viperAttack;

	private SimpleSkillWithCallback deathFromAboveSkill;

	private SimpleSkillWithCallback deathFromAboveAttack;

	/// <summary>
	/// Also referenced when arrows land, so damage is dealt with this skill's settings.
	/// </summary>
	private SimpleSkillWithCallback Star;

	protected bool HasPassive;

	/// <summary>
	/// Flipped at each turn start. While it is true and this is not the first action, DoCombatAi
	/// offers only Guillotine and Quickdraw.
	/// </summary>
	private bool ForceShoot;

	/// <summary>
	/// Destination picked when Viper's Strike begins channelling; both the warning path and the
	/// later charge are computed toward it.
	/// </summary>
	private Cell chargeToCell;

	public override string VariantOfSameTypeName => "Warlord";

	protected override void _OnDeath()
	{
		base._OnDeath();
	}

	/// <summary>
	/// When the name is exactly "Warlord", only the death sound plays and the base
	/// animation-and-sound routine is skipped.
	/// </summary>
	protected override void DoFinalDeathAnimAndSounds()
	{
		if (VariantOfSameTypeName == "Warlord")
		{
			PlayDeathSound();
		}
		else
		{
			base.DoFinalDeathAnimAndSounds();
		}
	}

	protected override bool CanShowViolentDeath => false;

	public override FModEvents BasicWeaponSfx => FModEvents.ArrowReleased;

	/// <summary>
	/// True only until the first DoCombatAi call, which gives that call its opening priorities.
	/// </summary>
	private bool FirstAction = true;

	/// <summary>
	/// Warnings placed by Shooting Star that are still waiting for an arrow, oldest first; they
	/// outlive RemoveAllHexAttackWarnings while the Warlord is alive.
	/// </summary>
	private List<HexTileAttackWarning> targetsOfShootingStar = new List<HexTileAttackWarning>();

	/// <summary>
	/// Limits the killing-blow heal to once per turn; reset in StartCombatTurn().
	/// </summary>
	private bool canDoPassiveHeal = true;

	public Warlord()
	{
		mIsGoodGuy = false;
		Type = EnemyType.RANGED;
		MainDamageType = ResistType.PIERCING;
		AbilityArrowShot arrowShot = new AbilityArrowShot("Piercing Shot", 1f, this, 8);
		// The constructor calls the overridable name property, so these branches follow the most
		// derived override; in this class it returns "Warlord".
		if (VariantOfSameTypeName == "WarlordPoweredUp")
		{
			arrowShot.Sound = FModEvents.PoweredUpTorinArrow;
		}
		mSkills.Add(arrowShot);
		// Channel opener: 4 turns of channelling, then a 6-round cooldown. Its callback records
		// the target cell and draws the charge path.
		viperSkill = new SimpleSkillWithCallback("ViperChannel", this);
		viperSkill.InitWeaponAttack(ResistType.NONE, "Viper's Strike", "", 0f, FModEvents.PoweredUpTorinViperStart, "", 8, "Channel0", ViperChargeCallback, SkillTypeClassification.SPELL_DMG);
		viperSkill.AnimationIsBool = true;
		viperSkill.CooldownRounds = 6;
		viperSkill.ChannelTurnLength = 4;
		viperSkill.IsMovementTypeAbility = true;
		viperSkill.CanWeCrit = false;
		mSkills.Add(viperSkill);
		// Follow-up chosen by DoCombatAi while channel 0 is active; its callback starts the charge
		// coroutine.
		viperAttack = new SimpleSkillWithCallback("ViperAttack", this);
		viperAttack.InitWeaponAttack(ResistType.NONE, "Viper's Strike", "", 0f, FModEvents.PoweredUpTorinViperCharging, "", 99, "Attack3", ViperHitCallback, SkillTypeClassification.MELEE_DMG);
		viperAttack.CanWeCrit = false;
		viperAttack.PreventMovement = true;
		viperAttack.IsMovementTypeAbility = true;
		mSkills.Add(viperAttack);
		// Second channel: 6 turns, with a 5-round cooldown. On cast, it grants the shroud buff
		// that the landing hit later removes.
		deathFromAboveSkill = new SimpleSkillWithCallback("DeathFromAboveChannel", this);
		deathFromAboveSkill.InitWeaponAttack(ResistType.NONE, "Death From Above", "", 0f, FModEvents.PoweredUpTorinDeathFromAboveJump, "", 1, "Channel1", DeathFromAboveCallback, SkillTypeClassification.MELEE_DMG);
		deathFromAboveSkill.AnimationIsBool = true;
		deathFromAboveSkill.CooldownRounds = 5;
		deathFromAboveSkill.ShowTargettingOnCell = false;
		deathFromAboveSkill.ChannelTurnLength = 6;
		deathFromAboveSkill.CanWeCrit = false;
		deathFromAboveSkill.IsMovementTypeAbility = true;
		mSkills.Add(deathFromAboveSkill);
		deathFromAboveAttack = new SimpleSkillWithCallback("DeathFromAbove", this);
		deathFromAboveAttack.InitWeaponAttack(ResistType.NONE, "Death From Above", "", 0f, FModEvents.PoweredUpTorinDeathFromAboveLandingHitVer2, "", 99, "Attack5", DeathFromAboveHit, SkillTypeClassification.MELEE_DMG);
		deathFromAboveAttack.CanWeCrit = false;
		deathFromAboveAttack.PreventMovement = true;
		deathFromAboveAttack.ShowTargettingOnCell = false;
		mSkills.Add(deathFromAboveAttack);
		SimpleSkillWithCallback guillotine = new SimpleSkillWithCallback("Guillotine", this);
		guillotine.InitWeaponAttack(ResistType.PIERCING, "Guillotine", "", 0f, FModEvents.PoweredUpTorinGuillotine, "", 1, "Attack1", OnGuillotine, SkillTypeClassification.MELEE_DMG);
		guillotine.ShowTargettingOnCell = false;
		mSkills.Add(guillotine);
		SimpleSkillWithCallback swing = new SimpleSkillWithCallback("Swing", this);
		swing.InitWeaponAttack(ResistType.PIERCING, "Onslaught", "", 0f, FModEvents.HitByAxe, "", 1, "Attack6", OnSwipe, SkillTypeClassification.MELEE_DMG);
		swing.ShowTargettingOnCell = false;
		mSkills.Add(swing);
		// The Onslaught swing doubles as the attack of opportunity.
		AttackOfOpportunitySkill = swing;
		Star = new SimpleSkillWithCallback("ShootingStar", this);
		Star.InitWeaponAttack(ResistType.PIERCING, "Shooting Star", "", 0f, (VariantOfSameTypeName == "WarlordPoweredUp") ? FModEvents.PoweredUpTorinArrow : FModEvents.OutlawBow, "", 1, "Attack2", OnShootingStar, SkillTypeClassification.MELEE_DMG);
		Star.ShowTargettingOnCell = false;
		Star.CanWeCrit = false;
		Star.CooldownRounds = 4;
		mSkills.Add(Star);
		ClassName = VariantOfSameTypeName;
		PreferredCol = CombatPositionCol.BACK;
		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		if (VariantOfSameTypeName == "WarlordPoweredUp")
		{
			DeathCry = FModEvents.TorinDeathShort;
		}
		else
		{
			DeathCry = FModEvents.OutlawDeath;
		}
	}

	/// <summary>
	/// Suppresses the block animation during the second channel.
	/// </summary>
	public override void DoBlockAnimation()
	{
		if (!IsChanneling1())
		{
			base.DoBlockAnimation();
		}
	}

	public override bool StartCombatTurn()
	{
		canDoPassiveHeal = true;
		// Example: if no opponent is adjacent, ForceShoot goes false to true this turn and back to
		// false on the next, so shooting turns alternate with free turns.
		if (ForceShoot)
		{
			ForceShoot = false;
		}
		else if (VariantOfSameTypeName == "WarlordPoweredUp" || StageObject.Cell.GetNeighbourOpponents().Count == 0)
		{
			ForceShoot = true;
		}
		return base.StartCombatTurn();
	}

	public override void EndOfTurn()
	{
		// While channelling, the removal is skipped, so ActedThisRound keeps the unit.
		if (!IsChanneling() && ForceShoot)
		{
			CombatEngineTIO.Instance.ActedThisRound.Remove(this);
		}
		base.EndOfTurn();
	}

	public void DeathFromAboveCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		caster.AddBuff(new BuffVoidOfTheShroud(caster, 999));
	}

	public override float GetBlockOrDodgeValue()
	{
		return base.GetBlockOrDodgeValue();
	}

	/// <summary>
	/// Landing hit: removes the shroud, clears the channel animation and applies death to every
	/// neighbouring cell. Units already restrained, for example by Guillotine, are also disabled.
	/// </summary>
	public void DeathFromAboveHit(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		caster.RemoveBuff("VoidShroud");
		SetAnimBool("Channel1", val: false);
		foreach (Cell neighbour in caster.StageObject.Cell.GetValidCellNeighbours())
		{
			neighbour.ApplyDeathToCell(999, this);
			if (neighbour.Unit != null)
			{
				if (neighbour.Unit.CharacterClass.HasDebuff(ResistType.RESTRAIN))
				{
					neighbour.Unit.CharacterClass.AddDebuff(new DebuffDisabled(neighbour.Unit.CharacterClass));
				}
				CheckForKillingBlowPassive(neighbour.Unit.CharacterClass);
			}
		}
	}

	/// <summary>
	/// Heals 200 when the hit unit is dead, HasPassive is set and no heal has happened yet this
	/// turn.
	/// </summary>
	private void CheckForKillingBlowPassive(BaseClass bc)
	{
		if (HasPassive && !bc.IsAlive && canDoPassiveHeal)
		{
			canDoPassiveHeal = false;
			HealSelf(200);
		}
	}

	public override void RemoveAllHexAttackWarnings()
	{
		// i-- after RemoveAt keeps the index on the element that shifted into the freed slot.
		for (int i = 0; i < base.HexTileAttackWarnings.Count; i++)
		{
			if (base.HexTileAttackWarnings[i].Animation != null)
			{
				// Shooting-star warnings are kept while the Warlord lives, so the volley still has
				// targets next turn; on death every warning is destroyed.
				if (!targetsOfShootingStar.Contains(base.HexTileAttackWarnings[i]) || !IsAlive)
				{
					Object.Destroy(base.HexTileAttackWarnings[i].Animation);
					base.HexTileAttackWarnings.RemoveAt(i--);
				}
			}
		}
	}

	/// <summary>
	/// Runs when the channel starts; chargeToCell must be set before SetChanneledTargets, which
	/// paths to it.
	/// </summary>
	public void ViperChargeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		chargeToCell = target.StageObject.Cell;
		SetChanneledTargets();
	}

	public override void SetChanneledTargets()
	{
		base.SetChanneledTargets();
		// The path ignores other units, because units in the way are knocked aside during the
		// charge instead of blocking it.
		List<Cell> path = StageObject.FindPathIgnoreOtherUnits(CombatEngineTIO.Instance.CellGrid.Cells, chargeToCell);
		for (int i = 0; i < path.Count; i++)
		{
			AddHexAttackWarning(path[i] as MyHexagon);
		}
	}

	public void ViperHitCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		SetAnimBool("Channel0", val: false);
		caster.StageObject.Cell.ApplyDeathToCell(999, this);
		SystemsManager.Instance.StartCoroutine(_charge(s));
	}

	/// <summary>
	/// Charge coroutine. A restrained Warlord only waits 1.25 s. Otherwise it walks the path,
	/// knocking aside and damaging each occupant, then hits the unit on chargeToCell and applies
	/// death to cells around its final position.
	/// </summary>
	private System.Collections.IEnumerator _charge(SimpleSkillWithCallback skill)
	{
		if (!HasDebuff(ResistType.RESTRAIN))
		{
			FModSounds.Instance.PlayOneShot(FModEvents.BlightedStampedeAttack);
			List<Cell> cells = StageObject.FindPathIgnoreOtherUnits(CombatEngineTIO.Instance.CellGrid.Cells, chargeToCell);
			cells.Reverse();
			// The last entry is not stepped onto; after the loop, the unit standing on
			// chargeToCell is handled on its own.
			for (int i = 0; i < cells.Count - 1; i++)
			{
				Cell cell = cells[i];
				if (cell.Unit != null)
				{
					BaseClass victim = cell.Unit.CharacterClass;
					cell.Unit.KnockbackCharacterToTheSide(StageObject.Cell, false, false, true);
					BaseSkill viperAttackSkill = GetSkillById("ViperAttack");
					victim.TakeDamage(viperAttackSkill, null, ResistType.CRUSHING, viperAttackSkill.GetDamageAmount(victim), this);
					FModSounds.Instance.PlayOneShot(FModEvents.BluntedHit);
				}
				StageObject.ForceMoveToNewLocationGradually(cell);
				// Waits frame by frame until the gradual move reaches the cell, and bails out if
				// the turn is being ended early.
				while (StageObject.Cell != cell)
				{
					if (EndCurrentTurnAsap)
					{
						break;
					}
					yield return null;
				}
				if (EndCurrentTurnAsap)
				{
					break;
				}
				cell.ApplyDeathToCell(999, this);
				if (cell.Unit != null)
				{
					CheckForKillingBlowPassive(cell.Unit.CharacterClass);
				}
			}
			if (chargeToCell.Unit != null)
			{
				BaseClass chargeTarget = chargeToCell.Unit.CharacterClass;
				chargeToCell.Unit.KnockbackCharacterToTheSide(StageObject.Cell, false, true, false);
				BaseSkill viperAttackSkill = GetSkillById("ViperAttack");
				chargeTarget.TakeDamage(viperAttackSkill, null, ResistType.CRUSHING, viperAttackSkill.GetDamageAmount(chargeTarget), this);
				FModSounds.Instance.PlayOneShot(FModEvents.BluntedHit);
			}
			if (!EndCurrentTurnAsap)
			{
				FModSounds.Instance.PlayOneShot(FModEvents.PoweredUpTorinViperAttackHit);
				SetTriggerAnim("Attack4");
			}
			foreach (Cell neighbour in StageObject.Cell.GetValidCellNeighbours())
			{
				neighbour.ApplyDeathToCell(999, this);
			}
			// Holds for 2 s so the hit animation can finish before the ability completes.
			yield return new WaitForSeconds(2f);
		}
		else
		{
			yield return new WaitForSeconds(1.25f);
		}
		// AbilityFinished is called only if it is still this unit's turn, because an early end may
		// already have moved the turn on.
		if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this)
		{
			CombatEngineTIO.Instance.IsForcingAbility = false;
			AbilityFinished(skill);
		}
	}

	/// <summary>
	/// Damages all neighbouring cells at full multiplier and restrains every occupant, which sets
	/// up the Disabled debuff from Death From Above. Only the first occupied neighbour is checked
	/// for the killing-blow heal.
	/// </summary>
	public void OnGuillotine(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		List<Cell> validCellNeighbours = caster.StageObject.Cell.GetValidCellNeighbours();
		bool firstOccupied = true;
		foreach (Cell neighbour in validCellNeighbours)
		{
			s.ApplyDmgToTarget(1f, neighbour);
			if (neighbour.Unit != null)
			{
				neighbour.Unit.CharacterClass.AddDebuff(new DebuffRestrain(neighbour.Unit.CharacterClass));
			}
			if (neighbour.Unit != null && firstOccupied)
			{
				firstOccupied = false;
				CheckForKillingBlowPassive(neighbour.Unit.CharacterClass);
			}
		}
	}

	public void OnSwipe(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		caster.StageObject.Cell.GetValidCellNeighbours();
		s.ApplyDmgToTarget(1f, target.StageObject.Cell);
		if (target != null && target.StageObject != null)
		{
			CheckForKillingBlowPassive(target);
		}
	}

	/// <summary>
	/// Marks up to 16 hexes within 5 cells of the Warlord for the next turn's volley. The candidate
	/// order is shuffled, and each living party member's cell has a 50 in 100 chance of being moved
	/// to the front.
	/// </summary>
	public void OnShootingStar(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		List<Cell> cellsInRange = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(caster.StageObject.Cell, 5);
		Utility.Shuffle(cellsInRange);
		foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty())
		{
			if (Random.Range(0, 100) >= 50)
			{
				cellsInRange.Remove(member.StageObject.Cell);
				cellsInRange.Insert(0, member.StageObject.Cell);
			}
		}
		int warningsPlaced = 0;
		for (int i = 0; i < cellsInRange.Count; i++)
		{
			// Skips occupied cells unless a good guy stands there, so free cells and hero cells
			// remain candidates.
			if (cellsInRange[i].IsTaken && (!(cellsInRange[i].Unit != null) || !cellsInRange[i].Unit.CharacterClass.IsGoodGuy))
			{
				continue;
			}
			bool nearParty = false;
			// Only cells within distance 3 of some living party member are marked.
			foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (member.StageObject.Cell.GetDistance(cellsInRange[i]) <= 3)
				{
					nearParty = true;
					break;
				}
			}
			if (nearParty)
			{
				targetsOfShootingStar.Add(AddHexAttackWarning(cellsInRange[i] as MyHexagon));
				// The pre-increment makes the limit 16: placing the 16th warning gives 16 > 15 and
				// stops.
				if (++warningsPlaced > 15)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// At turn start, warnings from the previous Shooting Star are resolved by launching the arrow
	/// volley.
	/// </summary>
	public override bool StartCombatTurn(bool endTurn)
	{
		if (targetsOfShootingStar.Count > 0)
		{
			SystemsManager.Instance.StartChildCoroutine(_doShootingStar());
		}
		return base.StartCombatTurn(endTurn);
	}

	private System.Collections.IEnumerator _doShootingStar()
	{
		float scaleX = (!StageObject.IsFacingRight) ? (-1) : 1;
		// Iterates over a copy because DoArrowAnim removes entries from targetsOfShootingStar as
		// the arrows land.
		List<HexTileAttackWarning> volley = new List<HexTileAttackWarning>(targetsOfShootingStar);
		for (int i = 0; i < volley.Count; i++)
		{
			// Arrows start 700 units above the hex and 200 units back from the facing side, so
			// each volley falls diagonally.
			Vector3 startPosition = volley[i].Hex.transform.position + new Vector3(-200f * scaleX, 700f, 0f);
			Unit unit = volley[i].Hex.Unit;
			Vector3 position = (unit == null) ? volley[i].Hex.transform.position : unit.CharacterClass.StageObject.GetCenterOfCharacterWorldPos();
			FModSounds.Instance.PlayOneShot(FModEvents.ArrowReleased);
			TriggerShootArrowAtTargetAnim(startPosition, position);
			yield return new WaitForSeconds(0.025f);
		}
	}

	/// <summary>
	/// In combat, spawns an arrow prefab aimed at the position and animates it; outside combat, the
	/// quest and dialogue loader handles the shot instead.
	/// </summary>
	private void TriggerShootArrowAtTargetAnim(Vector3 startPosition, Vector3 position, float speed = 1f)
	{
		if (CombatEngineTIO.Instance.IsCombatActive)
		{
			GameObject arrow = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
			arrow.transform.position = startPosition;
			arrow.transform.localScale = new Vector3(-1f, 1f, 1f);
			Vector3 direction = position - arrow.transform.position;
			// 57.29578 converts radians to degrees. The extra 180 degrees and the mirrored x scale
			// point the arrow sprite along its direction of flight.
			float angle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
			Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
			rotation *= Quaternion.Euler(0f, 0f, angle + 180f);
			arrow.transform.localRotation = rotation;
			SystemsManager.Instance.StartChildCoroutine(DoArrowAnim(position, arrow, speed));
		}
		else
		{
			TIO.Quests.QuestAndDialogueLoader.Instance.ShootTarget();
		}
	}

	private System.Collections.IEnumerator DoArrowAnim(Vector3 fireAtPosition, GameObject arrow, float speed)
	{
		TinyTween.Vector3Tween vectorTween = new TinyTween.Vector3Tween();
		float distance = Vector3.Distance(fireAtPosition, arrow.transform.position);
		// Flight time is the distance divided by 1500, times speed: 750 units at speed 1 takes 0.5
		// s, and speed 2 doubles it.
		vectorTween.Start(arrow.transform.position, fireAtPosition, distance / 1500f * speed, TinyTween.ScaleFuncs.Linear);
		while (vectorTween.State == TinyTween.TweenState.Running)
		{
			vectorTween.Update(Time.deltaTime);
			arrow.transform.position = vectorTween.CurrentValue;
			yield return null;
		}
		// Each arrow that lands resolves the oldest pending warning, not necessarily the hex it
		// flew at; arrows launch in list order, 0.025 s apart.
		if (targetsOfShootingStar[0].Hex.Unit != null)
		{
			BaseClass victim = targetsOfShootingStar[0].Hex.Unit.CharacterClass;
			Star.ApplyDmgToTarget(1f, targetsOfShootingStar[0].Hex);
			CheckForKillingBlowPassive(victim);
		}
		Object.Destroy(targetsOfShootingStar[0].Animation);
		targetsOfShootingStar.RemoveAt(0);
		Object.Destroy(arrow);
	}

	/// <summary>
	/// AI scoring per skill and cell. Viper favours long charges with free cells on both sides,
	/// Death From Above scores 1 per adjacent hero and Guillotine 0.75 per adjacent hero. Other
	/// skills use the base scoring.
	/// </summary>
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "ViperChannel")
		{
			try
			{
				// Both cells behind, one on each side, must be standable; if either lookup throws,
				// the cell scores 0.
				if (cell.GetCellBehind(target.StageObject.Cell).CanWeStandHere && target.StageObject.Cell.GetCellBehind(cell).CanWeStandHere)
				{
					float distance = Vector3.Distance(target.StageObject.Cell.transform.position, cell.transform.position);
					// Charges shorter than 300 units score 0. At 500 units the score is the
					// knockback value plus 4.
					if (distance < 300f)
					{
						return 0f;
					}
					return TioAiFlow.CellValueForKnockback(skill, cell, target) + distance / 125f;
				}
				return 0f;
			}
			catch (System.Exception)
			{
				return 0f;
			}
		}
		// Example: three adjacent heroes score 3 here, but 2.25 for Guillotine.
		if (skill.IdName == "DeathFromAboveChannel")
		{
			float score = 0f;
			foreach (Cell neighbour in cell.GetValidCellNeighbours())
			{
				if (neighbour.Unit != null && neighbour.Unit.CharacterClass.IsGoodGuy)
				{
					score += 1f;
				}
			}
			return score;
		}
		if (skill.IdName == "Guillotine")
		{
			float score = 0f;
			foreach (Cell neighbour in cell.GetValidCellNeighbours())
			{
				if (neighbour.Unit != null && neighbour.Unit.CharacterClass.IsGoodGuy)
				{
					score += 0.75f;
				}
			}
			return score;
		}
		return base.ConsiderTargetViabilityFromCell(skill, cell, target);
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> desires = new List<AiCombatDesire>();
		if (IsChanneling())
		{
			// While channelling, the only option is the matching follow-up: the Viper attack for
			// channel 0, otherwise the Death From Above landing.
			if (IsChanneling0())
			{
				desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, viperAttack));
			}
			else
			{
				desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, deathFromAboveAttack));
			}
		}
		else
		{
			if (!ForceShoot || FirstAction)
			{
				if (VariantOfSameTypeName == "WarlordPoweredUp")
				{
					// Weight 9999 on the first action makes the opening move Death From Above in
					// the powered-up variant.
					desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("DeathFromAboveChannel"), FirstAction ? 9999 : 1));
					desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("ViperChannel")));
				}
				desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("ShootingStar")));
			}
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Guillotine")));
			desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Quickdraw")));
		}
		// Cleared after every call, whichever branch ran.
		FirstAction = false;
		return desires;
	}
}
