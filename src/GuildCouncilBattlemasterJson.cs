/// <summary>
/// Holds the battlemaster's description, sex and an array of level values.
/// </summary>
public class GuildCouncilBattlemasterJson
{
    public string Description;
    public string Sex;
    public int[] Levels;
}
