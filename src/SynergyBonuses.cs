/// <summary>
/// Party synergy bonuses valued 0 to 23, with no count member, so their number has to come from
/// Enum.GetValues.
/// </summary>
public enum SynergyBonuses
{
	AvoidTraps,
	AffinityBonus,
	MaxHpUp,
	SecretFindChanceUp,
	ExtraHealingItems,
	GuildLoyaltyGainUp,
	ExplorationGold,
	MerchantCostDown,
	SkillSpiritCostDown,
	CombatTimeReduced,
	CampingTimeReduced,
	EnvironmentHazardDmgDown,
	MovementTimeReduced,
	SpiritRegenUp,
	WaitingInCombatEvadeUp,
	ScoutingTimeDown,
	GoldFindUp,
	DiscoverRandomTiles,
	FirstActionInCombatCost0Spirit,
	RestoreHpFromKills,
	XpIncreased,
	InjuriesSustainedRecoverFaster,
	AdjacentTileEventsShown,
	HealFirstCharacterKnockedDown,
}
