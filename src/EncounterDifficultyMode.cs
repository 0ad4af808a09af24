/// <summary>
/// EASY is 0, NORMAL 1 and HARD 2; default value is EASY.
/// </summary>
public enum EncounterDifficultyMode
{
	EASY,
	NORMAL,
	HARD
}
