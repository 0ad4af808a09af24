/// <summary>
/// Normal is 0, Veteran 1 and Elite 2; default value is Normal.
/// </summary>
public enum EnemyVariantType
{
	Normal,
	Veteran,
	Elite
}
