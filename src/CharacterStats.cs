/*
 * Computes a character's sub-stats (speed, movement, sprint, pools, accuracy, mending, attack,
 * crits, defence, evasion, perception) and core stats by stacking stored values, class-derived
 * figures, gear, traits and injury penalties. SubStatObject turns its stored value, or the class
 * figure, into a per-stat result in GetValueFromCoreStats. TraitModifierValue is the gap between
 * that result with and without trait adjustments. CalculatedValue adds the injury total from
 * InjuriesManager to the base calculation and then clamps it. CoreStatObject stores a clamped
 * value and subtracts injuries the same way, with age, gear and trait modifiers fixed at zero.
 * Both write base state, then their own value, then the stat enum, and read them back in that same
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using CharacterEnums;
using System;

public class SubStatObject : CharacterStatObject
{
    /// <summary>
    /// Every switch below branches on this. Injury effects match it by comparing its enum name, as
    /// a string, with the effect's Attribute.
    /// </summary>
    public CharacterSubStats StatEnum { get; private set; }
    /// <summary>
    /// The effect types passed to InjuriesManager.HandleLogic when gathering this character's
    /// injury penalties for sub-stats.
    /// </summary>
    private static InjuryEffectEnum[] InjuryEnumList = new InjuryEffectEnum[] { InjuryEffectEnum.SubStatPercReduction, InjuryEffectEnum.SubStatReduction, InjuryEffectEnum.SubStatReductionAfterRoundsOfCombat, InjuryEffectEnum.CritChanceReduced, InjuryEffectEnum.CritDamageReduced };

    /// <summary>
    /// Raw stored value, written through the BaseValue setter and saved with the object. SPD feeds
    /// it into the class speed formula. MOV, SPRINT, HP, SPIRIT and FOCUS use it directly.
    /// </summary>
    private float mValue;

    public SubStatObject(float maxStat, string name, string shortName, BaseClass c, CharacterSubStats enumName) : base(maxStat, name, shortName, c)
    {
        // HP gets no minimum, so it can go below zero. SPD gets no cap. The mHasMin and mHasMax
        // flags come from the base class.
        switch (enumName)
        {
            case CharacterSubStats.HP:
                mHasMin = false;
                break;
            case CharacterSubStats.SPD:
                mHasMax = false;
                break;
            default:
                break;
        }

        StatEnum = enumName;
    }

    public override float InjuryModifierValue
    {
        get
        {
            // Holds the penalties summed for this stat as a negative number, which CalculatedValue
            // adds on.
            float total = 0;

            //Pull injuries to apply logic from
            List<InjuryEffectReasonObject> results = InjuriesManager.Instance.HandleLogic(InjuryEnumList, mCharacter);

            //Results
            for (int i = 0; i < results.Count; i++)
            {
                switch (results[i].InjuryEffect.TypeEnum)
                {
                    case InjuryEffectEnum.CritChanceReduced:
                        if (StatEnum == CharacterSubStats.CRIT_CHANCE)
                        {
                            // Amount is a fraction scaled to percentage points, so an Amount of
                            // 0.2 lowers crit chance by 20.
                            float amountCritChance = results[i].InjuryEffect.Amount * 100;
                            total -= amountCritChance;
                        }
                        break;
                    case InjuryEffectEnum.CritDamageReduced:
                        if (StatEnum == CharacterSubStats.CRIT_DAMAGE)
                        {
                            float amountCritDamage = results[i].InjuryEffect.Amount * 100;
                            total -= amountCritDamage;
                        }
                        break;
                    case InjuryEffectEnum.SubStatReduction:
                        // Attribute must equal the enum name exactly, for example "ATK", or the
                        // effect is skipped.
                        if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                        {
                            total -= results[i].InjuryEffect.Amount;
                        }
                        break;
                    case InjuryEffectEnum.SubStatReductionAfterRoundsOfCombat:
                        if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                        {
                            // The penalty grows in steps. With round 7, SecondaryAmount 3, Amount
                            // 5 and TertiaryAmount 8: floor(7/3) is 2 steps, 2 × 5 gives 10, and
                            // the cap lowers that to 8.
                            float numberOfRounds = mCharacter.CurrentCombatRound / results[i].InjuryEffect.SecondaryAmount;
                            total -= Mathf.Min(results[i].InjuryEffect.TertiaryAmount, results[i].InjuryEffect.Amount * Mathf.Floor(numberOfRounds));
                        }
                        break;
                    case InjuryEffectEnum.SubStatPercReduction:
                        if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                        {
                            // This is applied as flat points, not as a share of the stat: an
                            // Amount of 0.15 subtracts 15.
                            float amountPerc = results[i].InjuryEffect.Amount * 100;
                            total -= amountPerc;
                        }
                        break;
                    case InjuryEffectEnum.UnableToSprint:
                        if (mCharacter.CurrentCombatRound <= results[i].InjuryEffect.Amount)
                        {
                            // Returning here throws away every penalty summed so far, not only
                            // this one.
                            return 0;
                        }
                        break;
                }
            }

            return total;
        }
    }


    public override float GearModifierValue
    {
        get
        {
            return mCharacter.Gear.GetSubStatModifier(StatEnum);
        }
    }

    public override float TraitModifierValue
    {
        get
        {
            // Example: traited SPD 11 minus untraited 10 gives 1. For ATK, the rested, fatigue and
            // silence multipliers are applied in both passes.
            return GetValueFromCoreStats(true) - GetValueFromCoreStats(false);
        }
    }

    public override float BaseValue
    {
        get
        {
            switch (StatEnum)
            {
                case CharacterSubStats.HP:
                    // HP leaves gear out here. Every other stat adds the gear modifier into its
                    // base and is floored at zero.
                    return Mathf.Max(0.0f, GetValueFromCoreStats(true));
                default:
                    return Mathf.Max(0.0f, GetValueFromCoreStats(true) + mCharacter.Gear.GetSubStatModifier(StatEnum));
            }
        }
        set
        {
            switch (StatEnum)
            {
                // SPD is stored with no upper bound and also turns mHasMax off. Its only limit is
                // a floor of zero.
                case CharacterSubStats.SPD: //Spd can have no max
                    mHasMax = false;
                    mValue = Mathf.Max(0.0f, value);
                    break;
                case CharacterSubStats.HP:
                case CharacterSubStats.SPIRIT:
                case CharacterSubStats.MOV:
                case CharacterSubStats.SPRINT:
                case CharacterSubStats.FOCUS:
                    // These stats are clamped to the range 0 to MaxStat. With MaxStat 10, writing
                    // 14 stores 10.
                    mValue = Mathf.Min(MaxStat, Mathf.Max(0.0f, value));
                    break;
                // Class-derived stats such as ACCURACY or ATK ignore writes. Their value always
                // comes from GetValueFromCoreStats.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Passing false gives the untraited figure that TraitModifierValue subtracts. Conditions
    /// outside the useTraits blocks apply in both passes.
    /// </summary>
    public float GetValueFromCoreStats(bool useTraits = true)
    {
        switch (StatEnum)
        {
            case CharacterSubStats.SPD:

                // SPD is the only class-derived stat that passes the stored value into the class
                // formula.
                float spd = mCharacter.GetSubStatValBasedOn(CharacterSubStats.SPD, mValue);

                if (useTraits)
                {
                    // The multipliers stack. Sluggish and Hasty together give 0.9 × 1.1 = 0.99.
                    if (mCharacter.HasTrait(CharacterTrait.Sluggish))
                    {
                        spd = spd * 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Hasty))
                    {
                        spd = spd * 1.1f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Nimble))
                    {
                        spd = spd * 1.1f;
                    }
                }

                return spd;

            case CharacterSubStats.MOV:

                float mov = mValue;

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.ShortStature))
                    {
                        mov -= 1;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.LoneWolf))
                    {
                        // This needs a unit placed on a grid cell. Off the grid, LoneWolf changes
                        // nothing.
                        if (mCharacter.StageObject != null && mCharacter.StageObject.Cell != null)
                        {
                            bool allyWithinRange = false;
                            foreach (Cell cell in mCharacter.StageObject.Cell.GetValidCellNeighbours())
                            {
                                // An ally is any unit on a valid neighbouring cell whose IsGoodGuy
                                // matches ours.
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == mCharacter.IsGoodGuy)
                                {
                                    allyWithinRange = true;
                                    break;
                                }
                            }
                        
                            // An adjacent ally costs one move and being alone adds one. Example:
                            // stored 4, ShortStature makes 3, and being alone makes 4.
                            mov += allyWithinRange == true? -1 : +1;
                        }
                    }
                }

                // Movement is rounded and never drops below 1.
                return Utility.RoundToInt(Mathf.Max(1, mov));

            case CharacterSubStats.SPRINT:

                //if we're in dungeon, check the time mod and block if >= sprint
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && 
                    TioDungeons.Instance != null)
                {
                    // This check sits outside useTraits, so both passes return 0 and the trait
                    // modifier for sprint is also 0.
                    if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.WALK_DONT_RUN) || mCharacter.PreventSprintThisTurn)
                    {
                        return 0;
                    }
                }

                float sprint = mValue;

                if (useTraits)
                {
                    // The combat movement lock zeroes sprint only in the traited pass.
                    if (mCharacter.PreventMovingInCombat)
                    {
                        return 0;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Asthmatic))
                    {
                        sprint -= 1;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Swift))
                    {
                        sprint += 1;
                    }
                }

                // Sprint is floored at zero and rounded to a whole number.
                return Utility.RoundToInt(Mathf.Max(0, sprint));

            case CharacterSubStats.HP:
            case CharacterSubStats.SPIRIT:
            case CharacterSubStats.FOCUS:
                // Pool stats are just the rounded stored value; no trait touches them.
                return Utility.RoundToInt(mValue);

            //From Class Stats, Traits, Age, Injuries
            case CharacterSubStats.ACCURACY:

                float acc = mCharacter.GetSubStatValBasedOn(CharacterSubStats.ACCURACY);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.HeavyHanded))
                    {
                        acc -= 10;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Coordinated))
                    {
                        acc += 10;
                    }

                    // Only one sight trait applies: HeightenedSenses beats Blind, and Blind beats
                    // EyeLoss. Example: base 50, HeavyHanded gives 40, Blind × 0.4 gives 16, and
                    // TunnelVision × 1.1 gives 17.6.
                    if (mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                    {
                        acc += 10;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.Blind))
                    {
                        acc *= 0.4f;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.EyeLoss))
                    {
                        acc *= 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.TunnelVision))
                    {
                        acc *= 1.1f;
                    }
                }

                return acc;

            //From Class Stats, Traits, Age, Injuries
            case CharacterSubStats.MENDING:

                float mendingVal = mCharacter.GetSubStatValBasedOn(CharacterSubStats.MENDING);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.HealingHands))
                    {
                        mendingVal += 15;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Pacifist))
                    {
                        // The flat bonus comes before the multiplier, so it is scaled too: 50 + 15
                        // = 65, then × 1.2 = 78.
                        mendingVal *= 1.2f;
                    }
                }

                return mendingVal;

            //From Class Stats, Traits, Skills, Age, Injuries
            case CharacterSubStats.ATK:

                float atk = mCharacter.GetSubStatValBasedOn(CharacterSubStats.ATK);


                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.Reckless))
                    {
                        atk *= 1.2f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Evasive))
                    {
                        atk *= 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.SurvivalInstinct))
                    {
                        if (mCharacter.GetCurStatPercent(CharacterSubStats.HP) <= 0.5f)
                        {
                            atk *= 1.15f;
                        }
                    }

                    if (mCharacter.HasTrait(CharacterTrait.LoneWolf))
                    {
                        if (mCharacter.StageObject != null && mCharacter.StageObject.Cell != null)
                        {
                            bool allyWithinRange = false;
                            foreach (Cell cell in mCharacter.StageObject.Cell.GetValidCellNeighbours())
                            {
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == mCharacter.IsGoodGuy)
                                {
                                    allyWithinRange = true;
                                    break;
                                }
                            }
                            // This is the same adjacency test as MOV: an ally next to us gives ×
                            // 0.9, and being alone gives × 1.1.
                            atk *= allyWithinRange == true ? 0.9f : 1.1f;
                        }
                    }
                }

                //Well rested
                if (mCharacter.AreWeRested(false))
                {
                    atk *= 1.05f;
                }

                //Fatigue
                if (mCharacter.FatigueDays > 0)
                {
                    atk *= 0.9f;
                }

                //Silence
                if (mCharacter.HasDebuff(ResistType.SILENCE))
                {
                    atk *= 0.5f;
                }

                return atk;

            case CharacterSubStats.CRIT_CHANCE:

                float critChance = mCharacter.GetSubStatValBasedOn(CharacterSubStats.CRIT_CHANCE);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.HeavyHanded))
                    {
                        critChance += 10;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.Hasty))
                    {
                        critChance *= 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.KeenEye) &&
                        GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON &&
                        CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive)
                    {
                        // Adds one point per combat round, up to 15: round 4 adds 4 and round 20
                        // adds 15. It applies only during active combat in a dungeon.
                        critChance += Mathf.Min(15, CombatEngineTIO.Instance.NumRounds);
                    }

                    //Increase crit chance if flanked
                    if (mCharacter.HasTrait(CharacterTrait.CorneredBeast))
                    {
                        // Counts only while the unit is on stage and marked as flanked.
                        if (mCharacter.StageObject != null && mCharacter.StageObject.IsFlanked == true)
                            critChance += 15;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.Lethal))
                    {
                        critChance += 10;
                    }
                }


                return critChance;

            case CharacterSubStats.CRIT_DAMAGE:

                float critDmg = mCharacter.GetSubStatValBasedOn(CharacterSubStats.CRIT_DAMAGE);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.Anemic))
                    {
                        critDmg *= 0.9f;
                    }
                }

                return critDmg;

            //From Class Stats, Gear, Skills, Age, Injuries, Traits
            case CharacterSubStats.DEF:

                float def = mCharacter.GetSubStatValBasedOn(CharacterSubStats.DEF);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.Frail))
                    {
                        def -= 10;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.Reckless))
                    {
                        def -= 20;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.Fortitude))
                    {
                        def += 10;
                    }
                }

                return def;

            //From Class Stats, Gear, Skills, Age, Injuries, Traits
            case CharacterSubStats.EVA:

                float eva = mCharacter.GetSubStatValBasedOn(CharacterSubStats.EVA);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.Giant))
                    {
                        eva += 15;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.Sluggish))
                    {
                        eva -= 5;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.SurvivalInstinct))
                    {
                        if (mCharacter.GetCurStatPercent(CharacterSubStats.HP) <= 0.5f)
                        {
                            eva += 10;
                        }
                    }
                    if (mCharacter.HasTrait(CharacterTrait.Evasive))
                    {
                        eva -= 10;
                    }
                    if (mCharacter.HasTrait(CharacterTrait.ShortStature))
                    {
                        eva += 10;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                    {
                        eva += 10;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.Blind))
                    {
                        eva *= 0.4f;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.EyeLoss))
                    {
                        eva *= 0.9f;
                    }

                    // Staggered wipes all evasion, bonuses included, but only in the traited pass.
                    if (mCharacter.HasDebuff(ResistType.STAGGERED))
                    {
                        eva = 0;
                    }
                }

                return eva;

            //From Class Stats, Skills, Age, Traits
            case CharacterSubStats.PER:

                float perception = mCharacter.GetSubStatValBasedOn(CharacterSubStats.PER);

                if (useTraits)
                {
                    if (mCharacter.HasTrait(CharacterTrait.EagleEyes))
                    {
                        perception *= 1.1f;
                    }

                    // Hearing and sight are separate chains, and each applies at most one of its
                    // penalties.
                    if (mCharacter.HasTrait(CharacterTrait.Deaf))
                    {
                        perception *= 0.5f;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.EarLoss))
                    {
                        perception *= 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                    {
                        perception *= 1.1f;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.Blind))
                    {
                        perception *= 0.4f;
                    }
                    else if (mCharacter.HasTrait(CharacterTrait.EyeLoss))
                    {
                        perception *= 0.9f;
                    }

                    if (mCharacter.HasTrait(CharacterTrait.TunnelVision))
                    {
                        perception *= 0.9f;
                    }
                }

                return perception;
        }

        // Reached only for a stat with no case above. Returning 0 still gives callers a number.
        Debug.LogError("Trying to get a sub stat value that isn't being calculated anywhere! This is really bad!");
        return 0;
    }

    public override float CalculatedValue
    {
        get
        {
            // Injury penalties are added after the base calculation. MOV is then kept at 1 or
            // more, and every other stat at 0 or more.
            float total = base.CalculatedValue;
            total += InjuryModifierValue;

            switch (StatEnum)
            {
                case CharacterSubStats.MOV:
                    total = Mathf.Max(1, total);
                    break;
            }

            return Mathf.Max(0.0f, total);
        }
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);

        // The write order of base state, value and enum must match LoadData exactly.
        writer.Write(mValue);

        writer.Write(StatEnum);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        // Reads back in SaveData's order: base state, stored value, then stat enum.
        mValue = reader.Read<float>();

        StatEnum = reader.Read<CharacterSubStats>();
    }
}

public class CoreStatObject : CharacterStatObject
{
    /// <summary>
    /// Matched as a string against each injury effect's Attribute.
    /// </summary>
    public CharacterStats StatEnum { get; private set; }
    /// <summary>
    /// AllCoreStatsReduction hits every core stat, whatever its Attribute says.
    /// </summary>
    private static InjuryEffectEnum[] InjuryEnumList = new InjuryEffectEnum[] { InjuryEffectEnum.CoreStatPercReduction, InjuryEffectEnum.CoreStatReduction, InjuryEffectEnum.CoreStatReductionAfterRoundsOfCombat, InjuryEffectEnum.AllCoreStatsReduction };

    private float mCoreStatValue;

    public CoreStatObject(float maxStat, string name, string shortName, BaseClass c, CharacterStats statEnum) : base(maxStat, name, shortName, c)
    {
        StatEnum = statEnum;
    }

    public override float InjuryModifierValue
    {
        get
        {
            float total = 0;

            // When no InjuriesManager instance exists, the penalty is 0.
            if (InjuriesManager.Instance != null)
            {
                //Pull injuries to apply logic from
                List<InjuryEffectReasonObject> results = InjuriesManager.Instance.HandleLogic(InjuryEnumList, mCharacter);

                //Results
                for (int i = 0; i < results.Count; i++)
                {
                    switch (results[i].InjuryEffect.TypeEnum)
                    {
                        //Affects all core stats equally
                        case InjuryEffectEnum.AllCoreStatsReduction:
                            total -= results[i].InjuryEffect.Amount;
                            break;
                        //Affects one core stat
                        case InjuryEffectEnum.CoreStatReduction:
                            if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                            {
                                total -= results[i].InjuryEffect.Amount;
                            }
                            break;
                        case InjuryEffectEnum.CoreStatPercReduction:
                            if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                            {
                                // Unlike the sub-stat version, this takes a real share of the
                                // stored value: 20 × 0.25 removes 5.
                                total -= mCoreStatValue * results[i].InjuryEffect.Amount;
                            }
                            break;
                        case InjuryEffectEnum.CoreStatReductionAfterRoundsOfCombat:
                            if (StatEnum.ToString() == results[i].InjuryEffect.Attribute)
                            {
                                // Same stepped formula as the sub-stat version: floor of rounds
                                // over SecondaryAmount, times Amount, capped at TertiaryAmount.
                                float numberOfRounds = mCharacter.CurrentCombatRound / results[i].InjuryEffect.SecondaryAmount;
                                total -= Mathf.Min(results[i].InjuryEffect.TertiaryAmount, results[i].InjuryEffect.Amount * Mathf.Floor(numberOfRounds));
                            }
                            break;
                    }
                }
            }

            return total;
        }
    }

    public override float AgeModifierValue
    {
        get
        {
            // Age, gear and traits add nothing to core stats; these overrides fix them at 0.
            return 0;
        }
    }

    public override float GearModifierValue
    {
        get
        {
            return 0;
        }
    }

    public override float TraitModifierValue
    {
        get
        {
            return 0;
        }
    }

    public override float CalculatedValue
    {
        get
        {
            float total = base.CalculatedValue;

            total += AgeModifierValue;
            total += InjuryModifierValue;
            total += GearModifierValue;

            // Core stats never fall below 1, however heavy the injuries.
            return Mathf.Max(1.0f, total);
        }
    }

    public override float BaseValue
    {
        get
        {
            return mCoreStatValue;
        }

        set
        {
            float finalVal = value;

            // The max clamp comes first, then the min. With both flags set, stored values end up
            // between 0 and MaxStat.
            if (mHasMax)
            {
                finalVal = Mathf.Min(MaxStat, finalVal);
            }

            if (mHasMin)
            {
                finalVal = Mathf.Max(0, finalVal);
            }

            mCoreStatValue = finalVal;
        }
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);

        // Same order as SubStatObject: base state, value, enum. LoadData reads them back in this
        // order.
        writer.Write(mCoreStatValue);

        writer.Write(StatEnum);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        mCoreStatValue = reader.Read<float>();

        StatEnum = reader.Read<CharacterStats>();
    }
}
