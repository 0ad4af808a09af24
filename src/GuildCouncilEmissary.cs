/*
 * Runs the emissary seat, which works on one task at a time to raise the guild's reputation with
 * either a city's citizens or a ruling house. Starting a task clears the other target and sets an
 * end day from Skill and current reputation. The daily update grants the gain once that day
 * arrives and then goes idle. Targets are saved by id and looked up again on load.
 */
using UnityEngine;

public class GuildCouncilEmissary : GuildCouncilMemberBase
{
    public const int BASE_TASK_DAYS = 20;
    public const float TASK_REPUTATION_GAIN = 10f;

    public CityDetails CityWorkingWith;
    public SimRulingHouse HouseWorkingWith;
    public int TaskEndDay;

    public float FactionRepGainBonus
    {
        get { return Skill * 0.5f; }
    }

    public float GoldQuestBonusRate
    {
        get { return Skill * 0.25f; }
    }

    public GuildCouncilEmissary()
    {
    }

    public GuildCouncilEmissary(BaseClass character, int costLevel)
    {
        Init(character, costLevel, DynamicDataManager.Instance.GetRandomEmissary(costLevel).Description);
    }

    private int GetDaysToWork(GuildReputation reputation)
    {
        // Lower reputation makes the task longer. Example: Skill 0.5 and ReputationPercent 0.6
        // give 20 × 0.75 × 0.9 = 13.5, which rounds up to 14 days; the Max keeps the task at one
        // day or more.
        float standing = 1f - reputation.ReputationPercent;
        return Mathf.Max(1, Mathf.CeilToInt(BASE_TASK_DAYS * (1f - Skill * 0.5f) * (0.5f + standing)));
    }

    public int GetDaysToWorkWithCity(CityDetails city)
    {
        return GetDaysToWork(city.CitizenReputationOfGuild);
    }

    public int GetDaysToWorkWithHouse(SimRulingHouse house)
    {
        return GetDaysToWork(house.GuildReputation);
    }

    public void AddCityWorkWith(CityDetails city)
    {
        // Starting a task replaces any current one and restarts the timer.
        HouseWorkingWith = null;
        CityWorkingWith = city;
        TaskEndDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + GetDaysToWorkWithCity(city);
    }

    public void AddHouseWorkWith(SimRulingHouse house)
    {
        CityWorkingWith = null;
        HouseWorkingWith = house;
        TaskEndDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + GetDaysToWorkWithHouse(house);
    }

    public override void DailyUpdate(int today)
    {
        if ((CityWorkingWith == null && HouseWorkingWith == null) || today < TaskEndDay)
            return;

        // Skill 0.5 gives a bonus of 0.25, so the gain is 12.5.
        float gain = TASK_REPUTATION_GAIN * (1f + FactionRepGainBonus);
        if (CityWorkingWith != null)
        {
            CityWorkingWith.CitizenReputationOfGuild.ModifyReputation(gain);
            CityWorkingWith.CitizenReputationOfGuild.DayOfLastAssistance = today;
        }
        else
        {
            HouseWorkingWith.GuildReputation.ModifyReputation(gain);
            HouseWorkingWith.GuildReputation.DayOfLastAssistance = today;
        }
        // Both targets are cleared so that the gain is granted once; TaskEndDay keeps its value.
        CityWorkingWith = null;
        HouseWorkingWith = null;
    }

    public override string GetStatsDescriptionTextForCouncilScreen()
    {
        return "+" + Mathf.RoundToInt(FactionRepGainBonus * 100) + "% Faction Rep Gain Bonus\n+"
            + Mathf.RoundToInt(GoldQuestBonusRate * 100) + "% Quest Gold Bonus";
    }

    public override string GetCurrentTaskInfo()
    {
        // Clamped so that an overdue task shows 0 days left.
        int daysLeft = Mathf.Max(0, TaskEndDay - WorldInfo.Instance.CurrentDaySinceStartOfTime);
        if (CityWorkingWith != null)
            return "Improving relations with " + CityWorkingWith.CityNameDisplay + " (" + daysLeft + " days left)";
        if (HouseWorkingWith != null)
            return "Improving relations with " + HouseWorkingWith.HouseNameDisplay + " (" + daysLeft + " days left)";
        return "No current task";
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        // An empty id is written when there is no target, and LoadData maps it back to null.
        writer.Write(CityWorkingWith != null ? CityWorkingWith.UniqueId : "");
        writer.Write(HouseWorkingWith != null ? HouseWorkingWith.UniqueHouseId : "");
        writer.Write(TaskEndDay);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        string cityId = reader.Read<string>();
        string houseId = reader.Read<string>();
        TaskEndDay = reader.Read<int>();
        CityWorkingWith = cityId != "" ? RealmSimManager.Instance.GetCityDetails(cityId) : null;
        HouseWorkingWith = null;
        // A house id that matches no active house leaves the emissary without a house target.
        foreach (SimRulingHouse house in SimHouseDataManager.Instance.GetActiveHouses())
        {
            if (houseId != "" && house.UniqueHouseId == houseId)
                HouseWorkingWith = house;
        }
    }
}
