/// <summary>
/// A merchant entry made of tag strings and item strings.
/// </summary>
public class MerchantJsonObject
{
    public string[] Tags;
    
    public string[] Items;
}
