/*
 * Closes a month by stamping the guild's current monthly record with the date. It then picks one
 * suggestion line for the adviser and one for each council seat, based on the status each is in.
 * Suggestions come from per-status lists and go on cooldown when picked.
 */
using System.Collections.Generic;

public static class GuildMonthlyReport
{
    public const int LOW_GOLD = 100;

    public static GuildMonthlyReportData GenerateMonthlyReport()
    {
        GuildManager guild = GuildManager.Instance;
        // The guild's own record is filled in place and also returned.
        GuildMonthlyReportData data = guild.CurrentMonthlyData;
        data.Month = WorldInfo.Instance.CurrentMonth;
        data.Year = WorldInfo.Instance.CurrentYear;

        GuildReportStatus adviser;
        // The first matching case wins: gold of 80 with a positive profit still reports low gold.
        if (guild.Gold < LOW_GOLD)
            adviser = GuildReportStatus.AdviserLowGold;
        else if (data.Profit < 0)
            adviser = GuildReportStatus.AdviserLosingMoney;
        else if (data.QuestsCompleted == 0)
            adviser = GuildReportStatus.AdviserNoQuests;
        else
            adviser = GuildReportStatus.AdviserMakingMoney;
        data.AdviserSuggestion = PickSuggestion(adviser);

        GuildCouncil council = guild.GuildCouncil;
        GuildCouncilBattlemaster bm = council.Battlemaster;
        // Each seat reports missing when it is empty, working when it has a task, and idle
        // otherwise.
        data.BattlemasterSuggestion = PickSuggestion(bm == null ? GuildReportStatus.BattlemasterMissing
            : (bm.CharactersLearningTraits.Count > 0 || bm.CharactersRemovingTraits.Count > 0) ? GuildReportStatus.BattlemasterWorking : GuildReportStatus.BattlemasterIdle);
        GuildCouncilEmissary em = council.Emissary;
        data.EmissarySuggestion = PickSuggestion(em == null ? GuildReportStatus.EmissaryMissing
            : (em.CityWorkingWith != null || em.HouseWorkingWith != null) ? GuildReportStatus.EmissaryWorking : GuildReportStatus.EmissaryIdle);
        GuildCouncilSpymaster sm = council.Spymaster;
        data.SpymasterSuggestion = PickSuggestion(sm == null ? GuildReportStatus.SpymasterMissing
            : (sm.HouseInfiltratedA != null || sm.HouseWorkingAgainst != null) ? GuildReportStatus.SpymasterWorking : GuildReportStatus.SpymasterIdle);

        return data;
    }

    private static string PickSuggestion(GuildReportStatus status)
    {
        List<CouncilSuggestion> suggestions;
        if (!DynamicDataManager.Instance.CouncilSuggestions.TryGetValue(status, out suggestions))
            return "";

        int today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        // Only suggestions off cooldown are candidates; with none left, the line is empty.
        List<CouncilSuggestion> available = suggestions.FindAll(s => s.NextDayAvailable <= today);
        if (available.Count == 0)
            return "";

        CouncilSuggestion pick = available[UnityEngine.Random.Range(0, available.Count)];
        // The chosen suggestion is changed in place, so its cooldown carries into later months.
        pick.NextDayAvailable = today + pick.DelayUntilRepeat;
        return pick.Text;
    }
}
