/// <summary>
/// Names thirteen report states by prefix: four for the adviser, and three each (missing, idle,
/// working) for the battlemaster, emissary and spymaster.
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
