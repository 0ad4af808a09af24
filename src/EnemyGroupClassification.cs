/// <summary>
/// NONE is last at 3, so a default zero value is SKELETON.
/// </summary>
public enum EnemyGroupClassification
{
	SKELETON,
	HUMAN,
	ANIMAL,
	NONE
}
