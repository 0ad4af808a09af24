/*
 * Sets up an allied fighter class on PlayerBaseClass. It has block evasion, an offense archetype,
 * crushing as its main damage type and a lance, and its basic attack is "Split", a slashing attack
 * with an axe impact sound. Six abilities are added locked. Init applies "AllLocked" before the
 * base setup and then names the character "Ally". SetDefaultPortrait sets a male face type before
 * the base logic runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutlawChiefAlly : PlayerBaseClass
{
	public override Color ClassTextColor => Color.red;

	public override SexEnum PreferredSex => SexEnum.MALE;

	public override string ClassIcon => "Idle";

	public override string DialoguePortrait => "pyrolancer";

	public OutlawChiefAlly()
	{
		HasAlternativePalettes = false;
		EvasionType = EvasionType.BLOCK;
		Archetype = ClassArchetype.OFFENSE;
		MainDamageType = ResistType.CRUSHING;
		// The basic attack is added to mSkills before any ability, so it comes first in the list.
		WeaponAttack weaponAttack = new WeaponAttack("hit", this);
		weaponAttack.InitWeaponAttack(ResistType.SLASHING, "Split", "Deal [dmg] crushing damage.", 1f, 0f, FModEvents.HitByAxe, null, 1, "Attack0");
		mSkills.Add(weaponAttack);
		// One shared object is both a listed skill and the attack of opportunity.
		AttackOfOpportunitySkill = weaponAttack;
		// Each ability is created with this character as owner and locked before it is added, so
		// none is usable until it is unlocked.
		PlayerSkill playerSkill = new AbilityBlazingLance(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		playerSkill = new AbilityPyromania(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		playerSkill = new AbilityWildfire(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		playerSkill = new AbilityReturnToCinder(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		playerSkill = new AbilityCrossfire(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		playerSkill = new AbilityInfernalPillar(this);
		playerSkill.IsUnlocked = false;
		mSkills.Add(playerSkill);
		mWeaponType = WeaponType.Lance;
		// Preferred positions in the order added: front top, front bottom, middle middle, front
		// middle.
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
		ClassName = "OutlawChiefAlly";
		PassiveDescription = "";
		AutoDeathOnZeroHp = true;
	}

	public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
	{
		// Assigned ahead of base.Init so the base setup already has it.
		RequiredSkillsAtCreation = new List<string> { "AllLocked" };
		base.Init(isLoadedFromFile, firstName, lastName, age);
		// Set after base.Init, so this name overrides any name passed in or chosen by the base.
		CharacterInfo.FirstName = "Ally";
	}

	protected override void SetDefaultPortrait()
	{
		// The face type is assigned before the base call, which then builds the portrait from it.
		PortraitFaceTypeId = "male3";
		base.SetDefaultPortrait();
	}
}
