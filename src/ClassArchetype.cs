/// <summary>
/// Combat role of a class; NONE is zero and the default.
/// </summary>
public enum ClassArchetype
{
	NONE,
	OFFENSE,
	TANK,
	SUPPORT
}
