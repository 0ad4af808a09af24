/*
 * Defines a yellow-text, holy-damage tank class whose passive, Radiance, counts uses of six
 * unlockable abilities and fires a cleanse at five. The constructor puts those abilities in
 * radiantSkills. AbilityFinished checks each finished skill against that list and against whose
 * turn it is, then calls IncreaseRadiantStacck, which keeps PassiveTracker and the radiance buff's
 * Value in step. At five stacks the Guardian and adjacent good-guy units are cleansed and each
 * gets a BuffConditionalImmunity built with 3. StartNewCombatEncounter leaves PassiveTracker
 * untouched, so leftover stacks bring the buff back just before combat starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guardian : PlayerBaseClass
{
    public override UnityEngine.Color ClassTextColor
    {
        get
        {
            return Color.yellow;
        }
    }

    public override string DialoguePortrait
    {
        get
        {
            return "guardian";
        }
    }

    /// <summary>
    /// Radiance stack count. StartNewCombatEncounter does not clear it, and it is copied into the
    /// radiance buff's Value while that buff exists.
    /// </summary>
    public int PassiveTracker = 0;

    public override SexEnum PreferredSex => SexEnum.FEMALE;


    /// <summary>
    /// Adds that many stacks. At 5 or more the stacks reset to 0, not to the overflow, so 4+2 leaves 0.
    /// </summary>
    public void IncreaseRadiantStacck(int stacks)
    {
        // Stacks are added before any check, so a call with 6 from 0 reaches 6 and triggers the
        // burst just as 5 would.
        PassiveTracker += stacks;

        // Copy the new count onto an existing radiance buff and refresh the stat panel. When the
        // count reaches 5, the buff shows 5 only until it is removed below.
        BuffBase radianceBuff = CurrentBuffs.Find(d => d.UniqueNameId == "radiance");

        if (radianceBuff != null)
        {
            (radianceBuff as BuffRadiance).Value = PassiveTracker;
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        }

        if (PassiveTracker >= 5)
        {
            AddStatusText("Radiance");
            PassiveTracker = 0;

            // Only neighbouring cells that hold units are visited, and of those only good-guy
            // units get the cleanse, the immunity and the status text. Enemies beside the Guardian
            // are skipped.
            foreach (Cell ce in StageObject.Cell.GetValidCellNeighboursWithUnits())
            {
                if (ce.Unit.CharacterClass.IsGoodGuy)
                {
                    ce.Unit.CharacterClass.ClearConditions(false, true, true, 0);
                    ce.Unit.CharacterClass.AddBuff(new BuffConditionalImmunity(ce.Unit.CharacterClass, 3));
                    ce.Unit.CharacterClass.AddStatusText("Debuffs Cleared");
                }
            }

            // The Guardian cleanses itself after its allies, using the same ClearConditions
            // arguments. Its radiance buff is dropped because the count is back at 0.
            ClearConditions(false, true, true, 0);
            AddBuff(new BuffConditionalImmunity(this, 3));
            RemoveBuff("radiance");
        }
        // Re-create the buff only when stacks remain and none is active. After a burst
        // PassiveTracker is 0, so no buff appears until the next qualifying ability.
        if (PassiveTracker > 0 && !HasBuff("radiance"))
        {
            AddBuff(new BuffRadiance(this));
            
        }
    }

    public override void LastThingBeforeStartOfCombat()
    {
        base.LastThingBeforeStartOfCombat();

        // Stacks carried over from earlier play bring the radiance buff back at combat start; for
        // example, 3 leftover stacks show the buff before the first turn.
        if (PassiveTracker > 0)
        {
            AddBuff(new BuffRadiance(this));
        }
    }

    /// <summary>
    /// The six unlockable abilities whose use counts toward Radiance. The basic attack is not in
    /// this list, so it never adds stacks.
    /// </summary>
    private List<BaseSkill> radiantSkills = new List<BaseSkill>();


    public Guardian()
    {
        EvasionType = global::EvasionType.BLOCK;
        Archetype = ClassArchetype.TANK;
        VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.FEMALE0);

        MainDamageType = ResistType.HOLY;

        mCharacterIdleResourceName = "Art/Actors/CharacterClasses/Paladin/paladinSpriteSheet";
        mCharacterIdlePosOffset = new Vector2(0, 0);
        mCharacterIdleSize = new Vector2(76, 120);

        WeaponAttack basicAttack = new WeaponAttack("guardianBasicAttack", this);
        basicAttack.InitWeaponAttack(ResistType.HOLY, I2.Loc.LocalizationManager.GetTranslation("tio_GuardianBasicAttackName"), I2.Loc.LocalizationManager.GetTranslation("tio_GuardianBasicAttackDescription"), 1f, 0f, FModEvents.GuardianAttackHit);
        mSkills.Add(basicAttack);

        //Unlockables
        PlayerSkill tempSkill = new AbilityBlindingStrike(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);

        tempSkill = new AbilityCleansingLight(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);

        tempSkill = new AbilityDawn(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);

        tempSkill = new AbilitySafeguard(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);

        tempSkill = new AbilityRushOfLight(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);

        tempSkill = new AbilityJudgement(this);
        mSkills.Add(tempSkill);
        this.radiantSkills.Add(tempSkill);


        //Positioning
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.TOP));

        //Misc elements
        DeathCry = FModEvents.FemaleTakeDamage0;
        ClassName = "Guardian";
        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_GuardianClassDescription");
        PassiveDescription = "Passive - Radiance\nAfter using 5 Abilities, the Guardian's holy conviction showers adjacent allies with light, cleansing the negative Conditions for both the Guardian and their allies.";

        // Dawn is forced among the skills every Guardian has at creation.
        ForceRequiredSkillsAtCreation(new List<string>() { "Dawn" });
    }

    public override void StartNewCombatEncounter()
    {
        base.StartNewCombatEncounter();

        // Judgement's CanDoRighteousUpgrade is set again for every encounter. Each skill in
        // mSkills is checked by type to find it.
        for (int i = 0; i < mSkills.Count; i++)
        {
            if (mSkills[i] is AbilityJudgement)
            {
                (mSkills[i] as AbilityJudgement).CanDoRighteousUpgrade = true;
            }
        }
    }

    protected override List<ResistType> _GetClassResists()
    {
        List<ResistType> listResists = new List<ResistType>();
        return listResists;
    }

    public override void AbilityFinished(BaseSkill skill)
    {
        // Only radiantSkills count, and only on the Guardian's own turn, so an ability finishing
        // during another character's turn adds nothing.
        if (this.radiantSkills.Contains(skill) && CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this)
        {
            if (skill is AbilityJudgement)
            {
                // When CheckForUpgrade(2, 2) returns true, no stack is added here; otherwise one
                // is.
                if (!(skill as AbilityJudgement).CheckForUpgrade(2, 2))
                {
                    // If no upgrade, then add 1 regular
                    IncreaseRadiantStacck(1);
                }

            } else if (skill is AbilityRushOfLight)
            {
                if (!(skill as AbilityRushOfLight).CheckForUpgrade(3, 0))
                {
                    // If no upgrade, then add 1 regular
                    IncreaseRadiantStacck(1);
                }

            } else
            {
                IncreaseRadiantStacck(1);
            }

            
        }

        // base.AbilityFinished runs after the stack update, so any Radiance burst has already
        // resolved by then.
        base.AbilityFinished(skill);
    }

    protected override void SetDefaultPortrait()
    {
        // The face id is set before the base call so the base method runs with it.
        PortraitFaceTypeId = "male1";
        base.SetDefaultPortrait();
    }
}
