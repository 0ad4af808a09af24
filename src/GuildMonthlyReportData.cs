/*
 * Stores one month of company books. It saves them as a length-prefixed integer ledger, then the
 * per-difficulty completion counts, then the four suggestion lines. The ledger array fixes each
 * field's slot and LoadData maps the slots back by fixed index, so the two must change together.
 */
using System.Collections.Generic;

/// <summary>
/// One month of the company's books: gold in and out by origin, quest counts, and the council's
/// suggestions written when the month closed. Expense figures are stored as positive amounts.
/// </summary>
public class GuildMonthlyReportData
{
    /// <summary>
    /// Length of the per-difficulty list; loading pads shorter lists to this many entries.
    /// </summary>
    public const int NUM_DIFFICULTY_LEVELS = 5;

    public int Month;
    public int Year;

    // income
    public int MissionIncome;
    public int GoldLooted;
    public int GoldStolen;
    public int SoldItemsGold;
    public int MiscIncome;

    // expenses
    public int BroughtToDungeon;
    public int CouncilCosts;
    public int DailyUpkeep;
    public int GoldSpentOnItems;
    public int InfirmaryCosts;
    public int TravelCosts;
    public int MiscExpenses;
    public int SalaryBonusCosts;
    public int SalaryCosts;
    public int BoozeExpenses;

    public int TotalAttemptedQuests;
    public int QuestsCompleted;
    public int QuestsAborted;
    public int QuestsFailed;
    public int GuildPointsEarned;
    /// <summary>
    /// Prefilled with zeros so that counts can be indexed by difficulty from the start.
    /// </summary>
    public List<int> QuestsCompletedAtDifficulty = new List<int>(new int[NUM_DIFFICULTY_LEVELS]);

    public string AdviserSuggestion = "";
    public string BattlemasterSuggestion = "";
    public string EmissarySuggestion = "";
    public string SpymasterSuggestion = "";

    public int TotalGoldIncome
    {
        get { return MissionIncome + GoldLooted + GoldStolen + SoldItemsGold + MiscIncome; }
    }

    public int TotalGoldExpenses
    {
        get
        {
            return BroughtToDungeon + CouncilCosts + DailyUpkeep + GoldSpentOnItems + InfirmaryCosts + TravelCosts
                + MiscExpenses + SalaryBonusCosts + SalaryCosts + BoozeExpenses;
        }
    }

    public int TotalGold
    {
        get { return TotalGoldIncome; }
    }

    public int Profit
    {
        // Example: 500 income against 650 expenses gives -150, which the monthly report reads as
        // losing money.
        get { return TotalGoldIncome - TotalGoldExpenses; }
    }

    private int[] Ledger()
    {
        // This order is the save layout: 22 slots, from Month at index 0 to GuildPointsEarned at
        // index 21. A new field goes at the end here and at the matching index in LoadData.
        return new int[] { Month, Year, MissionIncome, GoldLooted, GoldStolen, SoldItemsGold, MiscIncome, BroughtToDungeon, CouncilCosts,
            DailyUpkeep, GoldSpentOnItems, InfirmaryCosts, TravelCosts, MiscExpenses, SalaryBonusCosts, SalaryCosts, BoozeExpenses,
            TotalAttemptedQuests, QuestsCompleted, QuestsAborted, QuestsFailed, GuildPointsEarned };
    }

    public void SaveData(ES2Writer writer)
    {
        int[] ledger = Ledger();
        writer.Write(ledger.Length);
        for (int i = 0; i < ledger.Length; i++)
        {
            writer.Write(ledger[i]);
        }
        // The list is written with its own count, so its saved length may differ from
        // NUM_DIFFICULTY_LEVELS.
        writer.Write(QuestsCompletedAtDifficulty.Count);
        for (int i = 0; i < QuestsCompletedAtDifficulty.Count; i++)
        {
            writer.Write(QuestsCompletedAtDifficulty[i]);
        }
        writer.Write(AdviserSuggestion);
        writer.Write(BattlemasterSuggestion);
        writer.Write(EmissarySuggestion);
        writer.Write(SpymasterSuggestion);
    }

    public void LoadData(ES2Reader reader)
    {
        // The saved length sizes the array, and the mapping below reads indexes 0 to 21.
        int[] l = new int[reader.Read<int>()];
        for (int i = 0; i < l.Length; i++)
        {
            l[i] = reader.Read<int>();
        }
        Month = l[0]; Year = l[1]; MissionIncome = l[2]; GoldLooted = l[3]; GoldStolen = l[4]; SoldItemsGold = l[5]; MiscIncome = l[6];
        BroughtToDungeon = l[7]; CouncilCosts = l[8]; DailyUpkeep = l[9]; GoldSpentOnItems = l[10]; InfirmaryCosts = l[11];
        TravelCosts = l[12]; MiscExpenses = l[13]; SalaryBonusCosts = l[14]; SalaryCosts = l[15]; BoozeExpenses = l[16];
        TotalAttemptedQuests = l[17]; QuestsCompleted = l[18]; QuestsAborted = l[19]; QuestsFailed = l[20]; GuildPointsEarned = l[21];

        int count = reader.Read<int>();
        QuestsCompletedAtDifficulty = new List<int>();
        for (int i = 0; i < count; i++)
        {
            QuestsCompletedAtDifficulty.Add(reader.Read<int>());
        }
        // Padding to five entries keeps indexing by any difficulty valid when a save holds fewer
        // counts.
        while (QuestsCompletedAtDifficulty.Count < NUM_DIFFICULTY_LEVELS)
        {
            QuestsCompletedAtDifficulty.Add(0);
        }
        AdviserSuggestion = reader.Read<string>();
        BattlemasterSuggestion = reader.Read<string>();
        EmissarySuggestion = reader.Read<string>();
        SpymasterSuggestion = reader.Read<string>();
    }
}
