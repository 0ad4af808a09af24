/// <summary>
/// The side of the grid that an enemy is placed from.
/// </summary>
public enum EnemyOffsetSide
{
	left
}
