/// <summary>
/// An enum with a single value, left.
/// </summary>
public enum EnemyOffsetSide
{
	left
}
