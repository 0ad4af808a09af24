/*
 * Defines a male support player class whose constructor sets its archetype and crushing damage
 * type, and adds a basic attack and six abilities to mSkills. The constructor also lists five
 * preferred combat positions. Each combat encounter looks up two aura sprites under the character
 * object and hides them. The two Set…Visible methods show or hide those sprites by changing their
 * colour. At end of turn, unless the last skill was Wait, each unit next to the Balladeer gains
 * morale, scaled by a buff and by skill upgrades. The two Choose… methods forward a Preservation
 * or Destruction choice to the BattleChords skill.
 */
using UnityEngine;
using System;

public class Balladeer : PlayerBaseClass
{
    public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
    public override bool CanDoAttackOfOpportunity => false;
    public SpriteRenderer DestructionAura;
    public SpriteRenderer PreservationAura;

    public override void StartNewCombatEncounter()
    {
        base.StartNewCombatEncounter();
        // The auras are fetched from children named exactly "Destruction" and "Preservation" at
        // the start of every encounter. Both are hidden at once, so neither shows until something
        // calls the setters.
        DestructionAura = StageObject.CharacterObject.transform.Find("Destruction").GetComponent<SpriteRenderer>();
        PreservationAura = StageObject.CharacterObject.transform.Find("Preservation").GetComponent<SpriteRenderer>();
        SetDestructionAuraVisible(false);
        SetPreservationAuraVisible(false);
    }

    public void SetDestructionAuraVisible(bool visible)
    {
        if (DestructionAura != null)
        {
            // Hiding sets the colour to fully transparent black instead of disabling the renderer.
            // The null check makes a call before StartNewCombatEncounter do nothing.
            DestructionAura.color = visible ? Color.white : new Color(0, 0, 0, 0);
        }
    }

    public void SetPreservationAuraVisible(bool visible)
    {
        if (PreservationAura != null)
        {
            PreservationAura.color = visible ? Color.white : new Color(0, 0, 0, 0);
        }
    }

    public Balladeer()
    {
        Archetype = ClassArchetype.SUPPORT;

        MainDamageType = ResistType.CRUSHING;

        SimpleSkillWithCallback atk = new SimpleSkillWithCallback("SoulCrush", this);
        // OnBasicAttack is the callback, so each use of this attack runs the damage and buff-strip
        // step below. The same object is also stored as AttackOfOpportunitySkill.
        atk.InitWeaponAttack(ResistType.CRUSHING, I2.Loc.LocalizationManager.GetTranslation("tio_BalladeerBasicAttackName"), I2.Loc.LocalizationManager.GetTranslation("tio_BalladeerBasicAttackDescription"), 0, FModEvents.BalladeerSoulCrush, "Prefabs/Combat/CharacterAbilities/Balladeer/BalladeerBasicAttackTarget/BalladeerBasicAttackTarget.prefab", 3, "Attack0", OnBasicAttack, SkillTypeClassification.RANGE_DMG, null, 1.0f);
        atk.OnHitLandedSound = FModEvents.SquishyImpact;

        // Skills are added in a fixed order: the basic attack first, then the six abilities below.
        mSkills.Add(atk);
        AttackOfOpportunitySkill = atk;

        PlayerSkill s;

        s = new AbilityBattleChords(this);
        mSkills.Add(s);

        s = new AbilityAnthemOfWarding(this);
        mSkills.Add(s);

        s = new AbilitySmashingTune(this);
        mSkills.Add(s);

        s = new AbilitySerenade(this);
        mSkills.Add(s);

        s = new AbilityLullaby(this);
        mSkills.Add(s);

        s = new AbilityRenewingMelody(this);
        mSkills.Add(s);

        // Five position entries are added in this order, starting with back column, middle row.
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));

        DeathCry = FModEvents.MaleDeaths;

        ClassName = "Balladeer";
        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_BalladeerClassDescription");
        // This matches EndOfTurn: 5 morale to adjacent units, not granted after Wait.
        PassiveDescription = "Passive - Upbeat\nAfter acting for the round, their adjacent allies gain 5 Morale (doesn't trigger from Wait).";
    }


    public override bool StartCombatTurn(bool endTurnEarly)
    {
        BaseSkill battlechords = mSkills.Find(d => d.IdName == "BattleChords");

        // Child 0 of the engine's BattleChords UI object takes the Preservation tooltip and child
        // 1 takes the Destruction tooltip. That object must have at least two children, each with
        // a UiElementWithTooltip.
        var preservationTooltip = CombatEngineTIO.Instance.BalladeerBattleChords.transform.GetChild(0).GetComponent<UiElementWithTooltip>();
        var destructionTooltip = CombatEngineTIO.Instance.BalladeerBattleChords.transform.GetChild(1).GetComponent<UiElementWithTooltip>();

        preservationTooltip.SetTooltip("Preservation");
        destructionTooltip.SetTooltip("Destruction");


        return base.StartCombatTurn(endTurnEarly);
    }
    public override void EndOfTurn()
    {

        // No morale is given when no skill was recorded for this turn or when the skill was Wait.
        if (LastSkillWeUsed != null && LastSkillWeUsed.IdName != "Wait")
        {
            // Worked example: with crowdPleaser the base is 10. Serenade with its MORALE upgrade
            // doubles this to 20. Only one of the two skill checks below can match a given IdName,
            // so the base is doubled at most once: 5, 10 or 20.
            int morale = HasBuff("crowdPleaser") ? 10 : 5;
            bool grantRandomCharge = false;
            bool grantConditionalImm = false;
            // The `as` cast relies on the skill with IdName "AnthemOfWarding" being an
            // AbilityAnthemOfWarding; Serenade below relies on the same pairing.
            if (LastSkillWeUsed.IdName == "AnthemOfWarding" && (LastSkillWeUsed as AbilityAnthemOfWarding).CheckForUpgrade((int)AnthemOfWarding.Upgrades.MORALE, 0)) { morale *= 2; }
            if (LastSkillWeUsed.IdName == "Serenade")
            {
                var serenade = (LastSkillWeUsed as AbilitySerenade);
                if (serenade.CheckForUpgrade((int)Serenade.Upgrades.MORALE, 0)) { morale *= 2; }
                grantRandomCharge = serenade.CheckForUpgrade((int)Serenade.Upgrades.CHARGE, 0);
                if (serenade.CheckForUpgrade((int)Serenade.Upgrades.CONDITIONALIMMUNITY, 0)) { grantConditionalImm = true; }
            }
            // Every unit returned for the Balladeer's own cell gets the same morale, plus the
            // optional immunity buff and charge.
            foreach (Unit adj in StageObject.Cell.GetNeighbourOpponents(true))
            {
                adj.CharacterClass.ModifySpirit(morale, true);
                if (grantConditionalImm) { adj.CharacterClass.AddBuff(new BuffConditionalImmunity(adj.CharacterClass, 1)); }

                // The spirit check runs after ModifySpirit, so it sees whatever that call just
                // changed. A random charge needs the Serenade CHARGE upgrade and spirit of at
                // least 50.
                if (grantRandomCharge && adj.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT) >= 50)
                {
                    adj.CharacterClass.GiveRandomCharge();
                }
            }
        }
        // The morale step finishes before the base end-of-turn logic runs.
        base.EndOfTurn();
    }

    public void ChooseBattleChordPreservation()
    {
        // Both choice methods look the skill up by id and cast it. They act on the same
        // BattleChords instance that the constructor added to mSkills.
        AbilityBattleChords abc = GetSkillById("BattleChords") as AbilityBattleChords;
        abc.ActivatePreservation();
    }

    public void ChooseBattleChordDestruction()
    {
        AbilityBattleChords abc = GetSkillById("BattleChords") as AbilityBattleChords;
        abc.ActivateDestruction();
    }
    public override float AugmentDamageEstimationBasedOnRange(BaseSkill skill, float dmg, int range)
    {
        // Adds no range adjustment of its own and returns the base estimate unchanged.
        dmg = base.AugmentDamageEstimationBasedOnRange(skill, dmg, range);
        return dmg;
    }
    private void OnBasicAttack(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
        // With a target, damage goes to the target's cell. Without one, any obstacle in the last
        // targeted cell is damaged instead.
        if (target != null)
        {
            BaseClass targetHit = s.ApplyDmgToTarget(1.0f, target.StageObject.Cell);
            // A hit (not blocked or dodged) gives a chance to strip one random buff: Range(0,100)
            // gives 0 to 99, and <= 50 passes 51 of 100 values.
            if (targetHit != null && UnityEngine.Random.Range(0, 100) <= 50)
            {
                if (target.CurrentBuffs.Count > 0)
                {
                    // Random.Range with integers excludes the upper bound, so the index is 0 to
                    // Count-1. The Count > 0 check keeps that range from being empty.
                    BuffBase buff = target.CurrentBuffs[UnityEngine.Random.Range(0, target.CurrentBuffs.Count)];
                    target.RemoveBuff(buff);
                    target.AddStatusText(buff.Name + " Removed");
                }
            }
        }
        else if (s.LastCellTargeted != null)
        {
            // The last targeted cell is cast to MyHexagon before obstacle damage is applied.
            s.DealDamageToObstacles(s.LastCellTargeted as MyHexagon, 1.0f);
        }
    }

    /// <summary>
    /// Holds the cell the Balladeer stood on when the parameterless StartCombatTurn last ran.
    /// </summary>
    Cell curCell;
    public override bool StartCombatTurn()
    {
        // Only this overload records the cell; the overload taking endTurnEarly does not.
        curCell = StageObject.Cell;
        return base.StartCombatTurn();
    }

    protected override void SetDefaultPortrait()
    {
        // The face id is set before the base call, so the base portrait setup sees "male2".
        PortraitFaceTypeId = "male2";

        base.SetDefaultPortrait();
    }

}
