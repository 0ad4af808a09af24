/// <summary>
/// State of a city in the realm simulation. NORMAL is zero and the default.
/// </summary>
public enum CityStatus
{
	NORMAL,
	REVOLTING,
	DESTROYED
}
