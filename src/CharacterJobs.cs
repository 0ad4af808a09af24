/// <summary>
/// Data record for one job: its text, the stat it boosts and by how much, its enum form and three
/// numeric values.
/// </summary>
public class CharacterJobs
{
    public string Name;
    
    public string Description;
    
    public string Job;

    public string Stat;

    public float StatBonus;

    public CharacterJobEnum JobEnum;

    public string[] BonusDescriptions;
    
    public float Value;

    public float Value2;

    public float Value3;
}
