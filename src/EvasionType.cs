/// <summary>
/// BLOCK is 0 and DODGE 1, matching Block and Dodge in EvasionSkill.
/// </summary>
public enum EvasionType
{
	BLOCK,
	DODGE
}
