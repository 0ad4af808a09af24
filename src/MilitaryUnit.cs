/// <summary>
/// One garrison unit of a city. Every unit stands for Amount soldiers; Strength scales it.
/// </summary>
public class MilitaryUnit
{
	/// <summary>
	/// Soldiers (and wealth to raise them) that one unit represents.
	/// </summary>
	public const float Amount = 5f;

	public float Strength = 1f;
	public string CityId = "";
}
