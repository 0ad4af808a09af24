/*
 * Defines a player-side lance ally on the player base class. It has one unlocked Thrust attack and
 * six abilities added locked, along with preferred positions, and fixed name and portrait defaults
 * applied around the base initialisation.
 */
using System.Collections.Generic;
using UnityEngine;

public class HousePikemanAlly : PlayerBaseClass {
    public override Color ClassTextColor => Color.red;
    protected override bool CanShowViolentDeath => false;

    public override SexEnum PreferredSex => SexEnum.MALE;

    public override string ClassIcon => "";
    public override string DialoguePortrait => "pyrolancer";

    public HousePikemanAlly() {

        HasAlternativePalettes = false;

        EvasionType = EvasionType.BLOCK;

        Archetype = ClassArchetype.OFFENSE;

        MainDamageType = ResistType.PIERCING;

        WeaponAttack skill = new WeaponAttack("hit", this);
        skill.InitWeaponAttack(ResistType.PIERCING, "Thrust", "Deal [dmg] piercing damage.", 1f, 0, FModEvents.SwordImpale);
        mSkills.Add(skill);

        // Thrust doubles as the attack of opportunity.
        AttackOfOpportunitySkill = skill;


        // Added with IsUnlocked false, like each ability after it, so only Thrust starts usable.
        PlayerSkill skill2 = new AbilityBlazingLance(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);

        skill2 = new AbilityPyromania(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);


        skill2 = new AbilityWildfire(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);


        skill2 = new AbilityReturnToCinder(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);

        skill2 = new AbilityCrossfire(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);

        skill2 = new AbilityInfernalPillar(this);
        skill2.IsUnlocked = false;
        mSkills.Add(skill2);


        mWeaponType = WeaponType.Lance;



        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));

        ClassName = "HousePikemanAlly";
        PassiveDescription = string.Empty;
        AutoDeathOnZeroHp = true;

    }

    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false) {

        // Set before base.Init so the list is already in place when the base initialisation runs.
        RequiredSkillsAtCreation = new List<string>() { "AllLocked" };

        base.Init(isLoadedFromFile, firstName, lastName, age);
        // Assigned after base.Init, so whatever first name the base set is replaced with Ally.
        CharacterInfo.FirstName = "Ally";

    }


    protected override void SetDefaultPortrait() {

        // Set before calling the base method so the face type is in place when the default
        // portrait is built.
        PortraitFaceTypeId = "male3";

        base.SetDefaultPortrait();
    }



}
