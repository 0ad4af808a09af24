/*
 * Computes one character sub-stat, chosen by StatEnum, as a CharacterStatObject. The stored raw
 * value mValue goes into GetValueFromCoreStats, which adds tiered upgrade offsets from
 * GetUpgradesOffset and then applies traits, jobs, difficulty and the combat situation. BaseValue
 * and TraitModifierValue are read from that method, and CalculatedValue adds injury reductions and
 * shrine effects on top of the base class result. HP takes its own path: GetMaxHP builds the cap
 * from stat mods, gear, traits and enemy scaling, while TriggerLevelUp and ResetPoints rebuild
 * MaxStat from OriginalValue. SaveData and LoadData write and read mValue and StatEnum after the
 * base data, in the same order.
 */
using System;
using UnityEngine;

public class TioCharacterStatObject : CharacterStatObject
{
    /// <summary>
    /// Injury effect types passed to InjuriesManager.HandleLogic when InjuryModifierValue is built;
    /// the results are filtered against this object's StatEnum there.
    /// </summary>
    private static InjuryEffectEnum[] InjuryEnumList = new InjuryEffectEnum[]
        {
            InjuryEffectEnum.SubStatPercReduction,
            InjuryEffectEnum.SubStatReduction,
            InjuryEffectEnum.SubStatReductionAfterRoundsOfCombat,
            InjuryEffectEnum.CritChanceReduced,
            InjuryEffectEnum.CritDamageReduced
        };

    /// <summary>
    /// Selects which branch every switch in this class takes. It is set in the constructor and
    /// restored by LoadData.
    /// </summary>
    public CharacterEnums.CharacterSubStats StatEnum { get; private set; }
    /// <summary>
    /// Raw stored value before upgrades, traits and gear. The BaseValue setter writes it with
    /// clamping, IncreaseBaseValue writes it without clamping, and GetValueFromCoreStats returns it
    /// unchanged for HP, SPIRIT and FOCUS.
    /// </summary>
    private float mValue;

    /// <summary>
    /// HP gained per upgraded level. TriggerLevelUp and GetUpgradesOffset both use it, so 3
    /// upgraded levels add 3 × 18 = 54.
    /// </summary>
    private int HP_PER_LEVEL = 18;

    /// <summary>
    /// The enum decides which base-class bound flag is cleared: HP clears mHasMin and SPD clears
    /// mHasMax. Every other stat keeps both flags as the base constructor left them.
    /// </summary>
    public TioCharacterStatObject(float maxStat, string name, string shortName, BaseClass c, CharacterEnums.CharacterSubStats enumName) : base(maxStat, name, shortName, c)
    {
        switch (enumName)
        {
            case CharacterEnums.CharacterSubStats.HP:
                this.mHasMin = false;
                break;
            case CharacterEnums.CharacterSubStats.SPD:
                this.mHasMax = false;
                break;
            default:
                break;
        }

        this.StatEnum = enumName;
    }

    /// <summary>
    /// The result is floor((MaxStat + flat bonus) × multiplier) for the HP object, and plain
    /// MaxStat for every other stat.
    /// </summary>
    public override float GetMaxHP()
    {
        //Only calculate this for the HP stat object...
        if (this.StatEnum == CharacterEnums.CharacterSubStats.HP)
        {
            // The flat bonus is the sum of every stat mod's ModNumAmount.
            float flatBonus = 0;
            for (int i = 0; i < StatMods.Count; i++)
            {
                flatBonus += StatMods[i].ModNumAmount;
            }

            // The gear HP modifier is cast to int, so its fraction is dropped before it is added.
            flatBonus += (int)this.mCharacter.Gear.GetSubStatModifier(CharacterEnums.CharacterSubStats.HP);

            float multiplier = 1;

            // The multiplier starts at 1 and multiplies in each percent mod. A mod with
            // ModPercentAmount 0 is skipped so that a flat-only mod does not zero the whole
            // product.
            for (int i = 0; i < StatMods.Count; i++)
            {
                if (StatMods[i].ModPercentAmount != 0)
                {
                    multiplier *= StatMods[i].ModPercentAmount;
                }
            }

            // Trait multipliers stack by multiplication, so FitnessFreak plus Giant gives 1.1 ×
            // 1.15 = 1.265.
            if (this.mCharacter.HasTrait(CharacterTrait.FitnessFreak))
            {
                multiplier *= 1.1f;
            }

            if (this.mCharacter.HasTrait(CharacterTrait.Giant))
            {
                multiplier *= 1.15f;
            }

            if (this.mCharacter.HasTrait(CharacterTrait.FlashInThePan))
            {
                multiplier *= 1.05f;
            }


            //Here we are scaling the HP for enemies based on their "type"
            if (!this.mCharacter.IsGoodGuy)
            {
                // A character that is not a good guy is read as a BaseEnemy so its Variant and
                // boss flags can be checked.
                var enemy = this.mCharacter as BaseEnemy;

                // For Elite, Veteran and Normal variants the multiplier is assigned, not
                // multiplied. That replaces whatever the percent mods and traits built above, and
                // only later factors scale it further.
                switch (enemy.Variant)
                {
                    case EnemyVariantType.Elite:
                        multiplier = DynamicDataManager.Instance.MiscConfigData.EliteHpMod;
                        break;
                    case EnemyVariantType.Veteran:
                        multiplier = DynamicDataManager.Instance.MiscConfigData.VeteranHpMod;
                        break;
                    case EnemyVariantType.Normal:
                        // A difficulty below 1 uses 1. Otherwise the config table is indexed by
                        // difficulty minus 1, so difficulty 2 reads NormalMobHp[1].
                        multiplier = PartyManager.Instance.CurrentDungeonDifficulty < 1 ? 1 : DynamicDataManager.Instance.MiscConfigData.NormalMobHp[PartyManager.Instance.CurrentDungeonDifficulty - 1];
                        break;
                }

                // Boss scaling uses the same difficulty minus 1 index and only applies from
                // difficulty 1 upward.
                if (enemy.IsBoss && PartyManager.Instance.CurrentDungeonDifficulty >= 1)
                {
                    multiplier *= DynamicDataManager.Instance.MiscConfigData.BossStatScaling[PartyManager.Instance.CurrentDungeonDifficulty - 1];
                }


                // An extra 25% on top of variant and boss scaling.
                if (enemy.IsNormalMobTurnedBoss)
                {
                    multiplier *= 1.25f;
                }



                // The Adventurer preset subtracts 0.05 outright rather than scaling, so 1.25
                // becomes 1.2. The EnemyHealth option then multiplies the result.
                if (SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer)
                {
                    multiplier -= 0.05f;
                }

                multiplier *= SystemsManager.Instance.DifficultyOptions.EnemyHealth;
            }

            //Job bonus
            if (this.mCharacter.Job == CharacterJobEnum.Herbalist)
            {
                // The Herbalist bonus is flat, so it is added to flatBonus before the
                // multiplier, and the multiplier scales it too.
                flatBonus += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
            }

            // Worked example: MaxStat 100, flat 10 and multiplier 1.25 give floor(137.5) = 137.
            return Mathf.FloorToInt((this.MaxStat + flatBonus) * multiplier);
        }

        // Non-HP stats return their cap unchanged.
        return this.MaxStat;
    }

    /// <summary>
    /// Sums reductions from the injuries HandleLogic returns for this character. Each injury only
    /// counts when its type targets this stat, so the result is 0 or negative. The exception is the
    /// UnableToSprint case, which returns 0 and drops any sum built so far.
    /// </summary>
    public override float InjuryModifierValue { get
        {
            float modVal = 0;
            var injuryReasonObjs = InjuriesManager.Instance.HandleLogic(InjuryEnumList, this.mCharacter);
            for (int i = 0; i < injuryReasonObjs.Count; i++)
            {
                switch (injuryReasonObjs[i].InjuryEffect.TypeEnum)
                {
                    case InjuryEffectEnum.CritChanceReduced:
                        if (this.StatEnum == CharacterEnums.CharacterSubStats.CRIT_CHANCE)
                        {
                            // The crit reduction Amount is scaled by 100, so an Amount of 0.1
                            // subtracts 10 from crit chance.
                            float modAmount = injuryReasonObjs[i].InjuryEffect.Amount * 100;
                            modVal -= modAmount;
                        }
                        break;
                    case InjuryEffectEnum.CritDamageReduced:
                        if (this.StatEnum == CharacterEnums.CharacterSubStats.CRIT_DAMAGE)
                        {
                            float modAmount = injuryReasonObjs[i].InjuryEffect.Amount * 100;
                            modVal -= modAmount;
                        }
                        break;
                    case InjuryEffectEnum.SubStatReduction:
                        // The match is a string comparison between the enum's name and the
                        // injury's Attribute, so Attribute must spell the enum member exactly.
                        if (this.StatEnum.ToString() == injuryReasonObjs[i].InjuryEffect.Attribute)
                        {
                            modVal -= injuryReasonObjs[i].InjuryEffect.Amount;
                        }
                        break;
                    case InjuryEffectEnum.SubStatReductionAfterRoundsOfCombat:
                        if (this.StatEnum.ToString() == injuryReasonObjs[i].InjuryEffect.Attribute)
                        {
                            // Whole intervals of SecondaryAmount rounds are counted, each is worth
                            // Amount, and the total is capped at TertiaryAmount. For example,
                            // round 7, SecondaryAmount 3, Amount 2 and TertiaryAmount 5 give
                            // floor(2.33) = 2, then 2 × 2 = 4, and min(5, 4) = 4 is subtracted.
                            float amount = this.mCharacter.CurrentCombatRound / injuryReasonObjs[i].InjuryEffect.SecondaryAmount;
                            modVal -= Mathf.Min(injuryReasonObjs[i].InjuryEffect.TertiaryAmount, injuryReasonObjs[i].InjuryEffect.Amount * Mathf.Floor(amount));
                        }
                        break;
                    case InjuryEffectEnum.SubStatPercReduction:
                        if (this.StatEnum.ToString() == injuryReasonObjs[i].InjuryEffect.Attribute)
                        {
                            // The percent reduction uses the same ×100 scaling as the crit cases.
                            float modAmount = injuryReasonObjs[i].InjuryEffect.Amount * 100;
                            modVal -= modAmount;
                        }
                        break;
                    case InjuryEffectEnum.UnableToSprint:
                        // While the current round is at or below Amount, the property returns 0 at
                        // once and discards any reductions already summed.
                        if (this.mCharacter.CurrentCombatRound <= injuryReasonObjs[i].InjuryEffect.Amount)
                        {
                            return 0;
                        }
                        break;
                }
            }

            return modVal;
        } }
    /// <summary>
    /// Gear bonus for this stat, read from the character's gear.
    /// </summary>
    public override float GearModifierValue { get => this.mCharacter.Gear.GetSubStatModifier(this.StatEnum); }
    /// <summary>
    /// Isolates everything gated by useTraits, which means traits, jobs and some position and
    /// combat effects. For example, ATK of 50 without traits and 60 with Reckless gives 10. Effects
    /// applied outside useTraits, such as difficulty accuracy, rest and fatigue, cancel out in the
    /// subtraction.
    /// </summary>
    public override float TraitModifierValue { get => GetValueFromCoreStats(true) - GetValueFromCoreStats(false); }

    public override float BaseValue
    {
        get
        {
            // HP leaves gear out here because gear HP is added inside GetMaxHP instead.
            if (this.StatEnum == CharacterEnums.CharacterSubStats.HP)
            {
                return Mathf.Max(0, GetValueFromCoreStats(true));
            }
            else
            {
                // Other stats add their gear modifier to the traited value, and the sum is floored
                // at 0.
                return Mathf.Max(0, GetValueFromCoreStats(true) + this.mCharacter.Gear.GetSubStatModifier(this.StatEnum));
            }
        }
        set
        {
            // The setter clamps into [0, cap]. HP uses GetMaxHP() as the cap and others use
            // MaxStat, so with MaxStat 20, setting 25 stores 20 and setting -3 stores 0.
            if (this.StatEnum == CharacterEnums.CharacterSubStats.HP)
            {
                this.mValue = Mathf.Min(this.GetMaxHP(), Mathf.Max(0, value));
            }
            else
            {
                this.mValue = Mathf.Min(this.MaxStat, Mathf.Max(0, value));
            }
        }
    }

    /// <summary>
    /// Raises mValue and OriginalValue by the same amount without the setter's clamping, so the two
    /// stay in step.
    /// </summary>
    public override void IncreaseBaseValue(float value)
    {
        this.mValue += value;
        this.OriginalValue = this.OriginalValue + value;
    }

    public override int ResetPoints()
    {
        // For HP, MaxStat is put back to OriginalValue before the base reset, removing the
        // per-level HP that TriggerLevelUp added.
        if (this.StatEnum == CharacterEnums.CharacterSubStats.HP)
        {
            this.MaxStat = this.OriginalValue;
        }
        return base.ResetPoints();
    }

    public override void TriggerLevelUp()
    {
        // The base call runs first, so UpgradedLevel is read below after the base method has
        // changed it.
        base.TriggerLevelUp();

        if (this.StatEnum == CharacterEnums.CharacterSubStats.HP)
        {
            // MaxStat is rebuilt from OriginalValue rather than incremented, so repeated calls do
            // not stack. OriginalValue 100 at level 3 gives 100 + 54 = 154.
            this.MaxStat = this.OriginalValue + (HP_PER_LEVEL * this.UpgradedLevel);
        }
    }

    /// <summary>
    /// Returns the bonus earned from UpgradedLevel. HP, ATK and SPD grow linearly at 18, 2 and 0.5
    /// per level. MENDING, EVA, ACCURACY and CRIT_CHANCE use four tiers: five levels at each of the
    /// first three rates, then the last rate for every level after 15. Any other stat gets 0.
    /// </summary>
    public float GetUpgradesOffset()
    {
        float toReturn = 0;

        switch (this.StatEnum)
        {
            case CharacterEnums.CharacterSubStats.HP:
                toReturn += this.UpgradedLevel * HP_PER_LEVEL;
                break;
            case CharacterEnums.CharacterSubStats.ATK:
                toReturn += this.UpgradedLevel * 2;
                break;
            // MENDING pays 3, 2.5, 2, then 1.5 per level. Level 12 gives 5×3 + 5×2.5 + 2×2 = 31.5.
            case CharacterEnums.CharacterSubStats.MENDING:
                toReturn += Mathf.Min(5, this.UpgradedLevel) * 3;
                int mendingLevelsLeft = Mathf.Max(0, this.UpgradedLevel - 5);
                toReturn += Mathf.Min(5, mendingLevelsLeft) * 2.5f;
                mendingLevelsLeft = Mathf.Max(0, mendingLevelsLeft - 5);
                toReturn += Mathf.Min(5, mendingLevelsLeft) * 2;
                mendingLevelsLeft = Mathf.Max(0, mendingLevelsLeft - 5);
                toReturn += mendingLevelsLeft * 1.5f;
                break;
            // EVA pays 2, 1.5, 1, then 0.5 per level, so level 7 gives 10 + 3 = 13.
            case CharacterEnums.CharacterSubStats.EVA:
                toReturn += Mathf.Min(5, this.UpgradedLevel) * 2;
                int evasionLevelsLeft = Mathf.Max(0, this.UpgradedLevel - 5);
                toReturn += Mathf.Min(5, evasionLevelsLeft) * 1.5f;
                evasionLevelsLeft = Mathf.Max(0, evasionLevelsLeft - 5);
                toReturn += Mathf.Min(5, evasionLevelsLeft) * 1;
                evasionLevelsLeft = Mathf.Max(0, evasionLevelsLeft - 5);
                toReturn += evasionLevelsLeft * 0.5f;
                break;
            // ACCURACY pays 4, 3, then 2 per level for both later tiers. Level 20 gives 20 + 15 +
            // 10 + 10 = 55.
            case CharacterEnums.CharacterSubStats.ACCURACY:
                toReturn += Mathf.Min(5, this.UpgradedLevel) * 4;
                int accuracyLevelsLeft = Mathf.Max(0, this.UpgradedLevel - 5);
                toReturn += Mathf.Min(5, accuracyLevelsLeft) * 3;
                accuracyLevelsLeft = Mathf.Max(0, accuracyLevelsLeft - 5);
                toReturn += Mathf.Min(5, accuracyLevelsLeft) * 2;
                accuracyLevelsLeft = Mathf.Max(0, accuracyLevelsLeft - 5);
                toReturn += accuracyLevelsLeft * 2;
                break;
            // CRIT_CHANCE uses the same tiers as EVA.
            case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
                toReturn += Mathf.Min(5, this.UpgradedLevel) * 2;
                int critLevelsLeft = Mathf.Max(0, this.UpgradedLevel - 5);
                toReturn += Mathf.Min(5, critLevelsLeft) * 1.5f;
                critLevelsLeft = Mathf.Max(0, critLevelsLeft - 5);
                toReturn += Mathf.Min(5, critLevelsLeft) * 1;
                critLevelsLeft = Mathf.Max(0, critLevelsLeft - 5);
                toReturn += critLevelsLeft * 0.5f;
                break;
            case CharacterEnums.CharacterSubStats.SPD:
                toReturn += this.UpgradedLevel * 0.5f;
                break;
            default:
                break;
        }
        return toReturn;
    }

    /// <summary>
    /// This function calculates the value to display on the character sheet and use in combat through the core stat system.
    /// </summary>
    /// <param name="useTraits">Optionally include trait modifiers in the calculation.</param>
    /// <returns>The actual value for use.</returns>
    public float GetValueFromCoreStats(bool useTraits = true)
    {
        switch (this.StatEnum)
        {
            case CharacterEnums.CharacterSubStats.SPD:
                {
                    // SPD starts from the character's own scaling of mValue plus upgrades. Traits
                    // then add or subtract flat amounts.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.SPD, this.mValue) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.HasTrait(CharacterTrait.Marathoner))
                        {
                            val -= 2;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Sluggish))
                        {
                            val -= 2;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Hasty))
                        {
                            val += 3;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Nimble))
                        {
                            val += 2;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Rampup) && CombatEngineTIO.Instance != null)
                        {
                            // Rampup adds the round count minus one, giving nothing in round 1 and
                            // +3 in round 4.
                            val += CombatEngineTIO.Instance.NumRounds - 1;
                        }
                        // LoneWolf needs a placed unit. Any neighbouring unit on the same side
                        // counts as a friend and ends the scan. A friend costs 2 speed, and being
                        // alone grants 2.
                        if (this.mCharacter.HasTrait(CharacterTrait.LoneWolf) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == this.mCharacter.IsGoodGuy)
                                {
                                    hasFriends = true;
                                    break;
                                }
                            }

                            val += hasFriends ? -2 : 2;
                        }
                        if (this.mCharacter.Job == CharacterJobEnum.Pathfinder)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                    }
                    return val;
                }
            case CharacterEnums.CharacterSubStats.MOV:
                {
                    // MOV uses mValue directly instead of GetSubStatValBasedOn. After traits it is
                    // rounded and never drops below 1.
                    var val = this.mValue + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.Job == CharacterJobEnum.Pathfinder)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.ShortStature))
                        {
                            val -= 1;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.LoneWolf) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == this.mCharacter.IsGoodGuy)
                                {
                                    hasFriends = true;
                                    break;
                                }
                            }

                            val += hasFriends ? -1 : 1;
                        }
                    }
                    return Utility.RoundToInt(Mathf.Max(1, val));
                }
            case CharacterEnums.CharacterSubStats.SPRINT:
                {
                    // These dungeon conditions zero SPRINT before useTraits is checked, so the
                    // traited and untraited values are both 0 and TraitModifierValue is 0 as well.
                    if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON
                        && TioDungeons.Instance != null
                        && (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.WALK_DONT_RUN)
                        || this.mCharacter.PreventSprintThisTurn
                        || PartyManager.Instance.HasDungeonMod(DungeonModsEnum.Exhausting)) )
                    {
                        return 0;
                    }
                    
                    var val = this.mValue + GetUpgradesOffset();
                    if (useTraits)
                    {
                        // PreventMovingInCombat is only checked when useTraits is true, so the
                        // untraited value ignores it.
                        if (this.mCharacter.PreventMovingInCombat)
                        {
                            return 0;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Asthmatic))
                        {
                            val -= 1;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Swift))
                        {
                            val += 1;
                        }
                    }
                    // Rounded and floored at 0, so penalties cannot make sprint negative.
                    return Utility.RoundToInt(Mathf.Max(0, val));
                }
            case CharacterEnums.CharacterSubStats.HP:
            case CharacterEnums.CharacterSubStats.SPIRIT:
            case CharacterEnums.CharacterSubStats.FOCUS:
                {
                    // These stats return the stored value unmodified. Their TraitModifierValue is
                    // therefore always 0.
                    return this.mValue;
                }
            case CharacterEnums.CharacterSubStats.ACCURACY:
                {
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.ACCURACY, this.mValue) + GetUpgradesOffset();
                    // The difficulty accuracy bonus applies only to good guys and sits outside
                    // useTraits, so it never shows up in TraitModifierValue.
                    if (SystemsManager.Instance.DifficultyOptions != null && this.mCharacter.IsGoodGuy)
                    {

                        switch (SystemsManager.Instance.DifficultyOptions.DifficultyPreset)
                        {
                            case DifficultyPresetEnum.Adventurer:
                            case DifficultyPresetEnum.Mercenary:
                                {
                                    val += 15f;
                                    break;
                                }
                            case DifficultyPresetEnum.BattleHardened:
                                {
                                    val += 5f;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    if (useTraits)
                    {
                        if (this.mCharacter.Job == CharacterJobEnum.Picklock)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Coordinated))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.HeavyHanded))
                        {
                            val -= 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.TunnelVision))
                        {
                            val += 10;
                        }

                        // The sight traits are exclusive: HeightenedSenses wins over Blind, and
                        // Blind wins over EyeLoss. Blind scales everything added so far, so 50 +
                        // 10 becomes 60 × 0.4 = 24.
                        if (this.mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                        {
                            val += 10;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.Blind))
                        {
                            val *= 0.4f;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.EyeLoss))
                        {
                            val *= 0.9f;
                        }
                    }
                    return val;
                }
            case CharacterEnums.CharacterSubStats.MENDING:
                {
                    // Additive bonuses come before the multipliers, so the job and trait flat
                    // bonuses are scaled too.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.MENDING, this.mValue) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.Job == CharacterJobEnum.FieldMedic)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.HealingHands))
                        {
                            val += 15;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Cannibal))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Pacifist))
                        {
                            val *= 1.2f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.BurdenOfPower))
                        {
                            // BurdenOfPower adds 15% per current debuff, so 3 debuffs give ×1.45.
                            var percAmount = 0.15f * this.mCharacter.CurrentDebuffs.Count;
                            val *= 1 + percAmount;
                        }
                    }

                    // Rest and fatigue apply whatever useTraits is and can combine, giving 1.05 ×
                    // 0.9 = 0.945.
                    if (this.mCharacter.AreWeRested(false))
                    {
                        val *= 1.05f;
                    }
                    if (this.mCharacter.FatigueDays > 0)
                    {
                        val *= 0.9f;
                    }
                    return val;
                }
            case CharacterEnums.CharacterSubStats.ATK:
                {
                    // ATK adds the job bonus first, and every multiplier that follows scales it in
                    // the order written.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.ATK, this.mValue) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.Job == CharacterJobEnum.Miner)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Pacifist))
                        {
                            val *= 0.75f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Reckless))
                        {
                            val *= 1.2f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.FlashInThePan))
                        {
                            val *= 1.05f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Evasive))
                        {
                            val *= 0.9f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.SurvivalInstinct)
                            && this.mCharacter.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.5f)
                        {
                            val *= 1.15f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.LoneWolf) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == this.mCharacter.IsGoodGuy)
                                {
                                    hasFriends = true;
                                    break;
                                }
                            }

                            // LoneWolf changes ATK by ×0.85 when a friend is adjacent and by ×1.15
                            // when the character is alone.
                            val *= hasFriends ? 0.85f : 1.15f;
                        }
                        // For a good guy, any adjacent good-guy unit counts as a friend and stops
                        // the scan. For a character that is not a good guy, every adjacent unit is
                        // counted as an enemy. The ×1.5 applies only when no friend is found and
                        // exactly one unit is counted.
                        if (this.mCharacter.HasTrait(CharacterTrait.Duelist) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            int numEnemies = 0;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null)
                                {
                                    if (this.mCharacter.IsGoodGuy && cell.Unit.CharacterClass.IsGoodGuy)
                                    {
                                        hasFriends = true;
                                        break;
                                    }
                                    else
                                    {
                                        numEnemies++;
                                    }
                                }
                            }

                            if (!hasFriends && numEnemies == 1)
                            {
                                val *= 1.5f;
                            }
                        }
                        if (!this.mCharacter.IsGoodGuy)
                        {
                            if (this.mCharacter.HasTrait(CharacterTrait.DrasticMeasures) && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive)
                            {
                                // +25% per enemy defeated in this encounter, counting at most 4,
                                // so the maximum is ×2.
                                float percAmount = 0.25f * Mathf.Min(4, CombatEngineTIO.Instance.mDefeatedEnemiesInCurrentEncounter.Count);
                                val *= 1 + percAmount;
                            }
                        }

                        if (this.mCharacter.HasTrait(CharacterTrait.BurdenOfPower))
                        {
                            var percAmount = 0.15f * this.mCharacter.CurrentDebuffs.Count;
                            val *= 1 + percAmount;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.AdrenalineRush) && CombatEngineTIO.Instance != null)
                        {
                            // The factor grows 0.3 per round from 0.6 and caps at 3. Round 1 gives
                            // ×0.9, which is a reduction, and the cap is reached at round 8.
                            var percAmount = 0.6f + (0.3f * CombatEngineTIO.Instance.NumRounds);
                            val *= Mathf.Min(3, percAmount);
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Enrage))
                        {
                            // One plus the missing HP fraction, so at 0.25 of HP remaining the
                            // factor is ×1.75.
                            var percAmount = 1 + (1 - this.mCharacter.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP));
                            val *= percAmount;
                        }
                    }

                    if (this.mCharacter.AreWeRested(false))
                    {
                        val *= 1.05f;
                    }
                    if (this.mCharacter.FatigueDays > 0)
                    {
                        val *= 0.9f;
                    }
                    // The SILENCE debuff halves ATK regardless of useTraits.
                    if (this.mCharacter.HasDebuff(ResistType.SILENCE))
                    {
                        val *= 0.5f;
                    }
                    return val;
                }
            case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
                {
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.CRIT_CHANCE, this.mValue) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.HasTrait(CharacterTrait.HeavyHanded))
                        {
                            val += 5;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Overconfidence))
                        {
                            val -= 5;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.TunnelVision))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Hasty))
                        {
                            val -= 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.KeenEye) && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive)
                        {
                            // KeenEye grants +1 per round, up to 15, only during active dungeon
                            // combat.
                            val += Mathf.Min(15, CombatEngineTIO.Instance.NumRounds);
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.CorneredBeast) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.IsFlanked)
                        {
                            val += 15;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Lethal))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.Job == CharacterJobEnum.Scholar)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                    }

                    return val;
                }
            case CharacterEnums.CharacterSubStats.CRIT_DAMAGE:
                {
                    // The Anemic penalty is taken before upgrades are added. Since both steps are
                    // additions, the order does not change the result.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.CRIT_DAMAGE, this.mValue);
                    if (useTraits && this.mCharacter.HasTrait(CharacterTrait.Anemic))
                    {
                        val -= 10;
                    }
                    return val + GetUpgradesOffset();
                }
            case CharacterEnums.CharacterSubStats.DEF:
                {
                    // DEF passes 0 instead of mValue to the character's scaling, so the stored
                    // value plays no part here.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.DEF, 0) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        if (this.mCharacter.Job == CharacterJobEnum.Survivalist)
                        {
                            // The Survivalist job bonus and every trait below are flat additions
                            // to DEF.
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Frail))
                        {
                            val -= 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Reckless))
                        {
                            val -= 20;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Fortitude))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Duelist) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            int numEnemies = 0;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null)
                                {
                                    if (this.mCharacter.IsGoodGuy && cell.Unit.CharacterClass.IsGoodGuy)
                                    {
                                        hasFriends = true;
                                        break;
                                    }
                                    else
                                    {
                                        numEnemies++;
                                    }
                                }
                            }

                            // DEF uses the same Duelist neighbour rule as ATK but adds a flat +10
                            // instead of a multiplier.
                            if (!hasFriends && numEnemies == 1)
                            {
                                val += 10;
                            }
                        }
                    }
                    return val;
                }
            case CharacterEnums.CharacterSubStats.EVA:
                {
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.EVA, this.mValue) + GetUpgradesOffset();

                    if (useTraits)
                    {
                        // These bonuses apply only while an attack of opportunity is in progress
                        // in a dungeon.
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
                        {
                            if(this.mCharacter.CheckForAmuletOfStillness())
                            {
                                val += 50;
                            }

                            var perkObject = GuildManager.Instance.Upgrades.PerksById["avoidance1"];
                            if (perkObject.IsUnlocked)
                            {
                                val += perkObject.ModifierValueA;
                            }
                        }
                        if (this.mCharacter.Job == CharacterJobEnum.Scavenger)
                        {
                            val += DynamicDataManager.Instance.CharacterJobs[this.mCharacter.Job].StatBonus;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Giant))
                        {
                            val -= 15;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.TunnelVision))
                        {
                            val -= 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Overconfidence))
                        {
                            val -= 5;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.SurvivalInstinct) && this.mCharacter.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.5f)
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Sluggish))
                        {
                            val -= 5;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Evasive))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.ShortStature))
                        {
                            val += 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Nimble))
                        {
                            val += 5;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.LoneWolf) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == this.mCharacter.IsGoodGuy)
                                {
                                    hasFriends = true;
                                    break;
                                }
                            }

                            val += hasFriends ? -10 : 10;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                        {
                            val += 10;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.Blind))
                        {
                            val *= 0.4f;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.EyeLoss))
                        {
                            val *= 0.9f;
                        }
                        // STAGGERED forces 0. The later Duelist multiply keeps it at 0, so no
                        // earlier bonus survives.
                        if (this.mCharacter.HasDebuff(ResistType.STAGGERED))
                        {
                            val = 0;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.Duelist) && this.mCharacter.StageObject != null && this.mCharacter.StageObject.Cell != null)
                        {
                            var hasFriends = false;
                            int numEnemies = 0;
                            var cells = this.mCharacter.StageObject.Cell.GetValidCellNeighbours();
                            foreach (var cell in cells)
                            {
                                if (cell.Unit != null)
                                {
                                    if (this.mCharacter.IsGoodGuy && cell.Unit.CharacterClass.IsGoodGuy)
                                    {
                                        hasFriends = true;
                                        break;
                                    }
                                    else
                                    {
                                        numEnemies++;
                                    }
                                }
                            }

                            if (!hasFriends && numEnemies == 1)
                            {
                                val *= 1.2f;
                            }
                        }
                        // The TIRED_EYES time mod zeroes evasion for good guys in a dungeon. It
                        // only applies under useTraits, so the untraited value ignores it.
                        if (this.mCharacter.IsGoodGuy && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && TioDungeons.Instance != null && TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.TIRED_EYES))
                        {
                            return 0;
                        }
                    }

                    return val;
                }
            case CharacterEnums.CharacterSubStats.PER:
                {
                    // PER passes 0 to the character's scaling, like DEF, and upgrades are added on
                    // top.
                    var val = this.mCharacter.GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.PER, 0) + GetUpgradesOffset();
                    if (useTraits)
                    {
                        // Hearing and sight penalties are chosen separately and then multiply
                        // together, so Deaf plus Blind gives ×0.5 × 0.4 = ×0.2.
                        if (this.mCharacter.HasTrait(CharacterTrait.Deaf))
                        {
                            val *= 0.5f;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.EarLoss))
                        {
                            val *= 0.9f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.HeightenedSenses))
                        {
                            val *= 1.1f;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.Blind))
                        {
                            val *= 0.4f;
                        }
                        else if (this.mCharacter.HasTrait(CharacterTrait.EyeLoss))
                        {
                            val *= 0.9f;
                        }
                        if (this.mCharacter.HasTrait(CharacterTrait.TunnelVision))
                        {
                            val *= 0.9f;
                        }
                    }
                    return val;
                }
            default:
                // A stat with no branch logs an error and falls through to return 0.
                Debug.LogError("Trying to get a sub stat value that isn't being calculated anywhere! This is really bad!");
                break;
        }

        return 0;
    }

    public override float CalculatedValue { get
        {
            // The injury reduction is added to the base class result before the shrine
            // multipliers, so those multipliers also scale the reduction.
            var val = base.CalculatedValue;
            val += this.InjuryModifierValue;

            switch (this.StatEnum)
            {
                case CharacterEnums.CharacterSubStats.ATK:
                    // The ATK buff and debuff shrine multipliers are checked independently and can
                    // both apply.
                    if (PartyManager.Instance.HasShrineReward(ShrineReward.atkBuff))
                    {
                        val *= PartyManager.Instance.ShrineRewardValue(ShrineReward.atkBuff);
                    }
                    if (PartyManager.Instance.HasShrineReward(ShrineReward.atkDebuff))
                    {
                        val *= PartyManager.Instance.ShrineRewardValue(ShrineReward.atkDebuff);
                    }
                    break;
                case CharacterEnums.CharacterSubStats.MOV:
                    // Marathoner gives MOV +2 here, while GetValueFromCoreStats subtracts 2 from
                    // SPD for the same trait. MOV is then held at 1 or more.
                    if (this.mCharacter.HasTrait(CharacterTrait.Marathoner))
                    {
                        val += 2;
                    }
                    val = Mathf.Max(1, val);
                    break;
            }

            // Every stat is floored at 0 last.
            return Mathf.Max(0, val);
        } }

    public override void SaveData(ES2Writer writer)
    {
        // Base data is written first, then mValue, then StatEnum. LoadData must read them back in
        // exactly this order.
        base.SaveData(writer);
        writer.Write(this.mValue);
        writer.Write(this.StatEnum);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        this.mValue = reader.Read<float>();
        // StatEnum is restored from the save, so it replaces the value set by the constructor.
        this.StatEnum = reader.Read<CharacterEnums.CharacterSubStats>();
    }
}
