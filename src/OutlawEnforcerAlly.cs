/*
 * Sets up an allied fighter class derived from PlayerBaseClass. The constructor sets block
 * evasion, an offense archetype and crushing as the main damage type. It gives the class a lance,
 * a slashing "Split" basic attack and six locked abilities. Init supplies "AllLocked" as the
 * required creation skill, calls the base setup, then renames the character to "Ally".
 * SetDefaultPortrait picks a male face type first.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutlawEnforcerAlly : PlayerBaseClass
{
	public override Color ClassTextColor => Color.red;

	public override SexEnum PreferredSex => SexEnum.MALE;

	public override string ClassIcon => "Idle";

	public override string DialoguePortrait => "pyrolancer";

	public OutlawEnforcerAlly()
	{
		HasAlternativePalettes = false;
		EvasionType = EvasionType.BLOCK;
		Archetype = ClassArchetype.OFFENSE;
		MainDamageType = ResistType.CRUSHING;
		// The basic attack is added to the skill list ahead of the abilities.
		WeaponAttack weaponAttack = new WeaponAttack("hit", this);
		weaponAttack.InitWeaponAttack(ResistType.SLASHING, "Split", "Deal [dmg] crushing damage.", 1f, 0f, FModEvents.HitByAxe, null, 1, "Attack0");
		mSkills.Add(weaponAttack);
		// The attack of opportunity is the same object as the listed basic attack, not a copy.
		AttackOfOpportunitySkill = weaponAttack;
		// Every ability is owned by this character and locked before it is added.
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
		// Four preferred cells are added in order: front top, front bottom, middle middle, front
		// middle.
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
		ClassName = "OutlawEnforcerAlly";
		PassiveDescription = "";
		AutoDeathOnZeroHp = true;
	}

	public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
	{
		// Set before base.Init so the base setup sees this list.
		RequiredSkillsAtCreation = new List<string> { "AllLocked" };
		base.Init(isLoadedFromFile, firstName, lastName, age);
		// Applied after base.Init, so the base setup cannot overwrite it.
		CharacterInfo.FirstName = "Ally";
	}

	protected override void SetDefaultPortrait()
	{
		// The face type must be set before base.SetDefaultPortrait, which uses it.
		PortraitFaceTypeId = "male3";
		base.SetDefaultPortrait();
	}
}
