/// <summary>
/// Tuning numbers for the realm simulation (resources, raids, revolts, recruits per city), kept as
/// public fields that start with these defaults and that any holder of Data can change.
/// </summary>
public class RealmSimVariablesData
{
	public int MilitaryResourceStartingAmount = 10;
	public float MilitaryResourceLargeCityMax = 150f;
	public float ResourceLostFromRaid = 40f;
	public float WealthLostFromRaid = 200f;
	public int DaysToLastToPutDownRevolt = 60;
	public float FoodResourceLowValue = 50f;
	public float FoodResourceMediumValue = 150f;
	public float WoodResourceLowValue = 30f;
	public float WoodResourceMediumValue = 90f;
	public float StoneResourceLowValue = 30f;
	public float StoneResourceMediumValue = 90f;
	public float IronResourceLowValue = 30f;
	public float IronResourceMediumValue = 90f;
	public int DefaultRecruitsPerCity = 3;
}
