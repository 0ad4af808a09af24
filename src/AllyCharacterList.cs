/*
 * Four player-side ally classes are built from one template. Each constructor creates a basic
 * weapon attack that is also the attack-of-opportunity skill, appends six abilities marked locked,
 * and sets a lance weapon type and four desired combat positions. It also turns on automatic death
 * at zero HP. Init sets the required creation skills before base initialisation and overwrites the
 * first name with "Ally" afterwards, and SetDefaultPortrait fixes the face type before delegating.
 * HouseSkirmisherAlly differs by its piercing Thrust and disabled violent death, while the other
 * three share a crushing Bash with a separate hit-landed sound.
 */
using System.Collections.Generic;
using UnityEngine;


public class HouseSkirmisherAlly : PlayerBaseClass
{
    public override Color ClassTextColor { get { return Color.red; } }
    protected override bool CanShowViolentDeath { get { return false; } }
    public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
    public override string ClassIcon { get { return ""; } }
    public override string DialoguePortrait { get { return "pyrolancer"; } }

/// <summary>
/// The only ally here with a piercing main attack. Its Thrust passes a null sound argument and the
/// "Attack2" animation, where the others use a shorter argument list.
/// </summary>
public HouseSkirmisherAlly() : base()
    {
        HasAlternativePalettes = false;
        EvasionType = EvasionType.BLOCK;
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.PIERCING;
        WeaponAttack wa = new WeaponAttack("hit", this);
        wa.InitWeaponAttack(ResistType.PIERCING, "Thrust", "Deal [dmg] piercing damage.", 1, 0, FModEvents.SwordImpale, null, 1, "Attack2");
        mSkills.Add(wa);
        // The same skill object serves as the regular attack and as the attack of opportunity.
        AttackOfOpportunitySkill = wa;

        // One local is reused for all six abilities. Each instance is marked locked before it is
        // added, so none start usable until something sets IsUnlocked.
        PlayerSkill blazingLance = new AbilityBlazingLance(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityPyromania(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityWildfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityReturnToCinder(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityCrossfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityInfernalPillar(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);

        mWeaponType = WeaponType.Lance;
        // Four column/row pairs are appended in this order, and all four ally classes use the same
        // list.
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        ClassName = "HouseSkirmisherAlly";
        PassiveDescription = "";
        // With this set, the character dies automatically when its HP reaches zero.
        AutoDeathOnZeroHp = true;
    }

    /// <summary>
    /// RequiredSkillsAtCreation is assigned before base.Init so the base sees it. The isCodex
    /// argument is not passed on, so base.Init uses its own default for it.
    /// </summary>
    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        RequiredSkillsAtCreation = new List<string> { "AllLocked" };
        base.Init(isLoadedFromFile, firstName, lastName, age);
        // Set after base.Init so it overrides whatever first name the base initialisation stored.
        CharacterInfo.FirstName = "Ally";
    }

    protected override void SetDefaultPortrait()
    {
        // Assigned before the base call so the face id is in place when base.SetDefaultPortrait
        // runs.
        PortraitFaceTypeId = "male3";
        base.SetDefaultPortrait();
    }
}
/// <summary>
/// Same template as HouseSkirmisherAlly, but with a crushing Bash and the base class's
/// violent-death setting.
/// </summary>
public class AdventurerAlly : PlayerBaseClass
{
    public override Color ClassTextColor { get { return Color.red; } }
    public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
    public override string ClassIcon { get { return ""; } }
    public override string DialoguePortrait { get { return "pyrolancer"; } }

    public AdventurerAlly() : base()
    {
        HasAlternativePalettes = false;
        EvasionType = EvasionType.BLOCK;
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.CRUSHING;
        WeaponAttack wa = new WeaponAttack("hit", this);
        wa.InitWeaponAttack(ResistType.CRUSHING, "Bash", "Deal [dmg] crushing damage.", 1, 0, FModEvents.BluntImpact);
        // Landed hits play this sound in addition to the impact event passed above.
        wa.OnHitLandedSound = FModEvents.BluntedHit;
        mSkills.Add(wa);
        AttackOfOpportunitySkill = wa;

        // Same six locked abilities, in the same order, as the other allies.
        PlayerSkill blazingLance = new AbilityBlazingLance(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityPyromania(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityWildfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityReturnToCinder(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityCrossfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityInfernalPillar(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);

        mWeaponType = WeaponType.Lance;
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        ClassName = "AdventurerAlly";
        PassiveDescription = "";
        AutoDeathOnZeroHp = true;
    }

    /// <summary>
    /// Same ordering as the other allies: creation skills before base.Init, first name after it.
    /// </summary>
    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        RequiredSkillsAtCreation = new List<string> { "AllLocked" };
        base.Init(isLoadedFromFile, firstName, lastName, age);
        CharacterInfo.FirstName = "Ally";
    }

    protected override void SetDefaultPortrait()
    {
        PortraitFaceTypeId = "male3";
        base.SetDefaultPortrait();
    }
}
/// <summary>
/// Same as AdventurerAlly except for its ClassName and how Init calls the base.
/// </summary>
public class HedgeKnightAlly : PlayerBaseClass
{
    public override Color ClassTextColor { get { return Color.red; } }
    public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
    public override string ClassIcon { get { return ""; } }
    public override string DialoguePortrait { get { return "pyrolancer"; } }

    public HedgeKnightAlly() : base()
    {
        HasAlternativePalettes = false;
        EvasionType = EvasionType.BLOCK;
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.CRUSHING;
        WeaponAttack wa = new WeaponAttack("hit", this);
        wa.InitWeaponAttack(ResistType.CRUSHING, "Bash", "Deal [dmg] crushing damage.", 1, 0, FModEvents.BluntImpact);
        wa.OnHitLandedSound = FModEvents.BluntedHit;
        mSkills.Add(wa);
        AttackOfOpportunitySkill = wa;

        PlayerSkill blazingLance = new AbilityBlazingLance(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityPyromania(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityWildfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityReturnToCinder(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityCrossfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityInfernalPillar(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);

        mWeaponType = WeaponType.Lance;
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        ClassName = "HedgeKnightAlly";
        PassiveDescription = "";
        AutoDeathOnZeroHp = true;
    }

    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        RequiredSkillsAtCreation = new List<string> { "AllLocked" };
        // Unlike the other allies, this passes false for isCodex explicitly. The isCodex value
        // received here is still not used.
        base.Init(isLoadedFromFile, firstName, lastName, age, false);
        CharacterInfo.FirstName = "Ally";
    }

    protected override void SetDefaultPortrait()
    {
        PortraitFaceTypeId = "male3";
        base.SetDefaultPortrait();
    }
}

/// <summary>
/// Same setup as AdventurerAlly apart from its ClassName.
/// </summary>
public class HouseCommanderAlly : PlayerBaseClass
{
    public override Color ClassTextColor { get { return Color.red; } }
    public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
    public override string ClassIcon { get { return ""; } }
    public override string DialoguePortrait { get { return "pyrolancer"; } }

    public HouseCommanderAlly() : base()
    {
        HasAlternativePalettes = false;
        EvasionType = EvasionType.BLOCK;
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.CRUSHING;
        WeaponAttack wa = new WeaponAttack("hit", this);
        wa.InitWeaponAttack(ResistType.CRUSHING, "Bash", "Deal [dmg] crushing damage.", 1, 0, FModEvents.BluntImpact);
        wa.OnHitLandedSound = FModEvents.BluntedHit;
        mSkills.Add(wa);
        AttackOfOpportunitySkill = wa;

        PlayerSkill blazingLance = new AbilityBlazingLance(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityPyromania(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityWildfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityReturnToCinder(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityCrossfire(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);
        blazingLance = new AbilityInfernalPillar(this);
        blazingLance.IsUnlocked = false;
        mSkills.Add(blazingLance);

        mWeaponType = WeaponType.Lance;
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        ClassName = "HouseCommanderAlly";
        PassiveDescription = "";
        AutoDeathOnZeroHp = true;
    }

    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        RequiredSkillsAtCreation = new List<string> { "AllLocked" };
        // As in AdventurerAlly, isCodex is not forwarded here.
        base.Init(isLoadedFromFile, firstName, lastName, age);
        CharacterInfo.FirstName = "Ally";
    }

    protected override void SetDefaultPortrait()
    {
        PortraitFaceTypeId = "male3";
        base.SetDefaultPortrait();
    }
}
