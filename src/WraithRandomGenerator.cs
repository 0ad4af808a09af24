/*
 * Defines wraith enemies that cannot be hit by attacks of opportunity. SpectralReaper marks
 * adjacent heroes, spawns up to three CullingBlades near the party, and channels a Culling that
 * ends with CullAttack sending the surviving blades at the stored target. It also subscribes to
 * end-of-turn events on each of its turns, so the blades strike their neighbours once the round's
 * last unit finishes. SpectralSoulpiercer and its SpectralPhalanx variant share one constructor
 * and branch on VariantOfSameTypeName for the thrust name, the thrust effect, and whether the AI
 * may pick Impaling Rush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WraithEnemyType : BaseEnemy
{
	public WraithEnemyType()
	{
		mCanBeHitWithAttackOfOpportunity = false;
	}
}

public class SpectralReaper : WraithEnemyType
{
	public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }
	protected override bool CanShowViolentDeath { get { return false; } }
	public override bool CanDoAttackOfOpportunity
	{
		// Returns false while a buff with id VoidShroud is present, so this unit makes no attacks
		// of opportunity during that time.
		get { return !HasBuff("VoidShroud"); }
	}

	private SimpleSkillWithCallback channel;
	/// <summary>
	/// Written by CullingStart and read again by _bladeAttack when the channel ends.
	/// </summary>
	private BaseClass cullingTarget;

	/// <summary>
	/// Blade objects spawned by OnBlades. Entries whose objects were destroyed are pruned at turn
	/// start, turn end, AI evaluation and channel end. RemoveAt(i--) steps the index back so the
	/// element that shifts into slot i is not skipped.
	/// </summary>
	private List<CullingBlades> Blades = new List<CullingBlades>();
	/// <summary>
	/// Empty means no end-of-round block from the blade attack is pending, and _endOfTurn checks
	/// this to avoid adding a second block.
	/// </summary>
	private ShortGuid bladesEndOfRoundBlock = ShortGuid.Empty;

	public SpectralReaper()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.DARK;
		mCanBeHitWithAttackOfOpportunity = false;
		TeleportOnMove = true;

		var attack1 = new WeaponAttack("attack", this);
		attack1.InitWeaponAttack(ResistType.DARK, "Slice", "", 1f, 1f, FModEvents.BladeDancerSlice, "", 1, "Attack1", null, null);
		AttackOfOpportunitySkill = attack1;
		mSkills.Add(attack1);

		var attack2 = new SimpleSkillWithCallback("MarkedForDeath", this);
		attack2.InitWeaponAttack(ResistType.DARK, "Marked For Death", "", 0f, FModEvents.MarkedForDeath, "", 1, "Attack0", OnMarkedForDeath, SkillTypeClassification.SPELL_DEBUFF, null, 0f);
		mSkills.Add(attack2);
		attack2.ShowTargettingOnCell = false;

		var attack3 = new SimpleSkillWithCallback("CullingBlades", this);
		attack3.InitWeaponAttack(ResistType.DARK, "Culling Blades", "", 0f, FModEvents.SpectralCulling, "", 3, "Attack1", OnBlades, SkillTypeClassification.MELEE_DMG, null, 0f);
		attack3.CooldownRounds = 3;
		attack3.ShowTargettingOnCell = false;
		attack3.PanToTargetOnUse = false;
		attack3.CanWeCrit = false;
		mSkills.Add(attack3);
		
		var attack4 = new SimpleSkillWithCallback("VoidShroud", this);
		attack4.InitWeaponAttack(ResistType.DARK, "Void Shroud", "", 0f, FModEvents.SpectralVoidShroud, "", 1, "Attack2", OnShroud, SkillTypeClassification.SPELL_BUFF, null, 0f);
		attack4.CooldownRounds = 5;
		attack4.ShowTargettingOnCell = false;
		attack4.PanToTargetOnUse = false;
		attack4.CanWeCrit = false;
		attack4.CanTargetSelf = true;
		mSkills.Add(attack4);

		// Culling channels for three turns. While IsChanneling is true, DoCombatAi offers only
		// CullAttack, whose callback releases the blades.
		channel = new SimpleSkillWithCallback("Channel", this);
		channel.InitWeaponAttack(ResistType.NONE, "Culling", "", 0f, FModEvents.SpectralCullingIntro, "", 5, "Channel0", CullingStart, SkillTypeClassification.SPELL_MELEE_DMG, null, 0f);
		channel.AnimationIsBool = true;
		channel.CanWeCrit = false;
		channel.ChannelTurnLength = 3;
		mSkills.Add(channel);
		var culling1 = new SimpleSkillWithCallback("CullAttack", this);
		culling1.InitWeaponAttack(ResistType.NONE, "Culling", "", 0f, FModEvents.SpectralCullAttack, "", 99, "Attack3", CullingEndChannel, SkillTypeClassification.SPELL_MELEE_DMG, null, 0f);
		culling1.PreventMovement = true;
		culling1.CanTargetEmptyCell = true;
		culling1.ShowTargettingOnCell = false;
		mSkills.Add(culling1);

		ClassName = "SpectralReaper";
		ClassDescription = "<elementdark></elementdark>Wraith";
		PreferredCol = CombatPositionCol.FRONT;
		CanBleed = false;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.SpectralReaperDeath;
	}

	/// <summary>
	/// Deals full damage to every adjacent hero. Only hits that return a non-null result spawn
	/// effect prefab 0 on the target and add a DebuffMarked created with 3, which AI scoring and
	/// _bladeAttack later depend on.
	/// </summary>
	public void OnMarkedForDeath(SimpleSkillWithCallback s, BaseClass caster, BaseClass t)
	{
		var neighbours = caster.StageObject.Cell.GetValidCellNeighboursWithUnits();
		foreach (var cell in neighbours)
		{
			var target = cell.Unit.CharacterClass;
			if (target.IsGoodGuy)
			{
				var success = s.ApplyDmgToTarget(1f, target.StageObject, false);
				if (success != null)
				{
					BaseUnit.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.transform.position, Quaternion.identity, target.StageObject.transform);
					target.AddDebuff(new DebuffMarked(target, null, 3));
				}
			}
		}
	}
	/// <summary>
	/// Damages the channel target and stores it so the later CullAttack can send the blades at it.
	/// </summary>
	public void CullingStart(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		s.ApplyDmgToTarget(1f, target.StageObject, false);
		cullingTarget = target;
	}
	/// <summary>
	/// Turns off the channel animation bool, switches each surviving blade to its AltLoop animation
	/// while dropping destroyed ones, then runs _bladeAttack on the SystemsManager coroutine host.
	/// </summary>
	public void CullingEndChannel(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		SetAnimBool("Channel0", false, true);
		for (int i = 0; i < Blades.Count; i++)
		{
			if (Blades[i] != null && Blades[i].gameObject != null)
				Blades[i].Anim.SetTrigger("AltLoop");
			else
				Blades.RemoveAt(i--);
		}

		SystemsManager.Instance.StartCoroutine(_bladeAttack(target));
	}

	// Called at the end of every turn
	private void _endOfTurn(BaseClass characterEndingTurn)
	{
		// Remove any destroyed objects
		for (int i = 0; i < Blades.Count; i++)
		{
			if (Blades[i] == null || Blades[i].gameObject == null)
					Blades.RemoveAt(i--);
		}
		
		// The TurnOrder UI reports whether the unit ending its turn is the last one this round.
		// Only then do the blades strike, after which the listener unsubscribes itself until
		// StartCombatTurn adds it again.
		var gameObject = GameObject.FindGameObjectWithTag("TurnOrder");
		var ui = gameObject.GetComponent<TurnOrderUI>();
		// When it is the last person, make sure we should attack
		if (Blades.Count > 0 && ui.AreWeOnTheLastPersonForThisRound())
		{
			// Let every blade attack its neighbours
			foreach (var i in Blades)
			{
				i.AttackNeighbors();
			}

			// Also add a round block
			if (bladesEndOfRoundBlock == ShortGuid.Empty)
			{
				// Released after two seconds by _removeEndOfRoundBlock, which also resets the guid
				// so a later round can add a fresh block.
				bladesEndOfRoundBlock = CombatEngineTIO.Instance.AddEndOfRoundBlock("SpectralBladeAttacking", -1f);
				SystemsManager.Instance.StartChildCoroutine(_removeEndOfRoundBlock());
			}

			EventManager.Instance.RemoveEndOfTurnCombatListener(_endOfTurn);
		}
	}

	IEnumerator _removeEndOfRoundBlock()
	{
		yield return new WaitForSeconds(2f);
		CombatEngineTIO.Instance.RemoveEndOfRoundBlock(bladesEndOfRoundBlock);
		bladesEndOfRoundBlock = ShortGuid.Empty;
	}
	/// <summary>
	/// Moves every blade toward the target's cell at 800 units per second, flipping its x scale to
	/// face that cell. A blade strikes once it is within 35 units or after 2.5 seconds, dealing
	/// dark damage equal to a quarter of GetSubStatValBasedOn(ATK, 0) and destroying its obstacle
	/// with 100 damage. If that value is 80, each blade deals 20, or 60 if all three land. The loop
	/// ends after 3 seconds at most; the Marked debuff is then removed and the round block is held
	/// one more second.
	/// </summary>
	IEnumerator _bladeAttack(BaseClass target)
	{
		// Don't end round until blades are done animating
		var block = CombatEngineTIO.Instance.AddEndOfRoundBlock("cullingBlades", -1f);

		FModSounds.Instance.PlayOneShot(FModEvents.SpinningWeapon);
		// Uses the unit stored by CullingStart while it is alive, and otherwise the CullAttack
		// target.
		if (cullingTarget.IsAlive)
			target = cullingTarget;

		var firstTargetPos = target.StageObject.Cell.transform.position;
		var counter = 0f;
		while (Blades.Count > 0)
		{
			counter += Time.deltaTime;
			for (int i = 0; i < Blades.Count; i++)
			{
				Blades[i].transform.localScale = new Vector3(Blades[i].transform.position.x > firstTargetPos.x ? -1 : 1, 1, 1);
				Blades[i].transform.position = Vector3.MoveTowards(Blades[i].transform.position, firstTargetPos, Time.deltaTime * 800);
				var dist = Vector2.Distance(Blades[i].transform.position, firstTargetPos);
				if (dist <= 35 || counter > 2.5f)
				{
					FModSounds.Instance.PlayOneShot(FModEvents.HitByAxe);
					// Errors from the damage or the blade destruction are logged, so the blade is
					// still removed from the list and the round block is still released.
					try
					{
						target.TakeDamage(null, null, ResistType.DARK, GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.ATK, 0) * .25f, null, false, false, true, false, false, true, false);
						Blades[i].Obstacle.TakeDamage(100, null);
					}
					catch (Exception e)
					{
						Debug.LogError(e);
					}
					Blades.RemoveAt(i--);
				}
			}

			if (counter > 3f)
				break;

			yield return null;
		}

		target.RemoveDebuffByType(ResistType.MARKED);

		yield return new WaitForSeconds(1);

		CombatEngineTIO.Instance.RemoveEndOfRoundBlock(block);
	}

	/// <summary>
	/// Picks standable cells within two of the reaper. It first claims free cells next to living
	/// party members, then adds random cells until three are chosen, shuffles the list and spawns a
	/// blade on at most three. Example: if the party's neighbours give one cell in range, two
	/// random cells are added; if they give five, none are added and three of the five survive the
	/// shuffle.
	/// </summary>
	public void OnBlades(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		var allCellsInRange = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(StageObject.Cell, 2);
		allCellsInRange.RemoveAll(c => !c.CanWeStandHere);

		var playerCells = new List<Cell>();
		var party = PartyManager.Instance.GetCurrentAliveParty(false, true);
		foreach (var p in party)
		{
			var cells = p.StageObject.Cell.GetValidCellNeighboursNotOccupied();
			foreach (var c in cells)
			{
				if (allCellsInRange.Contains(c))
				{
					playerCells.Add(c);
					// Removing the cell here stops the same tile from being added twice when two
					// heroes share it, and keeps it out of the random pool.
					allCellsInRange.Remove(c);
				}
			}
		}

		for (var i = 0; i < 3; i++)
		{
			if (playerCells.Count >= 3 || allCellsInRange.Count <= 0)
				break;
			var pick = UnityEngine.Random.Range(0, allCellsInRange.Count);
			playerCells.Add(allCellsInRange[pick]);
			allCellsInRange.RemoveAt(pick);
		}
		
		Utility.Shuffle(playerCells);
		for (var i = 0; i < playerCells.Count; i++)
		{
			if (i >= 3)
				break;

			if (i < playerCells.Count)
			{
				var blades = BaseUnit.Instantiate(StageObject.EffectPrefabs[1], playerCells[i].transform.position, Quaternion.identity, playerCells[i].transform).GetComponent<CullingBlades>();
				blades.OurCell = playerCells[i];
				Blades.Add(blades);
			}
		}
	}

	public override void OnTeleport()
	{
		base.OnTeleport();

		FModSounds.Instance.PlayOneShot(FModEvents.SpectralReaperTeleport);
	}

	/// <summary>
	/// Destroys each remaining blade through its obstacle, empties the list and unsubscribes before
	/// the base death handling runs.
	/// </summary>
	protected override void _OnDeath()
	{
		for (int i = 0; i < Blades.Count; i++)
		{
			if (Blades[i] != null && Blades[i].gameObject != null)
				Blades[i].Obstacle.TakeDamage(100, null);
			Blades.RemoveAt(i--);
		}

		EventManager.Instance.RemoveEndOfTurnCombatListener(_endOfTurn);
		base._OnDeath();
	}

	public override bool StartCombatTurn()
	{
		// Removing before adding keeps a single subscription, even though this runs on every turn.
		EventManager.Instance.RemoveEndOfTurnCombatListener(_endOfTurn);
		EventManager.Instance.AddEndOfTurnCombatListener(_endOfTurn);
		for (int i = 0; i < Blades.Count; i++)
		{
			if (Blades[i] == null || Blades[i].gameObject == null)
				Blades.RemoveAt(i--);
		}
		return base.StartCombatTurn();
	}

	/// <summary>
	/// Clears conditions chosen by the flag arguments, then puts BuffVoidOfTheShroud on the reaper
	/// itself, whatever target was chosen.
	/// </summary>
	public void OnShroud(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		ClearConditions(false, true, false, 0);
		AddBuff(new BuffVoidOfTheShroud(this, 1, true));
	}

	/// <summary>
	/// Channel scores 2 plus the distance to a Marked target, but only while blades exist;
	/// otherwise it scores 0. CullingBlades scores 3.5 plus the distance on a Marked target.
	/// VoidShroud scores 0.75 below half HP plus 0.25 per adjacent opponent, so 40% HP with two
	/// neighbours gives 1.25. Any other skill scores 1.
	/// </summary>
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "Channel")
		{
			if (Blades.Count > 0 && target.HasDebuff(ResistType.MARKED))
				return 2f + target.StageObject.Cell.GetDistance(cell);
			return 0f;
		}
		if (skill.IdName == "CullingBlades")
		{
			var score = 0f;
			if (target.HasDebuff(ResistType.MARKED))
				score += 3.5f + target.StageObject.Cell.GetDistance(cell);
			return score;
		}
		if (skill.IdName == "VoidShroud")
		{
			var score = 0f;
			if (GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < .5f)
				score += .75f;

			score += cell.GetNeighbourOpponents(true, StageObject.Cell).Count * .25f;
			return score;
		}

		return 1f;
	}

	/// <summary>
	/// While channeling, only CullAttack is offered; otherwise the four other skills are offered
	/// with equal weight and the viability scores decide.
	/// </summary>
	public override List<AiCombatDesire> DoCombatAi()
	{
		var desires = new List<AiCombatDesire>();

		for (int i = 0; i < Blades.Count; i++)
		{
			if (Blades[i] == null || Blades[i].gameObject == null)
				Blades.RemoveAt(i--);
		}
		
		if (IsChanneling())
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("CullAttack"), 1f));
		else
		{
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Channel"), 1f));
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("VoidShroud"), 1f));
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("CullingBlades"), 1f));
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("MarkedForDeath"), 1f));
		}

		return desires;
	}
}

/// <summary>
/// Differs from SpectralSoulpiercer only in its variant name, which the base constructor and
/// methods branch on.
/// </summary>
public class SpectralPhalanx : SpectralSoulpiercer
{
	public override string VariantOfSameTypeName { get { return "SpectralPhalanx"; } }
}

public class SpectralSoulpiercer : WraithEnemyType
{
	public override string VariantOfSameTypeName { get { return "SpectralSoulpiercer"; } }
	public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }
	protected override bool CanShowViolentDeath { get { return false; } }

	public SpectralSoulpiercer()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.DARK;
		mCanBeHitWithAttackOfOpportunity = false;
		TeleportOnMove = true;

		var attack = new SimpleSkillWithCallback("Thrust", this);
		// The virtual VariantOfSameTypeName dispatches to the most derived override even inside
		// this constructor, so a SpectralPhalanx gets the name Thrust and a plain
		// SpectralSoulpiercer gets Prod.
		attack.InitWeaponAttack(ResistType.DARK, VariantOfSameTypeName == "SpectralPhalanx" ? "Thrust" : "Prod", "", 0f, FModEvents.SliceBodyImpact, "", 1, "Attack0", OnThrust, SkillTypeClassification.MELEE_DMG, null, 0f);
		mSkills.Add(attack);
		AttackOfOpportunitySkill = attack;

		var attack2 = new SimpleSkillWithCallback("ImpalingRush", this);
		attack2.InitWeaponAttack(ResistType.DARK, "Impaling Rush", "", 0f, FModEvents.SpectralSoulpiercerRush, "", 1, "Attack1", OnRush, SkillTypeClassification.MELEE_DMG, null, 0f);
		attack2.CooldownRounds = 3;
		attack2.CanWeCrit = false;
		mSkills.Add(attack2);

		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Wraith";
		PreferredCol = CombatPositionCol.FRONT;
		CanBleed = false;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.SpectralSoulpiercerDeath;
	}
	/// <summary>
	/// A Soulpiercer deals full damage and, when the hit lands outside an ally's turn, adds a
	/// DebuffTaunt tied to the caster. A Phalanx instead passes true as the third argument when the
	/// target's current DEF is 20 or less.
	/// </summary>
	public void OnThrust(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		if (VariantOfSameTypeName == "SpectralSoulpiercer")
		{
			var success = s.ApplyDmgToTarget(1f, target == null ? null : target.StageObject.Cell, false);
			if (success != null && !CombatEngineTIO.Instance.IsCurrentTurnAlly)
				target.AddDebuff(new DebuffTaunt(target, caster, 1));
		}
		else
		{
			s.ApplyDmgToTarget(1f, target == null ? null : target.StageObject.Cell, target.GetCurrentDef() <= 20);
		}
	}
	public void OnRush(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		SystemsManager.Instance.StartCoroutine(_rush(s, caster, target));
	}

	public override void OnTeleport()
	{
		base.OnTeleport();

		FModSounds.Instance.PlayOneShot(FModEvents.SpectralSoulpiercerTeleport);
	}

	/// <summary>
	/// Spikes the next two cells along the hex direction toward the target, 0.35 seconds apart.
	/// Each spike deals 0.75 damage and adds a DebuffBleed created with 99 to any unit it hits. 0.2
	/// seconds later the attacker moves into the third cell, or deals 9999 damage to itself if that
	/// cell is taken or invalid.
	/// </summary>
	IEnumerator _rush(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		var dir = Hexagon.GetHexDirection(StageObject.Cell, target.StageObject.Cell);
		FModSounds.Instance.PlayOneShot(FModEvents.ImpalingRushSpikes);

		var cel = StageObject.Cell.GetCelInDirection(dir);
		BaseUnit.Instantiate(StageObject.EffectPrefabs[0], cel.transform.position, Quaternion.identity);
		if (cel.Unit != null)
		{
			var player = s.ApplyDmgToTarget(.75f, cel, cel.Unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20);
			if (player != null)
				player.AddDebuff(new DebuffBleed(player, null, 99));
		}

		yield return new WaitForSeconds(.35f);
		FModSounds.Instance.PlayOneShot(FModEvents.ImpalingRushSpikes);
		cel = cel.GetCelInDirection(dir);
		BaseUnit.Instantiate(StageObject.EffectPrefabs[0], cel.transform.position, Quaternion.identity);
		if (cel.Unit != null)
		{
			var player = s.ApplyDmgToTarget(.75f, cel, cel.Unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20);
			if (player != null)
				player.AddDebuff(new DebuffBleed(player, null, 99));
		}

		yield return new WaitForSeconds(.2f);
		cel = cel.GetCelInDirection(dir);
		if (cel.IsTaken || !cel.ValidHexInCombat)
			TakeDamage(null, null, ResistType.NONE, 9999, this, false, false, false, false, false, true, false);
		else
		{
			// Occupancy is moved by hand: the old cell is cleared before the new cell claims the
			// StageObject, then the transform and the stored Cell are updated.
			StageObject.Cell.SetOccupiedObject(null);
			cel.SetOccupiedObject(StageObject);
			StageObject.transform.position = cel.transform.position;
			StageObject.Cell = cel;
		}
	}

	/// <summary>
	/// Follows _rush from the candidate cell. It returns 0 for a missing cell, a non-hero unit, an
	/// obstacle without a unit, or an invalid checked cell, counts heroes in the two spiked cells,
	/// and requires a standable landing cell. Zero heroes score 0, one scores 0.5 and two score 2.
	/// </summary>
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "ImpalingRush")
		{
			var score = 0;
			var dir = Hexagon.GetHexDirection(cell, target.StageObject.Cell);

			var check = cell;
			for (int i = 0; i < 2; i++)
			{
				var cel = check.GetCelInDirection(dir);
				if (cel == null || (cel.Unit != null && !cel.Unit.CharacterClass.IsGoodGuy) || (cel.IsTaken && cel.Unit == null || !check.ValidHexInCombat))
					return 0f;
				if (cel.Unit != null && cel.Unit.CharacterClass.IsGoodGuy)
					score += 1;
				check = cel;
			}

			check = check.GetCelInDirection(dir);
			if (check == null || !check.CanWeStandHere || score == 0)
				return 0f;
			if (score == 1)
				return .5f;
			return 2;
		}

		return 1f;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		var desires = new List<AiCombatDesire>();

		// Only SpectralPhalanx is offered Impaling Rush; a plain SpectralSoulpiercer is offered
		// Thrust alone.
		if (VariantOfSameTypeName == "SpectralPhalanx")
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("ImpalingRush"), 1f));
		desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Thrust"), 1f));

		return desires;
	}
}

/// <summary>
/// Overrides only the variant name.
/// </summary>
public class SpectralMatriarch : SpectralWeeper
{
	public override string VariantOfSameTypeName { get { return "SpectralMatriarch"; } }
}
