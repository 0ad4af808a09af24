/// <summary>
/// What a guild hall building is and the level it has reached.
/// </summary>
public class GuildBuildingBaseDetails
{
    public GuildBuildingsType mType;
    public int mCurLevel = 1;
}
