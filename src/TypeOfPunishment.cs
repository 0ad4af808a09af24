/// <summary>
/// Punishment outcomes; NONE is 0, so an unset value means no punishment.
/// </summary>
public enum TypeOfPunishment
{
	NONE,
	BANISHMENT,
	IMPRISONMENT,
	EXECUTED
};
