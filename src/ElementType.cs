/// <summary>
/// Four elements numbered 0 to 3; a default zero value means FIRE.
/// </summary>
public enum ElementType
{
	FIRE,
	WATER,
	Air,
	Blast
}
