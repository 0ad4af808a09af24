/// <summary>
/// Runtime council suggestion built from its JSON form, with the type string parsed into
/// GuildReportStatus. The constructor does not set NextDayAvailable, so it starts at 0.
/// </summary>
public class CouncilSuggestion
{
    public GuildReportStatus Type;
    public int DelayUntilRepeat;
    public int NextDayAvailable;
    public string Text;

    public CouncilSuggestion(CouncilSuggestionJson c)
    {
        Type = Utility.GetEnumFromString<GuildReportStatus>(c.Type);
        DelayUntilRepeat = c.DelayUntilRepeat;
        Text = c.Text;
    }
}
