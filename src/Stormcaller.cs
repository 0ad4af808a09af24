/*
 * Defines the Stormcaller player class, a lightning-damage offense character that cannot make
 * attacks of opportunity. The constructor builds its skill list, starting with a basic weapon
 * attack whose callbacks scale hit damage by range and place a Static Charge debuff on enemies,
 * then forces one of two skills as required at creation, chosen at random. GetBonusRange and
 * AugmentDamageEstimationBasedOnRange pick out the basic attack by its id string, so that string
 * must match the one given to WeaponAttack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stormcaller : PlayerBaseClass
{
    public override Color ClassTextColor
    {
        get
        {
            return Color.cyan;
        }
    }
    public override string DialoguePortrait
    {
        get
        {
            return "stormcaller";
        }
    }

    public override bool CanDoAttackOfOpportunity
    {
        get
        {
            return false;
        }
    }

    public override int GetBonusRange(BaseSkill skill)
    {
        int additionalBonus = 0;

        // Range enchantments on gear extend only the basic attack. The float bonus is truncated,
        // so 1.7 adds 1.
        if (skill.IdName == "stormcallerBasicAttack")
        {
            additionalBonus += (int)Gear.AddEnchantmentBonusOfType(global::EnchantmentEffect.RangeIncrease);
        }

        return base.GetBonusRange(skill) + additionalBonus;
    }

    public Stormcaller()
		: base()
		{
			Archetype = ClassArchetype.OFFENSE;
			MainDamageType = ResistType.LIGHTNING;
			mCharacterIdleResourceName = "Art/Actors/CharacterClasses/Stormcaller/stormcallerSpriteSheet";
			mCharacterIdlePosOffset = new Vector2(0f,0f);
			mCharacterIdleSize = new Vector2(62f,142f);

        WeaponAttack basicAttack = new WeaponAttack("stormcallerBasicAttack", this);
        basicAttack.InitWeaponAttack(ResistType.LIGHTNING,
                                    I2.Loc.LocalizationManager.GetTranslation("tio_StormcallerBasicAttackName"),
                                    I2.Loc.LocalizationManager.GetTranslation("tio_StormcallerBasicAttackDescription"),
                                    1,
                                    0,
                                    FModEvents.StormcallerStaticCharge,
                                    "Prefabs/Combat/CharacterAbilities/Stormcaller/BasicAttack/basicAttack.prefab",
                                    5, 
                                    "",
                                    OnElectricute, // As this is a shocking attack, and it's the only shocking attack in the game, apply Static Charge on the opponent.
                                    OnBasicAttackDmg);
        // The basic attack is classified as spell damage even though it is built as a weapon
        // attack.
        basicAttack.CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        // Set together with OnElectricute, which plays the target's hurt sound itself after a
        // short delay.
        basicAttack.HandleTargetTakingDamageSoundOverride = true;

        mSkills.Add(basicAttack);

        PlayerSkill skill = new AbilityCyclone(this);
        mSkills.Add(skill);

        skill = new AbilityRainfall(this);
        mSkills.Add(skill);

        skill = new AbilityLightningRod(this);
        mSkills.Add(skill);

        skill = new AbilityArcLightning(this);
        mSkills.Add(skill);

        skill = new AbilityTempest(this);
        mSkills.Add(skill);

        skill = new AbilityConduit(this);
        mSkills.Add(skill);
        // Unity's integer Range excludes 100, so values 51 to 99 pick Conduit (49 of 100 cases)
        // and values 0 to 50 pick ArcLightning (51 of 100 cases).
        string firstSkillId = UnityEngine.Random.Range(0, 100) > 50 ? "Conduit" : "ArcLightning";
        ForceRequiredSkillsAtCreation(new List<string>{ firstSkillId });

        // Positions are listed in order: back middle first, then three middle cells, then front
        // top.
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));

        DeathCry = FModEvents.MaleDeaths;
        VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.MALE1);
        ClassName = "Stormcaller";

        BlockDodgeSoundEffect = FModEvents.DodgeSound;

        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_StormcallerClassDescription");

        PassiveDescription = "Passive - Static Charge\nEach attack by the Stormcaller on a target increases the chance that they will be Stunned by all attacks suffered.";
    }

    public override float AugmentDamageEstimationBasedOnRange(BaseSkill skill, float dmg, int range)
    {
        dmg = base.AugmentDamageEstimationBasedOnRange(skill, dmg, range);

        // Scales the estimate with the same range factor that OnBasicAttackDmg applies to real
        // hits, so previews and results stay in step.
        if (skill.IdName == "stormcallerBasicAttack")
        {
            return dmg * GetStrengthFromRange(range);
        }
        else
            return dmg;
    }

    float GetStrengthFromRange(int dist)
    {
        return 1f;
    }

    public override SexEnum PreferredSex
    {
        get
        {
            return SexEnum.MALE;
        }
    }

    float OnBasicAttackDmg(BaseClass target, bool didWeCrit, float damageDealt)
    {
        // Distance is measured between the attacker's cell and the target's cell on the stage
        // grid.
        int distance = this.StageObject.Cell.GetDistance(target.StageObject.Cell);

        float mod = GetStrengthFromRange(distance);

        float dmg = damageDealt * mod;

        return dmg;
    }

    /// <summary>
    /// Its work is done through side effects: a delayed hurt sound and the Static Charge debuff. It
    /// returns 0.
    /// </summary>
    float OnElectricute(BaseClass target, bool didWeCrit, float damageDealt)
    {
        SystemsManager.Instance.StartChildCoroutine(_delayHurtSound(target));

        // Prevent overriding with multiple Static Charges;
        if (target.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge") == null && !target.IsGoodGuy)
            target.AddDebuff(new DebuffStaticCharge(target, null, 999, 1));

        return 0;
    }

    /// <summary>
    /// Runs on SystemsManager's coroutine host, so the sound plays after a short real-time wait
    /// instead of inside the damage call.
    /// </summary>
    IEnumerator _delayHurtSound(BaseClass bc)
    {
        /// Wait just a short bit before playing the sound so that other ShowDamage rolls can hit the sound as it's played.
        yield return new WaitForSeconds(0.075f);

        bc.PlayTakeDamageSound();
    }

    protected override List<ResistType> _GetClassResists()
    {
        return new List<ResistType>();
    }

    protected override void SetDefaultPortrait()
    {
        // The face id must be set before the base method runs, since the base reads it.
        PortraitFaceTypeId = "male3";

        base.SetDefaultPortrait();
    }
}
