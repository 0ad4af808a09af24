/// <summary>
/// Six presets numbered 0 to 5; a default zero value means Adventurer.
/// </summary>
public enum DifficultyPresetEnum
{
	Adventurer,
	Mercenary,
	BattleHardened,
	Warlord,
	Emperor,
	Custom
}
