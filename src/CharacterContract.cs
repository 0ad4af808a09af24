/*
 * Tracks a hired character's contract: term length and remaining time in month units, where four
 * units make a year, plus base salary, sign-on bonus and hire date. Displayed salary scales the
 * base by the guild's salary-cost upgrade factor. CalculateBaseSalary derives a starting wage from
 * the character's age, traits, level and the difficulty multiplier. SaveData and LoadData persist
 * the fields in a matching fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterContract {
    public int ContractLength = 30;
    public int RemainingContractTime = 30;

    private int mYearlySalary = 100;

    public int SignOnBonus;

    public int HireDate = -1;

    /// <summary>
    /// Base salary times the guild upgrade salary-cost factor, rounded; the stored base is left
    /// unchanged.
    /// </summary>
    public int YearlySalaryAfterPerks {
        get {
            return Utility.RoundToInt(YearlySalaryBase * GuildManager.Instance.Upgrades.GetSalaryCosts());
        }
    }
    public int YearlySalaryBase {
        get {
            return mYearlySalary;
        }
    }

    public void SetSalary(int amount) {
        mYearlySalary = amount;
    }

    public int RemainingDaysUntilPayment {
        get {
            // Counts the days left in the current 30-day month, adds 30 for each further remaining
            // unit, then wraps at 120. For example, day 10 with 2 units left gives 20 + 30 + 1 =
            // 51.
            return ((30 - WorldInfo.Instance.CurrentDay) + ((RemainingContractTime - 1) * 30) + 1) % 120;
        }
    }

    public string YearlySalaryDisplay {
        get {
            return YearlySalaryAfterPerks + Utility.CoinAbbrev;
        }
    }

    public string ContractMonthsRemainingDisplay {
        get {
            if(RemainingContractTime <= 4) {
                return RemainingContractTime + (RemainingContractTime == 1 ? " month" : " months");
            } else {
                // Integer division already truncates, so 10 units become 2 years with 2 left over,
                // shown as "2 years 2 months".
                int lYearCount = Mathf.FloorToInt(RemainingContractTime / 4);
                int lMonthCount = (RemainingContractTime % 4);

                string lYears = lYearCount + (lYearCount == 1 ? " year" : " years");
                if(lMonthCount == 0) {
                    return lYears;
                } else if(lMonthCount == 4) {
                    return "1 year";
                } else {
                    return lYears + " " + lMonthCount + (lMonthCount == 1 ? " month" : " months");
                }
            }
        }
    }

    /// <summary>
    /// Shows only whole years; terms of four units or fewer display as "0y".
    /// </summary>
    public string ContractMonthsRemainingDisplayShort {
        get {
            if(RemainingContractTime <= 4) {
                return "0y";
            } else {
                int lYearCount = Mathf.FloorToInt(RemainingContractTime / 4);
                int lMonthCount = (RemainingContractTime % 4);

                string lYears = lYearCount + (lYearCount == 1 ? "y" : "y");
                if(lMonthCount == 4) {
                    return "1y";
                } else {
                    return lYears;
                }
            }
        }
    }

    public CharacterContract() {
    }

    public CharacterContract(int length, int salary, int hireDate, int signOnBonus = 0) {
        ContractLength = RemainingContractTime = length;
        mYearlySalary = salary;
        HireDate = hireDate;
        SignOnBonus = signOnBonus;
    }

    public static int CalculateBaseSalary(BaseClass character) {
        // The age contributes half its value, rounded, so age 25 adds about 12 or 13.
        int lAge = Utility.RoundToInt((float)(character.CharacterInfo.GetAge()) * 0.5f);

        int lOther = 0;

        List<CharacterTraitObject> lTraits = character.GetTraits();
        // HeightenedSenses cancels Blind, so Blind's salary modifier is not counted when both
        // traits are present.
        if(lTraits.Find(d => d.TraitEnum == CharacterTrait.HeightenedSenses) != null) {
            lTraits.RemoveAll(d => d.TraitEnum == CharacterTrait.Blind);
        }

        foreach(CharacterTraitObject lTrait in lTraits) {
            int i = DynamicDataManager.Instance.MiscConfigData.GetSalaryModifierForTrait(lTrait.TraitEnum);
            lOther += i;
        }

        // Trait modifiers and the level-based base salary are summed before the difficulty
        // multiplier scales the total.
        lAge += lOther;

        lAge += DynamicDataManager.Instance.MiscConfigData.GetBaseSalary(character.CurrentCharacterLevel);

        return Utility.RoundToInt((float)lAge * SystemsManager.Instance.DifficultyOptions.ContractCostMultiplier);
    }

    public void SaveData(ES2Writer writer) {
        // LoadData must read these fields in exactly this order.
        writer.Write(ContractLength);
        writer.Write(RemainingContractTime);
        writer.Write(mYearlySalary);

        writer.Write(HireDate);
    }

    public void LoadData(ES2Reader reader) {
        ContractLength = reader.Read<int>();
        RemainingContractTime = reader.Read<int>();
        mYearlySalary = reader.Read<int>();

        HireDate = reader.Read<int>();
    }

    public static void ContractExpired(BaseClass bc) {
    }
}
