/// <summary>
/// Runtime art for a mission location: sprite and name, location type, an id and terrain types.
/// </summary>
public class MissionLocationArt
{
    public DynamicArt Art;
    public MissionLocationEnum Type;
    public string Id;
    public WorldMapTerrainType[] Terrain;
}
