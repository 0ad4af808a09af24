/// <summary>
/// Holds the three council seats, and any seat may be empty. After Setup, the seats are driven by
/// world events: each new day runs the daily task of every filled seat, and each month's end
/// charges every filled seat's cost to guild gold. SaveData and LoadData walk the seats in one
/// fixed order (Battlemaster, Emissary, Spymaster), with a presence flag before each seat, so the
/// two methods must change together.
/// </summary>
public class GuildCouncil
{
    public GuildCouncilBattlemaster Battlemaster { get; private set; }
    public GuildCouncilEmissary Emissary { get; private set; }
    public GuildCouncilSpymaster Spymaster { get; private set; }

    private bool mIsSetup;

    public static GuildCouncilBattlemaster CreatePotentialBattlemaster(BaseClass character, int costLevel)
    {
        return new GuildCouncilBattlemaster(character, costLevel);
    }

    public static GuildCouncilEmissary CreatePotentialEmissary(BaseClass character, int costLevel)
    {
        return new GuildCouncilEmissary(character, costLevel);
    }

    public static GuildCouncilSpymaster CreatePotentialSpymaster(BaseClass character, int costLevel)
    {
        return new GuildCouncilSpymaster(character, costLevel);
    }

    public void SetBattlemaster(GuildCouncilBattlemaster battlemaster)
    {
        Battlemaster = battlemaster;
    }

    public void SetMasterEmissary(GuildCouncilEmissary emissary)
    {
        Emissary = emissary;
    }

    public void SetSpymaster(GuildCouncilSpymaster spymaster)
    {
        Spymaster = spymaster;
    }

    public void Setup()
    {
        // Without this guard a second call would subscribe again, so the daily update and the
        // monthly payment would run twice per event.
        if (mIsSetup)
            return;
        mIsSetup = true;
        EventManager.Instance.OnNewDayPassed += DailyUpdate;
        EventManager.Instance.OnEndOfMonth += PayMembers;
    }

    private GuildCouncilMemberBase[] Members()
    {
        // This order fixes the order of SaveData and must match the reads in LoadData; empty seats
        // appear as null.
        return new GuildCouncilMemberBase[] { Battlemaster, Emissary, Spymaster };
    }

    public void DailyUpdate()
    {
        int today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        foreach (GuildCouncilMemberBase member in Members())
        {
            if (member != null)
                member.DailyUpdate(today);
        }
    }

    public void PayMembers()
    {
        foreach (GuildCouncilMemberBase member in Members())
        {
            if (member != null)
                GuildManager.Instance.ModifyGold(-member.CostPerMonth, GuildManager.GoldOriginType.GuildCouncil);
        }
    }

    public void SaveData(ES2Writer writer)
    {
        foreach (GuildCouncilMemberBase member in Members())
        {
            // The flag tells LoadData whether member data follows for this seat.
            writer.Write(member != null);
            if (member != null)
                member.SaveData(writer);
        }
    }

    public void LoadData(ES2Reader reader)
    {
        // Seats are cleared first so that a seat absent from the save does not keep a member from
        // before the load.
        Battlemaster = null;
        Emissary = null;
        Spymaster = null;
        if (reader.Read<bool>())
        {
            Battlemaster = new GuildCouncilBattlemaster();
            Battlemaster.LoadData(reader);
        }
        if (reader.Read<bool>())
        {
            Emissary = new GuildCouncilEmissary();
            Emissary.LoadData(reader);
        }
        if (reader.Read<bool>())
        {
            Spymaster = new GuildCouncilSpymaster();
            Spymaster.LoadData(reader);
        }
    }
}
