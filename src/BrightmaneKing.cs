/*
 * Defines the Brightmane enemy family, whose subclasses only override VariantOfSameTypeName. The
 * constructor reads that name to pick a basic attack (Frenzy, Corrupted Swipe, or Hunter's Strike
 * with a separate attack-of-opportunity copy) and extra skills such as Lightrend, King's Call, the
 * Lightwell channel and Hunter's Call. Skill callbacks deal damage through ApplyDmgToTarget and
 * add debuffs or tiles only when that call returns non-null. Hunter's Call marks isolated party
 * members, and Hunter's Strike hits isolated targets harder. DoCombatAi either finishes an active
 * Lightwell channel or builds a desire list shaped by how many Brightmanes stand adjacent.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrightmaneKing : BaseEnemy
{
	private BuffDebuffMouseOverUI defBuff;

	public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }

	public override string VariantOfSameTypeName { get { return "BrightmaneKing"; } }

	private void Instance_OnTakeDamageAndSurvived(BaseClass character, BaseClass attacker)
	{
	}

	private ShortGuid blocker;
	protected override void _OnDeath()
	{
		var cell = StageObject.Cell;

		EventManager.Instance.OnTakeDamageAndSurvived -= Instance_OnTakeDamageAndSurvived;
		base._OnDeath();
	}

	/// <summary>
	/// Heals the unit by 20% of its max HP, rounded (150 max HP gives 30), then clears the
	/// collectable's hex by passing null to SetHex.
	/// </summary>
	public static void HealFromLingeringRebuke(Cell c, BaseClass bc, CombatGridCollectable cgo)
	{
		bc.HealSelf(((bc.GetSubStat(CharacterEnums.CharacterSubStats.HP).MaxStat * 0.2f)).RoundToInt());
		cgo.SetHex(null);
	}



	public BrightmaneKing() : base()
	{
		// Each instance subscribes here and unsubscribes in _OnDeath.
		EventManager.Instance.OnTakeDamageAndSurvived += Instance_OnTakeDamageAndSurvived;
        mCanBeHitWithAttackOfOpportunity = false;

        ClassName = VariantOfSameTypeName;

		mIsGoodGuy = false;

		Type = EnemyType.MELEE;
		CanBleed = true;

		RemoveFromTurnOrderOnDeath = false;

		MainDamageType = ResistType.PIERCING;

		// VariantOfSameTypeName dispatches to the subclass override even inside this base
		// constructor, so each branch sees the subclass's own name.
		if (VariantOfSameTypeName == "CorruptedBrightmane") {
			var skillAttack = new SimpleSkillWithCallback("CorruptedSwipe", this);
			skillAttack.InitWeaponAttack(ResistType.DARK, "Corrupted Swipe", "", 0.0f, FModEvents.BrightmaneFrenzy, "", 1, "Attack0", OnSwipe, SkillTypeClassification.MELEE_DMG);
			skillAttack.OnHitLandedSound = FModEvents.HeavyImpact;
			mSkills.Add(skillAttack);
			AttackOfOpportunitySkill = skillAttack;
		}
		
		else if (VariantOfSameTypeName == "BrightmaneHunter" || VariantOfSameTypeName == "DiseasedBrightmane")
		{
			var skillAttack = new SimpleSkillWithCallback("Strike", this);
			skillAttack.InitWeaponAttack(ResistType.HOLY, "Hunter's Strike", "", 0.0f, FModEvents.BrightmaneFrenzy, "", 1, "Attack0", OnStrike, SkillTypeClassification.MELEE_DMG);
			skillAttack.OnHitLandedSound = FModEvents.HeavyImpact;
			mSkills.Add(skillAttack);

			//aoo
			skillAttack = new SimpleSkillWithCallback("aoo", this);
			skillAttack.InitWeaponAttack(ResistType.HOLY, "Hunter's Strike", "", 0.0f, FModEvents.BrightmaneFrenzy, "", 1, "Attack0", OnStrikeAOO, SkillTypeClassification.MELEE_DMG);
			skillAttack.OnHitLandedSound = FModEvents.HeavyImpact;
			mSkills.Add(skillAttack);
			AttackOfOpportunitySkill = skillAttack;
		}
		else
        {
			var skillAttack = new SimpleSkillWithCallback("Frenzy", this);
			skillAttack.InitWeaponAttack(ResistType.HOLY, "Frenzy", "", 0.0f, FModEvents.BrightmaneFrenzy, "", 1, "Attack0", OnFrenzy, SkillTypeClassification.MELEE_DMG);
			skillAttack.OnHitLandedSound = FModEvents.HeavyImpact;
			mSkills.Add(skillAttack);
			AttackOfOpportunitySkill = skillAttack;
		}


		// Only the King's version is named Sweeping Lightrend; LightrendCallback also makes the
		// King hit every adjacent good guy, while the Cub hits just the chosen target.
		if (VariantOfSameTypeName == "BrightmaneKing" || VariantOfSameTypeName == "BrightmaneCub")
        {
			var light = new SimpleSkillWithCallback("Lightrend", this);
			light.InitWeaponAttack(ResistType.HOLY, VariantOfSameTypeName == "BrightmaneKing" ? "Sweeping Lightrend" : "Lightrend", "", 0.0f, FModEvents.BrightmaneLightrend, "", 1, "Attack1", LightrendCallback, SkillTypeClassification.MELEE_DMG);
			light.OnHitLandedSound = FModEvents.HeavyImpact;
			light.CooldownRounds = 3;
			mSkills.Add(light);
		}

		if (VariantOfSameTypeName == "BrightmaneKing")
		{
			//KINGS CALL
			var call = new SimpleSkillWithCallback("KingsCall", this);
			call.InitWeaponAttack(ResistType.NONE, "King's Call", "", 0.0f, FModEvents.BrightmaneHuntersCall, "", 1, "Attack2", KingsCallCallback, SkillTypeClassification.BUFF_SELF);
			call.CanWeCrit = false;
			call.PanToTargetOnUse = call.ShowTargettingOnCell = false;
			call.CooldownRounds = 5;
			mSkills.Add(call);

			//Lightwell
			var lightwell = new SimpleSkillWithCallback("LightwellChannel", this);
			lightwell.InitWeaponAttack(ResistType.NONE, "Lightwell", "", 0.0f, FModEvents.BrightmaneLightwellIntro, "", 1, "Channel0", LightwellChannel, SkillTypeClassification.SPELL_BUFF);
			// Lightwell is a channel held through an animation bool for up to 6 turns; its effect
			// comes from LightwellChannelEnd, which DoCombatAi picks while channelling.
			lightwell.AnimationIsBool = true;
			lightwell.ChannelTurnLength = 6;
			lightwell.CooldownRounds = 5;
			lightwell.PanToTargetOnUse = lightwell.ShowTargettingOnCell = false;
			lightwell.CanWeCrit = false;
			mSkills.Add(lightwell);


			lightwell = new SimpleSkillWithCallback("LightwellChannelEnd", this);
			lightwell.InitWeaponAttack(ResistType.NONE, "Lightwell", "", 0.0f, FModEvents.BrightmaneLightwellIntro, "", 1, "Attack2", LightwellChannelEnd, SkillTypeClassification.SPELL_BUFF);
			lightwell.PanToTargetOnUse = lightwell.ShowTargettingOnCell = false;
			lightwell.CanWeCrit = false;

			mSkills.Add(lightwell);
		}

		else if (VariantOfSameTypeName == "BrightmaneHunter" || VariantOfSameTypeName == "CorruptedBrightmane")
		{
			var skill = new SimpleSkillWithCallback("HuntersCall", this);
			skill.InitWeaponAttack(ResistType.NONE, "Hunter's Call", "", 0.0f, FModEvents.BrightmaneHuntersCall, "", 4, "Attack2", HuntersCallCallback, SkillTypeClassification.BUFF_SELF);
			skill.CanWeCrit = false;
			skill.CooldownRounds = 4;
			skill.PanToTargetOnUse = skill.ShowTargettingOnCell = false;

			mSkills.Add(skill);
		}

		ClassDescription = "<elementdark></elementdark>Human";

		PreferredCol = CombatPositionCol.FRONT;

		VoicePack.OnTakeDamage = FModEvents.NullbeastHit;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.BodyFallDown;
	}

	public void EndofRebukeAnim(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		CameraAnimManager.Instance.Effects.ZoomOut();
		CameraAnimManager.Instance.Effects.TiltShiftOff();
		// Releases the end-of-round block registered under the blocker id.
		CombatEngineTIO.Instance.RemoveEndOfRoundBlock(blocker);
	}

	public void RebukeDamageCb(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Deals damage at a 1.25 multiplier.
		s.ApplyDmgToTarget(1.25f, target == null ? null : target.StageObject, false);
	}

	public void KingsCallCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{

		// Every enemy derived from BrightmaneKing passes this test, since the Hunter, Cub,
		// Corrupted and Diseased variants all inherit from it, so King's Call buffs the King and
		// every Brightmane in the fight.
		foreach (var ai in CombatEngineTIO.Instance.GetEnemies())
		{
			if (ai is BrightmaneKing || ai is BrightmaneHunter || ai is BrightmaneCub)
			{
				ApplyCallBuff(ai);
			}
        }
	}

    private void ApplyCallBuff(BaseClass character)
    {
		// Multiplies attack by 1.5, shown as 50% ATK, for 1; the effect from prefab slot 0 is
		// moved under the grid floor.
		character.AddBuff(new BuffAttack(character, null, 1, 1.5f));
		character.AddStatusText("50% ATK " + Utility.UpIcon);
		GameObject.Instantiate(StageObject.EffectPrefabs[0], character.StageObject.Cell.transform.position, Quaternion.identity).transform.SetParent(CombatEngineTIO.Instance.CellGrid.Floor);
	}

	public void HuntersCallCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		foreach (var pcharacter in PartyManager.Instance.GetCurrentAliveParty())
        {
			// Only party members with no adjacent opponents are Marked for 3, the same isolation
			// test that raises Hunter's Strike damage.
			if (pcharacter.StageObject.Cell.GetNeighbourOpponents(true).Count == 0)
			{
				pcharacter.AddDebuff(new DebuffMarked(pcharacter, null, 3));
			}
        }
	}

	/// <summary>
	/// Nothing happens during the channel turns; the effect is applied in LightwellChannelEnd.
	/// </summary>
	public void LightwellChannel(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
	}

	public void LightwellChannelEnd(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
		ChannelingHeal();
	}

	/// <summary>
	/// Turns off the Channel0 bool that kept the channel animation running, gives this unit an
	/// overshield, and clears conditions on itself and on each unit returned by
	/// GetNeighbourOpponents(false).
	/// </summary>
	private void ChannelingHeal()
	{
		SetAnimBool("Channel0", false);
		ApplyOvershield(3, 300f, this);
		ClearConditions(false, true, true, 0);
		foreach (var enemy in StageObject.Cell.GetNeighbourOpponents(false))
		{
			enemy.CharacterClass.ClearConditions(false, true, true, 0);
		}
	}
	
	public void LightrendCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		var targets = new List<BaseClass>();
		// The King's sweeping version collects every good-guy unit next to the caster; other
		// variants use only the chosen target, which may be null.
		if (VariantOfSameTypeName == "BrightmaneKing")
		{
			//Apply to all cells around
			foreach (var cell in caster.StageObject.Cell.GetValidCellNeighboursWithUnits())
			{
				if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
				{
					targets.Add(cell.Unit.CharacterClass);
				}
			}
		}
		else
        {

			targets.Add(target);
		}

		foreach (var newtarget in targets)
		{
			// Blind for 2 is applied only to units for which ApplyDmgToTarget returned non-null.
			if (s.ApplyDmgToTarget(1, newtarget == null ? null : newtarget.StageObject) != null)
				newtarget.AddDebuff(new DebuffBlind(newtarget, this, 2));
		}
	}

	public void OnFrenzy(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// A landed Frenzy hit adds a Bleed with duration 99.
		if (s.ApplyDmgToTarget(1, target == null ? null : target.StageObject) != null)
			target.AddDebuff(new DebuffBleed(target, this, 99));
	}
	public void OnStrike(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		float multi = 1;
		// Targets with no adjacent opponents take 1.5 times damage, which pairs with Hunter's Call
		// marking isolated units.
		if (target.StageObject.Cell.GetNeighbourOpponents(true).Count == 0)
			multi = 1.5f;

        // DiseasedBrightmane leaves a MiasmaTile from prefab slot 3 on the struck cell when the
        // hit lands.
        if (s.ApplyDmgToTarget(multi, target == null ? null : target.StageObject) != null && VariantOfSameTypeName == "DiseasedBrightmane")
        {
			GameObject.Instantiate(StageObject.EffectPrefabs[3], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<MiasmaTile>().OurCell = target.StageObject.Cell;
		}
	}
	public void OnStrikeAOO(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		s.ApplyDmgToTarget(1.0f, target == null ? null : target.StageObject);
	}

	public void OnSwipe(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// A landed swipe leaves a CorruptedTile on the target's cell.
		if (s.ApplyDmgToTarget(1, target == null ? null : target.StageObject) != null)
			GameObject.Instantiate(StageObject.EffectPrefabs[3], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
	}

	//== AI STUFF
	public override int GetPreferredDistance(BaseSkill skill)
	{
		// Every skill is used from an adjacent cell.
		return 1;
	}
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "Lightrend")
            return TioAiFlow.CellValueForArcInFrontOf(skill, cell, target, true);

		return 1;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		var output = new List<AiCombatDesire>();
		// While channelling, ending the channel is the only desire offered, so Lightwell resolves
		// before any other action.
		if (IsChanneling())
		{
			output.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("LightwellChannelEnd"), 1));
			return output;
		}

		int countAroundYou = 0;
		// Counts Brightmane-derived enemies exactly one cell away; three or more unlock King's
		// Call.
		foreach (var pchar in CombatEngineTIO.Instance.GetEnemies())
		{
			if (pchar is BrightmaneKing || pchar is BrightmaneHunter || pchar is BrightmaneCub)
			{
				if (pchar.StageObject.Cell.GetDistance(StageObject.Cell) == 1)
					countAroundYou++;
			}
		}

		if (countAroundYou >= 3)
			output.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("KingsCall"), 1));

		if (VariantOfSameTypeName == "BrightmaneHunter" || VariantOfSameTypeName == "CorruptedBrightmane")
			output.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("HuntersCall"), 1));


        // Random.Range with int bounds returns 0 to 99, so Lightwell has a 20% chance plus 15% per
        // adjacent Brightmane: 2 neighbours give 50%, and 6 or more always pass. It is still
        // offered only below 65% HP.
        if (UnityEngine.Random.Range(0, 100) < 20 + (countAroundYou * 15))
        {
			if (GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.65f)
				output.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("LightwellChannel"), 1));
		}

		output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Lightrend"), 1));
		output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("CorruptedSwipe"), 1));

		if (VariantOfSameTypeName == "BrightmaneHunter" || VariantOfSameTypeName == "DiseasedBrightmane")
			output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Strike"), 1));
		else
			output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Frenzy"), 1));

		return output;
	}
}
