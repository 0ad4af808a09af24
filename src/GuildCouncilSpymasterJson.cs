/// <summary>
/// Holds the spymaster's description, sex and an array of level values.
/// </summary>
public class GuildCouncilSpymasterJson
{
    public string Description;
    public string Sex;
    public int[] Levels;
}
