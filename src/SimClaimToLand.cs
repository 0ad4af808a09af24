/// <summary>
/// Names one claimed area, which RulerPerson stores and restores as a string.
/// </summary>
public class SimClaimToLand
{
	public string ClaimedArea = "";
}
