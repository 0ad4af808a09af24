/// <summary>
/// Unit record with a strength that defaults to 1, tied to a city by ID.
/// </summary>
public class MilitaryUnit
{
	public const float Amount = 5f;

	public float Strength = 1f;
	public string CityId = "";
}
