/*
 * Holds game tuning data as public fields, mostly arrays of ints, floats and strings, plus two
 * salary lookups that read some of them. GetBaseSalary picks a per-level entry from
 * BaseSalaryPerLevel. GetSalaryModifierForTrait matches a trait's name against twenty-two string
 * lists, each paired with an int modifier of the same suffix. Apart from three initialized ints,
 * every field starts at zero or null, so the arrays these methods read must be filled in before
 * either method is called.
 */
using System.Linq;
using UnityEngine;

public class MiscConfigData
{
    /// <summary>
    /// Clamps only the top end: with five entries and level 7, Mathf.Min(4, 7) gives index 4, so
    /// every level past the table reuses its last salary. A negative level is not clamped, so
    /// callers must pass zero or more.
    /// </summary>
    public int GetBaseSalary(int level)
    {
        return this.BaseSalaryPerLevel[Mathf.Min(this.BaseSalaryPerLevel.Length - 1, level)];
    }

    public int GetSalaryModifierForTrait(CharacterTrait trait)
    {
        // The trait is compared by its enum member name, so config lists must spell names exactly
        // as the CharacterTrait members do, including case.
        string trait2 = trait.ToString();
        // Lists are tested in a fixed order and the first match wins: all eleven positive lists
        // come before any negative list, so a trait listed in both Positive1 and Negative3 gets
        // SalaryModifiersPositive1. Enumerable.Contains throws on a null list, so every list
        // checked before a match must be set.
        if (this.SalaryTraitModifiersPositive1.Contains(trait2))
        {
            return this.SalaryModifiersPositive1;
        }
        if (this.SalaryTraitModifiersPositive2.Contains(trait2))
        {
            return this.SalaryModifiersPositive2;
        }
        if (this.SalaryTraitModifiersPositive3.Contains(trait2))
        {
            return this.SalaryModifiersPositive3;
        }
        if (this.SalaryTraitModifiersPositive4.Contains(trait2))
        {
            return this.SalaryModifiersPositive4;
        }
        if (this.SalaryTraitModifiersPositive5.Contains(trait2))
        {
            return this.SalaryModifiersPositive5;
        }
        if (this.SalaryTraitModifiersPositive6.Contains(trait2))
        {
            return this.SalaryModifiersPositive6;
        }
        if (this.SalaryTraitModifiersPositive7.Contains(trait2))
        {
            return this.SalaryModifiersPositive7;
        }
        if (this.SalaryTraitModifiersPositive8.Contains(trait2))
        {
            return this.SalaryModifiersPositive8;
        }
        if (this.SalaryTraitModifiersPositive9.Contains(trait2))
        {
            return this.SalaryModifiersPositive9;
        }
        if (this.SalaryTraitModifiersPositive10.Contains(trait2))
        {
            return this.SalaryModifiersPositive10;
        }
        if (this.SalaryTraitModifiersPositive11.Contains(trait2))
        {
            return this.SalaryModifiersPositive11;
        }
        // Negative lists are reached only when no positive list names the trait.
        if (this.SalaryTraitModifiersNegative1.Contains(trait2))
        {
            return this.SalaryModifiersNegative1;
        }
        if (this.SalaryTraitModifiersNegative2.Contains(trait2))
        {
            return this.SalaryModifiersNegative2;
        }
        if (this.SalaryTraitModifiersNegative3.Contains(trait2))
        {
            return this.SalaryModifiersNegative3;
        }
        if (this.SalaryTraitModifiersNegative4.Contains(trait2))
        {
            return this.SalaryModifiersNegative4;
        }
        if (this.SalaryTraitModifiersNegative5.Contains(trait2))
        {
            return this.SalaryModifiersNegative5;
        }
        if (this.SalaryTraitModifiersNegative6.Contains(trait2))
        {
            return this.SalaryModifiersNegative6;
        }
        if (this.SalaryTraitModifiersNegative7.Contains(trait2))
        {
            return this.SalaryModifiersNegative7;
        }
        if (this.SalaryTraitModifiersNegative8.Contains(trait2))
        {
            return this.SalaryModifiersNegative8;
        }
        if (this.SalaryTraitModifiersNegative9.Contains(trait2))
        {
            return this.SalaryModifiersNegative9;
        }
        if (this.SalaryTraitModifiersNegative10.Contains(trait2))
        {
            return this.SalaryModifiersNegative10;
        }
        if (this.SalaryTraitModifiersNegative11.Contains(trait2))
        {
            return this.SalaryModifiersNegative11;
        }
        // A trait absent from all twenty-two lists adds nothing, so 0 is returned rather than an
        // error.
        return 0;
    }

    public float[] XpMultiplier;

    public int[] CombatPoints;

    public int[] CombatPointsReservedForElites;

    public int CombatPointsPrologue;

    public float ElitePointMultiplier;

    public float OverworldPointsMultiplier;

    public int[] BossPointsIncrease;

    public float[] BossStatScaling;

    /// <summary>
    /// Only this field and the two event counts below have initializers, giving 50, 10 and 6; every
    /// other field stays at zero, or null for arrays, until assigned.
    /// </summary>
    public int BossRandomEnchantmentChance = 50;

    public int MediumDungeonEvents = 10;

    public int ShortDungeonEvents = 6;

    public float EasyDifficultyMultiplier;

    public float MediumDifficultyMultiplier;

    public float HardDifficultyMultiplier;

    public int[] EnemiesPerEncounterUpfront;

    public int[] EnemiesPerReinforcement;

    public int[] FirstReinforcementsRound;

    public int[] RoundsBetweenReinforcements;

    public int[] OverworldExtraEnemiesPerEncounterUpFront;

    public int[] EnemiesPerEncounterUpfrontReduced;

    public int EnemyTracksRange;

    /// <summary>
    /// Each SalaryModifiersPositiveN or NegativeN value is what GetSalaryModifierForTrait returns
    /// for a trait found in the SalaryTraitModifiers list with the same sign word and number;
    /// nothing here forces the value's actual sign.
    /// </summary>
    public int SalaryModifiersPositive1;

    public int SalaryModifiersPositive2;

    public int SalaryModifiersPositive3;

    public int SalaryModifiersPositive4;

    public int SalaryModifiersPositive5;

    public int SalaryModifiersPositive6;

    public int SalaryModifiersPositive7;

    public int SalaryModifiersPositive8;

    public int SalaryModifiersPositive9;

    public int SalaryModifiersPositive10;

    public int SalaryModifiersPositive11;

    public int SalaryModifiersNegative1;

    public int SalaryModifiersNegative2;

    public int SalaryModifiersNegative3;

    public int SalaryModifiersNegative4;

    public int SalaryModifiersNegative5;

    public int SalaryModifiersNegative6;

    public int SalaryModifiersNegative7;

    public int SalaryModifiersNegative8;

    public int SalaryModifiersNegative9;

    public int SalaryModifiersNegative10;

    public int SalaryModifiersNegative11;

    /// <summary>
    /// These are the trait-name lists tested by GetSalaryModifierForTrait; a name placed in several
    /// lists only ever gets the modifier of the first one in its check order.
    /// </summary>
    public string[] SalaryTraitModifiersPositive1;

    public string[] SalaryTraitModifiersPositive2;

    public string[] SalaryTraitModifiersPositive3;

    public string[] SalaryTraitModifiersPositive4;

    public string[] SalaryTraitModifiersPositive5;

    public string[] SalaryTraitModifiersPositive6;

    public string[] SalaryTraitModifiersPositive7;

    public string[] SalaryTraitModifiersPositive8;

    public string[] SalaryTraitModifiersPositive9;

    public string[] SalaryTraitModifiersPositive10;

    public string[] SalaryTraitModifiersPositive11;

    public string[] SalaryTraitModifiersNegative1;

    public string[] SalaryTraitModifiersNegative2;

    public string[] SalaryTraitModifiersNegative3;

    public string[] SalaryTraitModifiersNegative4;

    public string[] SalaryTraitModifiersNegative5;

    public string[] SalaryTraitModifiersNegative6;

    public string[] SalaryTraitModifiersNegative7;

    public string[] SalaryTraitModifiersNegative8;

    public string[] SalaryTraitModifiersNegative9;

    public string[] SalaryTraitModifiersNegative10;

    public string[] SalaryTraitModifiersNegative11;

    /// <summary>
    /// GetBaseSalary reads this with index = min(Length - 1, level); it must hold at least one
    /// entry, since an empty array gives index -1.
    /// </summary>
    public int[] BaseSalaryPerLevel;

    public string[] NamedGearPowerPre;

    public string[] NamedGearPowerPost;

    public string[] NamedGearAccPre;

    public string[] NamedGearAccPost;

    public string[] NamedGearDefPre;

    public string[] NamedGearDefPost;

    public string[] NamedGearSpeedPre;

    public string[] NamedGearSpeedPost;

    public string[] NamedGearCritChancePost;

    public string[] NamedGearCritChancePre;

    public string[] NamedGearEvaPost;

    public string[] NamedGearEvaPre;

    public string[] NamedGearMendingPost;

    public string[] NamedGearMendingPre;

    public string[] NamedGearMovePre;

    public string[] NamedGearMovePost;

    public float[] NormalMobAtk;

    public float[] NormalMobHp;

    public float[] NormalMobDef;

    public float EliteAtkMod;

    public float EliteMendingMod;

    public float EliteDefMod;

    public float EliteHpMod;

    public float VeteranAtkMod;

    public float VeteranMendingMod;

    public float VeteranDefMod;

    public float VeteranHpMod;

    public int[] CombatPointsReservedForVeterans;

    public float VeteranPointMultiplier;

    public int ContractGoldShort;

    public int ContractGoldMedium;

    public int ContractGoldLong;

    public int ContractGoldSkull1;

    public int ContractGoldSkull2;

    public int ContractGoldSkull3;

    public int ContractGoldSkull4;

    public int ContractGoldSkull5;

    public int ContractGoldNoble;
}
