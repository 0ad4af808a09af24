/// <summary>
/// Pairs a guild building type with its current level, which starts at 1.
/// </summary>
public class GuildBuildingBaseDetails
{
    public GuildBuildingsType mType;
    public int mCurLevel = 1;
}
