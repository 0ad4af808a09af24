/// <summary>
/// One party modifier record with text, enum, tier and camp-time thresholds, and an int IsPositive.
/// MaxTimes defaults to 1 and Weight to 100.
/// </summary>
public class TimePartyModifier
{
    public string Mod;
    public string Image;
    public TimePartyModEnum ModEnum;
    
    public int MinTimeSinceCamp;
    
    public int MinTier;
    
    public int MaxTimes = 1;
    
    public int IsPositive;
    public string Description;
    public string Name;
    public string PlainText;
    public float Value;
    
    public bool Enabled = true;

    public float Weight = 100;
}
