/// <summary>
/// Bounty levels from LIGHT to SEVERE in ascending order; the payoff and bribe grow with it.
/// </summary>
public enum BountySeverity
{
	LIGHT,
	MEDIUM,
	HIGH,
	SEVERE
}
