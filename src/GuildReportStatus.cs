/// <summary>
/// What a council member reports on in the monthly report; each status has its own list of
/// suggestions in Guild/GuildCouncil/monthlyReportSuggestions.json.
/// </summary>
public enum GuildReportStatus
{
    AdviserLowGold,
    AdviserLosingMoney,
    AdviserMakingMoney,
    AdviserNoQuests,
    BattlemasterMissing,
    BattlemasterIdle,
    BattlemasterWorking,
    EmissaryMissing,
    EmissaryIdle,
    EmissaryWorking,
    SpymasterMissing,
    SpymasterIdle,
    SpymasterWorking
}
