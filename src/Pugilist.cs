/*
 * Defines a crushing-damage melee class whose passive, Mind Over Matter, discards resistible
 * debuffs until the Pugilist's next EndOfTurn after the first block. While CanGetDebuffed is
 * false, AddDebuff shuts down any resistible debuff other than DOWNED or FLANKED and sets
 * SignalCanGetDebuffedNexTime. EndOfTurn then sets CanGetDebuffed so later debuffs pass through.
 * StartNewCombatEncounter clears CanGetDebuffed and BattleInstinctActivated and hides the Instinct
 * child object, and ResetPassive clears both passive flags.
 */
using System.Collections.Generic;

public class Pugilist : PlayerBaseClass {
    public bool BattleInstinctActivated = false;
    /// <summary>
    /// While false, resistible debuffs are discarded. EndOfTurn sets it to true once a block has
    /// been signalled.
    /// </summary>
    public bool CanGetDebuffed = false;
    /// <summary>
    /// Set on the first blocked debuff so the status text shows once. EndOfTurn reads it to open
    /// CanGetDebuffed.
    /// </summary>
    public bool SignalCanGetDebuffedNexTime = false;

    public override SexEnum PreferredSex => SexEnum.MALE;

    public Pugilist() {
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.CRUSHING;

        WeaponAttack spear = new WeaponAttack("pugilistBasicAttack", this);
        spear.InitWeaponAttack(ResistType.CRUSHING, I2.Loc.LocalizationManager.GetTranslation("tio_PugilistBasicAttackName"), I2.Loc.LocalizationManager.GetTranslation("tio_PugilistBasicAttackDescription"), 1, 0, FModEvents.GrapplerKick);
        mSkills.Add(spear);

        PlayerSkill tempSkill = new AbilityCripplingForce(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityCrescentWave(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityFistsOfFury(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityBodyMindSoul(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityHealingTrance(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityBattleInstinct(this);
        mSkills.Add(tempSkill);

        HasAlternativePalettes = true;

        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.TOP));

        // The int overload of UnityEngine.Random.Range returns 0–99, so 51–99 force CrescentWave
        // and 0–50 force FistsOfFury.
        string str = UnityEngine.Random.Range(0, 100) > 50 ? "CrescentWave" : "FistsOfFury";
        ForceRequiredSkillsAtCreation(new List<string>() { str });

        DeathCry = FModEvents.MaleDeaths;
        VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.MALE1);
        ClassName = "Pugilist";
        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_PugilistClassDescription");
        PassiveDescription = "Passive - Mind Over Matter\n" + "The Pugilist shrugs off the first conditions applied to them in combat.";
    }

    public override void AddDebuff(DebuffBase debuff, bool canResist) {
        // Example: a debuff landing on an enemy's turn is shut down and shows the status text. A
        // second one before the Pugilist's EndOfTurn is also shut down, with no text. After that
        // EndOfTurn, both reach base.AddDebuff. Debuffs with canResist false, DOWNED debuffs and
        // FLANKED debuffs go straight to base.
        if (canResist && !CanGetDebuffed && debuff.Type != ResistType.DOWNED && debuff.Type != ResistType.FLANKED) {
            debuff.Shutdown();
            if (!SignalCanGetDebuffedNexTime) {
                AddStatusText("Mind Over Matter");
                SignalCanGetDebuffedNexTime = true;
            }
        }
        else
            base.AddDebuff(debuff, canResist);
    }

    public override void EndOfTurn() {
        // Checked before base.EndOfTurn, so the gate is already open when the base end-of-turn
        // logic runs.
        if (SignalCanGetDebuffedNexTime)
            CanGetDebuffed = true;
        base.EndOfTurn();
    }

    public void ResetPassive() {
        // Clears both passive flags, so blocking starts again and the status text can show again.
        SignalCanGetDebuffedNexTime = false;
        CanGetDebuffed = false;
    }

    protected override List<ResistType> _GetClassResists() {
        List<ResistType> listResists = new List<ResistType>();
        return listResists;
    }

    public override void StartNewCombatEncounter() {
        CanGetDebuffed = false;
        BattleInstinctActivated = false;
        // Hides the Instinct child of the character object at the start of each encounter,
        // alongside clearing BattleInstinctActivated.
        StageObject.CharacterObject.transform.Find("Instinct").gameObject.SetActive(false);
        base.StartNewCombatEncounter();
    }

    protected override void SetDefaultPortrait() {
        PortraitFaceTypeId = "male5";
        base.SetDefaultPortrait();
    }
}
