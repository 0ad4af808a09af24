/// <summary>
/// Hazards a combat tile can hold.
/// </summary>
public enum HazardsType
{
	Reinforcements,
	FallingRocks,
	FallingArrows
}
