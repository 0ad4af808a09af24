/*
 * Sets up an allied fighter class built on PlayerBaseClass. The constructor gives it block
 * evasion, an offense archetype, crushing damage, a lance and a "Bash" basic attack, then adds six
 * abilities that all start locked. Init runs the base setup with "AllLocked" as the required
 * creation skill and then renames the character to "Ally". SetDefaultPortrait fixes the face type
 * before the base portrait logic runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseKnightAlly : PlayerBaseClass
{
	public override Color ClassTextColor => Color.red;

	public override SexEnum PreferredSex => SexEnum.MALE;

	public override string ClassIcon => "Idle";

	public override string DialoguePortrait => "pyrolancer";

	public HouseKnightAlly()
	{
		HasAlternativePalettes = false;
		EvasionType = EvasionType.BLOCK;
		Archetype = ClassArchetype.OFFENSE;
		MainDamageType = ResistType.CRUSHING;
		// The basic attack goes into mSkills first, so it heads the skill list ahead of the
		// abilities.
		WeaponAttack weaponAttack = new WeaponAttack("hit", this);
		weaponAttack.InitWeaponAttack(ResistType.CRUSHING, "Bash", "Deal [dmg] crushing damage.", 1f, 0f, FModEvents.BluntImpact, null, 1, "Attack0");
		weaponAttack.OnHitLandedSound = FModEvents.BluntedHit;
		mSkills.Add(weaponAttack);
		// The same object is also the attack of opportunity, so a change to it affects both uses.
		AttackOfOpportunitySkill = weaponAttack;
		// Each ability gets this character as its owner and is marked locked before it is added,
		// so none can be used until something unlocks it.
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
		// Four preferred grid cells are added in this order: front top, front bottom, middle
		// middle, front middle.
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
		ClassName = "HouseKnightAlly";
		PassiveDescription = "";
		AutoDeathOnZeroHp = true;
	}

	public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
	{
		// This is assigned before base.Init so the value is already in place during the base
		// setup.
		RequiredSkillsAtCreation = new List<string> { "AllLocked" };
		base.Init(isLoadedFromFile, firstName, lastName, age);
		// This runs after base.Init, so it replaces any first name given as an argument or set by
		// the base setup.
		CharacterInfo.FirstName = "Ally";
	}

	protected override void SetDefaultPortrait()
	{
		// The face type is set before the base call so the base portrait logic uses it.
		PortraitFaceTypeId = "male3";
		base.SetDefaultPortrait();
	}
}
