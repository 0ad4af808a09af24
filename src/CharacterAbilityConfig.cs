/// <summary>
/// Runtime ability settings built from the JSON form. The constructor copies every field across and
/// turns the damage type text into a ResistType.
/// </summary>
public class CharacterAbilityConfig
{
    public string Character = "";
    public string UniqueId = "";
    public string AbilityName = "";
    public string Description = "";
    public ResistType DmgType = ResistType.NONE;
    public float DmgValue = 1f;
    public float BaseValue = 1f;
    public int Charges = 6;
    public int Range = 1;

    public CharacterAbilityConfig(CharacterAbilityConfigJson json)
    {
        Character = json.Character;
        UniqueId = json.UniqueId;
        AbilityName = json.AbilityName;
        Description = json.Description;
        DmgValue = json.DmgValue;
        Charges = json.Charges;
        Range = json.Range;
        BaseValue = json.BaseValue;
        // The JSON form holds the damage type as a string, so here it is parsed into the
        // ResistType enum and replaces the NONE default.
        DmgType = Utility.GetEnumFromString<ResistType>(json.DmgType);
    }
}
