/// <summary>
/// Holds the emissary's description, sex and an array of level values.
/// </summary>
public class GuildCouncilEmissaryJson
{
    public string Description;
    public string Sex;
    public int[] Levels;
}
