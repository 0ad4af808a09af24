/*
 * Builds a Wealdere enemy whose skills and AI choices depend on the VariantOfSameTypeName string
 * that subclasses override. The constructor registers either a lone Corrupting Swipe or Headbutt
 * plus Entangle, Restricting Vines, Revitalize and Den of Thorns, and each skill routes into a
 * callback here. Entangle and Den of Thorns keep state in fields: the restrained target, the
 * spawned effect objects, the shield points and the turn-start cell. DamageReductionCalculation,
 * EndOfTurn, EntangledEnd and _OnDeath later read and clear that state. DoCombatAi then offers
 * only the skills suited to the current variant.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AncientWealdere : BaseEnemy
{
	public override string VariantOfSameTypeName { get { return "AncientWealdere"; } }

	/// <summary>
	/// Points of damage Den of Thorns still absorbs; zero means no shield is active.
	/// </summary>
	private float denOfThornsHp;
	/// <summary>
	/// Unit that the most recent Entangle restrained, kept so the restrain can be removed when the
	/// vines end or this unit dies.
	/// </summary>
	private BaseClass targetOfSlow;

	private GameObject DenOfThornsObject;
	private GameObject EntangleObject;
	/// <summary>
	/// Cell occupied when the turn started or Den of Thorns was cast; EndOfTurn compares it with
	/// the current cell to detect movement.
	/// </summary>
	private Cell CurCell;

	public override FModEvents BasicWeaponSfx { get { return FModEvents.GenericSwing; } }

	public AncientWealdere() : base()
	{
		mIsGoodGuy = false;

		Type = EnemyType.MELEE;
		CanBleed = true;
		Passives.Add(new CharacterPassiveDetails(CharacterPassiveEnum.HealingSpores, 0, 0));
		RemoveFromTurnOrderOnDeath = false;

		MainDamageType = ResistType.EARTH;
		DataSubCategory = "Beasts/";


		// VariantOfSameTypeName is virtual, so even in this base constructor C# dispatches to the
		// subclass override and the branch sees the subclass name.
		if (VariantOfSameTypeName == "CorruptedWealdere")
        {
			var attack = new WeaponAttack("Swipe", this);
			attack.InitWeaponAttack(ResistType.DARK, "Corrupting Swipe", "I dunno", 1.0f, 1f, FModEvents.AnguishedSwipe, "", 1, "Attack0", OnSwipe, null);
			mSkills.Add(attack);
			AttackOfOpportunitySkill = attack;
		} else
        {
			// Every variant other than CorruptedWealdere receives all five skills below;
			// DoCombatAi decides which of them each variant actually uses.
			var attack = new WeaponAttack("Headbutt", this);
			attack.InitWeaponAttack(ResistType.EARTH, "Headbutt", "", 1.0f, 1f, FModEvents.BluntedHit, "", 1, "Attack0", OnHeadbutt, null);
			mSkills.Add(attack);
			AttackOfOpportunitySkill = attack;

			//Entangle
			var entangle = new SimpleSkillWithCallback("WealdereEntangle", this);
			entangle.InitWeaponAttack(ResistType.EARTH, "Entangle", "", 0.0f, FModEvents.WealdereEntangle, "", 2, "Attack1", EntangleCallback, SkillTypeClassification.SPELL_DMG);
			entangle.CooldownRounds = 3;
			entangle.CanWeCrit = false;
			mSkills.Add(entangle);

			var restricting = new SimpleSkillWithCallback("Restrict", this);
			restricting.InitWeaponAttack(ResistType.EARTH, "Restricting Vines", "", 0.0f, FModEvents.WealdereEntangle, "", 2, "Attack1", RestrictingCallback, SkillTypeClassification.SPELL_DMG);
			restricting.CooldownRounds = 2;
			restricting.CanWeCrit = false;
			restricting.PanToTargetOnUse = restricting.ShowTargettingOnCell = false;
			mSkills.Add(restricting);

			var rev = new SimpleSkillWithCallback("WealdereRevitalize", this);
			rev.InitWeaponAttack(ResistType.EARTH, "Revitalize", "", 0.0f, FModEvents.WealdereRevitalize, "", 1, "Attack1", RevitalizeCallback, SkillTypeClassification.BUFF_SELF);
			rev.CanWeCrit = false;
			rev.CooldownRounds = 3;
			rev.PanToTargetOnUse = false;
			rev.ShowTargettingOnCell = false;
			mSkills.Add(rev);

			var den = new SimpleSkillWithCallback("WealdereDenOfThorns", this);
			den.InitWeaponAttack(ResistType.EARTH, "Den Of Thorns", "", 0.0f, FModEvents.WealdereDenOfThorns, "", 1, "Attack1", DenOfThornsCallback, SkillTypeClassification.BUFF_SELF);
			den.CooldownRounds = 4;
			den.CanWeCrit = false;
			den.PanToTargetOnUse = false;
			den.ShowTargettingOnCell = false;
			mSkills.Add(den);
		}

		ClassName = VariantOfSameTypeName;

		ClassDescription = "<elementdark></elementdark>Wealdere";

		PreferredCol = CombatPositionCol.FRONT;

		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.Count;
	}

	public float OnSwipe(BaseClass target, bool didWeCrit, float damageDealt)
	{
		// Drops a CorruptedTile from prefab slot 3 onto the target's cell, parented to that cell,
		// and tells the tile which cell it belongs to.
		GameObject.Instantiate(StageObject.EffectPrefabs[3], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
		return 0;
	}

	public float OnHeadbutt(BaseClass target, bool didWeCrit, float damageDealt)
	{
        // Only the DiseasedWealdere variant leaves a MiasmaTile from prefab slot 3 on the struck
        // cell.
        if (VariantOfSameTypeName == "DiseasedWealdere")
        {
			GameObject.Instantiate(StageObject.EffectPrefabs[3], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<MiasmaTile>().OurCell = target.StageObject.Cell;
		}

		// Knockback applies only during this unit's own turn, so a headbutt used as an attack of
		// opportunity on another unit's turn does not push the target.
		if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this)
			target.StageObject.KnockbackCharacter(StageObject.Cell, 1, 0);

		return 0;
	}

	public override float DamageReductionCalculation(float dmg, bool currentlyAttacking)
	{
		// Den of Thorns soaks damage before it reaches HP. Example: 50 shield points and 80
		// incoming damage leave 30 damage and 0 shield; 30 incoming damage leaves 0 damage and 20
		// shield.
		if (denOfThornsHp > 0.0f)
		{
			float surplusDmg = Mathf.Max(0.0f, dmg - denOfThornsHp);
			denOfThornsHp = Mathf.Max(0.0f, denOfThornsHp - dmg);
			dmg = surplusDmg;

			// The effect animation is driven only while currentlyAttacking is true; otherwise the
			// points are still deducted but the object is left untouched.
			if (currentlyAttacking)
			{
				if (denOfThornsHp <= 0.0f)
				{
					DenOfThornsObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
					DenOfThornsObject = null;
				}
				else
					DenOfThornsObject.GetComponentInChildren<Animator>().SetTrigger("Extra");
			}
		}

		return dmg;
	}

	private void RevitalizeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Revitalize lasts 3 and, while present, doubles the Healing Spores amount computed in
		// GetHealingSporePassiveAmount.
		caster.AddBuff(new BuffRevitalize(caster, 3));
		// The same buff goes to each unit returned by GetNeighbourOpponents(false) for the
		// caster's cell.
		foreach (var unit in caster.StageObject.Cell.GetNeighbourOpponents(false))
		{
			unit.CharacterClass.AddBuff(new BuffRevitalize(unit.CharacterClass, 3));
        }

		GameObject.Instantiate(StageObject.EffectPrefabs[0]).transform.position = caster.StageObject.transform.position;
	}

	private void EntangleCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		if (target != null)
		{
			// Before a new cast, the previous vine effect is told to exit and the earlier target
			// is forgotten, so only one unit is tracked at a time.
			if (EntangleObject != null) EntangleObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
			if (targetOfSlow != null)
			{
				targetOfSlow.RemoveBuffByType(ResistType.RESTRAIN);
				targetOfSlow = null;
			}


			DebuffRestrain debuff = new DebuffRestrain(target, caster, 2);
			// EntangledEnd runs when this restrain finishes and tears down the vine visual
			// attached below.
			debuff.FinishedCallback = EntangledEnd;
			target.AddDebuff(debuff, false);
			targetOfSlow = target;

			// The vine effect from prefab slot 2 is parented to the target so it follows that
			// unit.
			EntangleObject = GameObject.Instantiate(caster.StageObject.EffectPrefabs[2], target.StageObject.transform.position, Quaternion.identity, target.StageObject.transform);
		}

    }

    private void RestrictingCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Scans every cell within range 3 of the caster. Only good-guy units that are already
        // restrained, for example by Entangle, gain a Weaken for 2, and the AI viability check
        // makes the same demand.
        foreach (var cell in CombatEngineTIO.Instance.CellGrid.GetCellsInRange(caster.StageObject.Cell, 3))
        {
            if (cell != null && cell.Unit != null)
            {
                if (cell.Unit.CharacterClass.IsGoodGuy)
                {
                    //Apply Bonus
					if (cell.Unit.CharacterClass.HasDebuff(ResistType.RESTRAIN))
						cell.Unit.CharacterClass.AddDebuff(new DebuffWeaken(cell.Unit.CharacterClass, null, 2));
                }
            }
        }
    }

	private void EntangledEnd(bool lastedTillEnd, DebuffBase debuff)
	{
		// Acts only while a vine effect exists, and clears the visual and the restrain on the
		// tracked target together.
		if (EntangleObject != null)
		{
			EntangleObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
			EntangleObject = null;
			if (targetOfSlow != null)
			{
				targetOfSlow.RemoveDebuffByType(ResistType.RESTRAIN);
				targetOfSlow = null;
			}
		}
	}

	private void DenOfThornsCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Recasting replaces the shield: the old effect is told to exit, and its points are
		// overwritten rather than added to.
		if (DenOfThornsObject != null)
        {
			DenOfThornsObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
		}

		CurCell = StageObject.Cell;
		// The shield equals half of max HP; with 240 max HP it absorbs 120 damage.
		denOfThornsHp = caster.GetSubStat(CharacterEnums.CharacterSubStats.HP).MaxStat * 0.5f;
		DenOfThornsObject = GameObject.Instantiate(caster.StageObject.EffectPrefabs[1], caster.StageObject.transform.position, Quaternion.identity, caster.StageObject.transform);
	}

	/// <summary>
	/// Clears everything this unit left on the field (the vine effect, the restrain on the tracked
	/// target, the Den of Thorns shield and its visual) before the base death handling runs.
	/// </summary>
	protected override void _OnDeath()
	{
		if (EntangleObject != null)
			EntangleObject.GetComponentInChildren<Animator>().SetTrigger("Exit");

		if (targetOfSlow != null)
		{
			targetOfSlow.RemoveDebuffByType(ResistType.RESTRAIN);
			targetOfSlow = null;
		}

		if (DenOfThornsObject != null)
		{
			denOfThornsHp = 0;
			DenOfThornsObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
			DenOfThornsObject = null;
		}
		base._OnDeath();
	}


	public override bool StartCombatTurn()
	{
		// Stores the starting cell so EndOfTurn can tell whether the unit moved this turn.
		CurCell = StageObject.Cell;
		return base.StartCombatTurn();
	}

	public override void EndOfTurn()
	{
        // Moving off the cell collapses Den of Thorns: its remaining points drop to zero and the
        // effect exits.
        if (CurCell != StageObject.Cell)
        {
            if (DenOfThornsObject != null)
            {
				denOfThornsHp = 0;
				DenOfThornsObject.GetComponentInChildren<Animator>().SetTrigger("Exit");
				DenOfThornsObject = null;
            }
        }
		base.EndOfTurn();
	}

	protected override int GetHealingSporePassiveAmount()
	{
		// Healing Spores heals 40% of max HP while Revitalize is active and 20% otherwise,
		// truncated by the int cast; with 123 max HP that gives 49 or 24.
		if (HasBuff("revitalize"))
			return (int)(GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.4f);
		else
			return (int)(GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.2f);
	}

	//== AI STUFF
	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		// Restricting Vines is only worth using on a target that is already restrained.
		if (skill.IdName == "Restrict")
		{
            if (target.HasDebuff(ResistType.RESTRAIN))
                return 1.0f;
			else
				return 0;
		}
		if (skill.IdName == "WealdereEntangle") {
			// Entangle skips restrained targets. Then the first occupied neighbour of the
			// candidate cell decides: the target itself gives 0, a good guy gives 0.5, and any
			// other unit is passed over. If no neighbour decides, the score falls through to 1.
			if (target.HasDebuff(ResistType.RESTRAIN))
				return 0.0f;
		

			foreach (var neighbour in cell.GetValidCellNeighboursWithUnits())
			{
				if (neighbour.Unit.CharacterClass == target)
					return 0;
				else if (neighbour.Unit.CharacterClass.IsGoodGuy)
					return 0.5f;
			}
		}
		else if (skill.IdName == "WealdereRevitalize")
		{
			// Revitalize cast from a cell next to any good guy scores 0.75 instead of 1.
			foreach (var neighbour in cell.GetValidCellNeighboursWithUnits())
			{
				if (neighbour.Unit.CharacterClass.IsGoodGuy)
					return 0.75f;
			}
		}

			return 1;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		var output = new List<AiCombatDesire>();

		// Each variant gets its own skill mix: AncientWealdere offers Revitalize, Entangle and
		// Headbutt, WealdereDoe offers Entangle and Headbutt, BuckWealdere offers Restricting
		// Vines and Headbutt, CorruptedWealdere offers only Swipe, and any other name offers only
		// Headbutt.
		if (VariantOfSameTypeName == "AncientWealdere")
        {
			output.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("WealdereRevitalize"), 1));
		}

		if (VariantOfSameTypeName == "AncientWealdere" || VariantOfSameTypeName == "WealdereDoe")
			output.Add(new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("WealdereEntangle"), 1));

		if (VariantOfSameTypeName == "BuckWealdere")
			output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Restrict"), 1));

		if (VariantOfSameTypeName == "CorruptedWealdere")
			output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Swipe"), 1));
		else
			output.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Headbutt"), 1));
		return output;
	}

}
