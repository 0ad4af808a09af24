/// <summary>
/// VICTORY is 0, so a default value reads as VICTORY; RUN is 2.
/// </summary>
public enum EndOfCombatReason
{
	VICTORY,
	DEFEAT,
	RUN
}
