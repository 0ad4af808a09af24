/// <summary>
/// Raw form of mission location art, with terrain, type and image held as strings.
/// </summary>
public class MissionLocationArtJson
{
    public string[] Terrain;
    public string Type;
    public string Image;
}
