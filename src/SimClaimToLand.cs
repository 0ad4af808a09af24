/// <summary>
/// A person's claim to a city (by city id), passed from parents to children.
/// </summary>
public class SimClaimToLand
{
	public string ClaimedArea = "";
}
