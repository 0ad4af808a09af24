/// <summary>
/// Raw deserialisation shape for one ability, with the damage type held as text. Its field
/// initialisers give the same defaults as CharacterAbilityConfig.
/// </summary>
public class CharacterAbilityConfigJson
{
    public string Character = "";
    
    public string UniqueId = "";
    
    public string AbilityName = "";
    
    public string Description = "";
    
    public string DmgType = "";
    
    public float DmgValue = 1f;
    
    public int Charges = 6;
    
    public string DmgStat = "";

    public int Range = 1;

    public float BaseValue = 1f;
}
