/// <summary>
/// Describes one portrait part: the layer it belongs to, compatible bases and tags.
/// </summary>
public class CharacterPortraitObjectJson
{
    public string Layer;
    
    public string[] CompatibleBase;
    
    public string[] Tags;
}
