/// <summary>
/// Deserialisation shape for one city: kingdom, market level, gear and trade slot counts,
/// recruitable classes and neighbours. Resources, Neighbors and ExcludedEvents stay null unless
/// set.
/// </summary>
public class CitiesJson
{
    public string Id;
    public string Name;
    public string Kingdom;
    
    public string MarketCoin = "Low";
    
    public string[] KnownForGear = new string[0];
    
    public int GearSlots = 3;
    
    public int TradeSlots = 3;
    
    public int MiscTradeSlots = 1;
    
    public string[] Resources;
    
    public string[] CommonClassToRecruit = new string[0];
    
    public string[] Neighbors;
    public string[] ExcludedEvents;
    public bool IsCapital;
    public string Codex;
}
