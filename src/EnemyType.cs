/// <summary>
/// RANGED is 0, MELEE 1 and HEALER 2; default is RANGED.
/// </summary>
public enum EnemyType
{
	RANGED,
	MELEE,
	HEALER
}
