/// <summary>
/// Bounty levels in order; the value indexes the cost and chance tables.
/// </summary>
public enum BountySeverity
{
	LIGHT,
	MEDIUM,
	HIGH,
	SEVERE
}
