/// <summary>
/// Names three hazard kinds: reinforcements, falling rocks and falling arrows.
/// </summary>
public enum HazardsType
{
	Reinforcements,
	FallingRocks,
	FallingArrows
}
