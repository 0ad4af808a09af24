/// <summary>
/// The role a class plays in a party.
/// </summary>
public enum ClassArchetype
{
	NONE,
	OFFENSE,
	TANK,
	SUPPORT
}
