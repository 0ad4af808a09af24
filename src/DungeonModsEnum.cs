/// <summary>
/// Thirty-six modifiers numbered 0 to 35 in declaration order, so a default zero value means
/// ExtraCamp; inserting a member shifts every later value, and TutorialTime is last at 35.
/// </summary>
public enum DungeonModsEnum
{
	ExtraCamp,
	TimeDilation,
	PresenceOfGods,
	WealthOfKnowledge,
	Bounty,
	RichVeins,
	AdvancedScouting,
	FootTraffic,
	MagicPotency,
	XP,
	Energized,
	VulnerableFoes,
	MedicinalHerbs,
	PunishingTerrain,
	RelaxedEnemies,
	HighSpirits,
	AetherFormations,
	WildGrowth,
	UnstableEnvironment,
	Gloom,
	CaveIns,
	DeadlyTraps,
	MortalReminder,
	GruelingPath,
	SecurityMeasures,
	LingeringEffects,
	Burden,
	Hunger,
	NoEscape,
	Exhausting,
	HealDampening,
	MagicDampening,
	DeadRising,
	RottingWoods,
	HighWinds,
	TutorialTime
}
