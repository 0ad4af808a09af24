/// <summary>
/// Block is 0 and Dodge 1, the same values as BLOCK and DODGE.
/// </summary>
public enum EvasionSkill
{
	Block,
	Dodge
}
