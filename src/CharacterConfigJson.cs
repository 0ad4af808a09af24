/*
 * Deserialisation shape for a character or boss definition: stats, drops, portrait parts, damage
 * resistances and encounter tuning.
 */
using System.Collections.Generic;

public class CharacterConfigJson
{
    public bool IsBoss;
    public string Name;

    /// <summary>
    /// Each stat default is a two-element array whose first value is not above the second, for
    /// example Health 300 and 400; Speed uses 6 twice.
    /// </summary>
    public int[] Health = new int[2]{ 300, 400};
    
    public int[] Power = new int[2]{ 20, 30};
    
    public int[] Mending = new int[2]{ 20, 30};
    
    public int[] Defense = new int[2]{ 0, 10};
    
    public int[] Evasion = new int[2]{ 0, 5};

    public int[] Accuracy = new int[2]{ 65, 75};
    
    public int[] CriticalChance = new int[2]{ 0, 5};
    
    public int[] Speed = new int[2]{ 6, 6};
    
    public int Move = 3;
    
    public string[] Drops = new string[0];
    
    public string[] ResourceDrop = new string[0];
    
    public string DefaultWeapon = "";
    
    public string[] PortraitApparel = new string[0];
    
    public string[] PortraitFace = new string[0];
    
    public string[] PortraitHead = new string[0];
    
    /// <summary>
    /// Resists, Immunities and Vulnerabilities have no initialiser, so they stay null unless the
    /// data sets them, unlike the empty arrays above.
    /// </summary>
    public string[] Resists;
    public string[] Immunities;
    public string[] Vulnerabilities;
    /// <summary>
    /// These enum lists start empty, and nothing in this class fills them from the string arrays.
    /// </summary>
    public List<ResistType> ResistEnums = new List<ResistType>();
    public List<ResistType> ImmunitieEnums = new List<ResistType>();
    public List<ResistType> VulnerabilitiesEnums = new List<ResistType>();
    public int EncounterValueEliteOverride;
    public int EncounterValueVeteranOverride;
    
    public int EncounterValue = 2;

    public int[] EncounterCap = new int[5]{ 1, 2, 3, 4, 5};
}
