/*
 * Builds the Warhound melee enemy with a restraining Claw and an arc-shaped Snarl, plus the AI
 * scoring and desire list used to choose between them. Claw runs WarhoundPounce after hits, and
 * Snarl runs SnarlCallback on the cells in front of the caster. ConsiderTargetViabilityFromCell
 * rates Snarl by the party members such an arc would catch.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Warhound : BaseEnemy
{
	public override string VariantOfSameTypeName { get { return "Warhound"; } }
	public override FModEvents BasicWeaponSfx { get { return FModEvents.GenericSwing; } }

	public Warhound ()
	{
		mIsGoodGuy = false;

		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.SLASHING;

		DataSubCategory = "Beasts/";

		WeaponAttack attackClaw = new WeaponAttack ("Claw", this);
		AttackOfOpportunitySkill = attackClaw;
		attackClaw.InitWeaponAttack (ResistType.PIERCING, "Claw", "", 1, 0, FModEvents.WarhoundClaw, "", 1, "Attack0", null, WarhoundPounce);
		mSkills.Add (attackClaw);

		SimpleSkillWithCallback attackSnarl = new SimpleSkillWithCallback ("WarhoundSnarl", this);
		attackSnarl.InitWeaponAttack (ResistType.NONE, "Snarl", "", 0, FModEvents.RisenShout, "", 1, "Attack1", SnarlCallback, SkillTypeClassification.SPELL_DEBUFF);
		attackSnarl.CooldownRounds = 4;
		attackSnarl.CanWeCrit = false;
		mSkills.Add (attackSnarl);

		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Warhound";

		PreferredCol = CombatPositionCol.FRONT;
		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.OutlawDeath;
	}

	/// <summary>
	/// Restrains the target for 1 only when the hit did damage, and returns damageDealt unchanged.
	/// </summary>
	private float WarhoundPounce(BaseClass target, bool didWeCrit, float damageDealt)
	{
		if (damageDealt > 0) {
			DebuffRestrain debuff = new DebuffRestrain(target, this, 1);
			target.AddDebuff (debuff);
		}

		return damageDealt;
	}

	private void SnarlCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		if (target != null) {
			List<Cell> allHexes = new List<Cell> ();
			// The arc opens toward the target's side, starting from the caster's adjacent cell;
			// equal x uses the left.
			if (target.StageObject.Cell.transform.position.x > caster.StageObject.Cell.transform.position.x) {
				allHexes.AddRange (s.GetNeighborCellsInArc (caster.StageObject.Cell.GetCelInDirection (HexDirection.RIGHT)));
			} else {
				allHexes.AddRange (s.GetNeighborCellsInArc (caster.StageObject.Cell.GetCelInDirection (HexDirection.LEFT)));
			}

			for (int i = 0; i < allHexes.Count; i++) {
				Unit foundUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell (allHexes [i]);
				// Every unit in the arc is affected, whatever its side: it loses 10 spirit and is
				// Marked for 2.
				if (foundUnit != null) {
					foundUnit.CharacterClass.ModifySpirit (-10, true, false);
					foundUnit.CharacterClass.AddDebuff (new DebuffMarked (foundUnit.CharacterClass, null, 2));
				}
			}
		}
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "WarhoundSnarl") {
			// Scores 0.75 per party member in the arc facing the target, so two members give 1.5;
			// equal x faces right here, unlike SnarlCallback.
			bool right = target.StageObject.Cell.transform.position.x >= cell.transform.position.x;
			IList<Cell> list = cell.GetValidCellNeighboursInArc(right ? HexDirection.RIGHT : HexDirection.LEFT);
			float totalGood = 0;
			foreach (Cell c in list) {
				if (c != null && c.Unit != null && c.Unit.CharacterClass.IsGoodGuy)
					totalGood += 0.75f;
			}
			return totalGood;
		} else
		return 1;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> ReturnList = new List<AiCombatDesire> ();

		// Only the Bloodhound variant adds Snarl; every variant gets Claw.
		if (VariantOfSameTypeName == "Bloodhound") {
			AiCombatDesire calledshot = new AiCombatDesire (AiCombatDesireType.SpellAttack, GetSkillById ("WarhoundSnarl"), 1);
			ReturnList.Add (calledshot);
		}

		AiCombatDesire standard = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Claw"), 1);
		ReturnList.Add (standard);

		return ReturnList;
	}
}
