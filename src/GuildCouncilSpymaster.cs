/*
 * Runs the spymaster seat, which waits a number of days set by Skill, then adds a rumour opinion
 * modifier between two ruling houses in both directions and goes idle. Both houses are saved by id
 * and found again among the active houses on load.
 */
using UnityEngine;

public class GuildCouncilSpymaster : GuildCouncilMemberBase
{
    public const int BASE_TASK_DAYS = 30;

    public SimRulingHouse HouseInfiltratedA;
    public SimRulingHouse HouseWorkingAgainst;
    public int TaskEndDay;

    public GuildCouncilSpymaster()
    {
    }

    public GuildCouncilSpymaster(BaseClass character, int costLevel)
    {
        Init(character, costLevel, DynamicDataManager.Instance.GetRandomSpymaster(costLevel).Description);
    }

    public int GetDaysToDisrupt()
    {
        // Skill 0.5 gives 30 × 0.75 = 22.5, which rounds up to 23 days; Skill 1 gives 15 days.
        return Mathf.Max(1, Mathf.CeilToInt(BASE_TASK_DAYS * (1f - Skill * 0.5f)));
    }

    public void SetHousesToDisrupt(SimRulingHouse a, SimRulingHouse b)
    {
        HouseInfiltratedA = a;
        HouseWorkingAgainst = b;
        // Choosing a new pair replaces any current task and restarts the timer.
        TaskEndDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + GetDaysToDisrupt();
    }

    public override void DailyUpdate(int today)
    {
        if (HouseInfiltratedA == null || HouseWorkingAgainst == null || today < TaskEndDay)
            return;

        // The modifier goes on each house's opinion of the other, indexed by each house's unique
        // id.
        SimHouseDataManager.Instance.HouseRep[HouseInfiltratedA.UNIQUE_ID][HouseWorkingAgainst.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.SpymasterRumor);
        SimHouseDataManager.Instance.HouseRep[HouseWorkingAgainst.UNIQUE_ID][HouseInfiltratedA.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.SpymasterRumor);
        // Clearing the pair makes the effect fire once.
        HouseInfiltratedA = null;
        HouseWorkingAgainst = null;
    }

    public override string GetStatsDescriptionTextForCouncilScreen()
    {
        return GetDaysToDisrupt() + " days to disrupt relations between two houses";
    }

    public override string GetCurrentTaskInfo()
    {
        if (HouseInfiltratedA == null || HouseWorkingAgainst == null)
            return "No current task";
        int daysLeft = Mathf.Max(0, TaskEndDay - WorldInfo.Instance.CurrentDaySinceStartOfTime);
        return "Turning " + HouseInfiltratedA.HouseNameDisplay + " against " + HouseWorkingAgainst.HouseNameDisplay + " (" + daysLeft + " days left)";
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(HouseInfiltratedA != null ? HouseInfiltratedA.UniqueHouseId : "");
        writer.Write(HouseWorkingAgainst != null ? HouseWorkingAgainst.UniqueHouseId : "");
        writer.Write(TaskEndDay);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        string a = reader.Read<string>();
        string b = reader.Read<string>();
        TaskEndDay = reader.Read<int>();
        HouseInfiltratedA = null;
        HouseWorkingAgainst = null;
        // An id that matches no active house leaves that side null, which keeps DailyUpdate from
        // acting.
        foreach (SimRulingHouse house in SimHouseDataManager.Instance.GetActiveHouses())
        {
            if (house.UniqueHouseId == a)
                HouseInfiltratedA = house;
            if (house.UniqueHouseId == b)
                HouseWorkingAgainst = house;
        }
    }
}
