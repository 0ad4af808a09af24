/// <summary>
/// Enums for story and world simulation data: wealth tiers, story triggers, kinds of trade goods,
/// and the kinds of missions that world events generate.
/// </summary>
public enum WealthCategory
{
	Low,
	Medium,
	High
}

/// <summary>
/// Count is 17, the number of triggers before it.
/// </summary>
public enum StoryTriggerEnum
{
	WarBattleDefendersWin,
	WarBattleAttackersWin,

	NewKingCrowned,
	NewQueenCrowned,

	WoodNodeDisputed,
	StoneNodeDisputed,
	IronNodeDisputed,
	FoodNodeDisputed,

	WoodNodeTaken,
	StoneNodeTaken,
	IronNodeTaken,
	FoodNodeTaken,

	CityTakenDuringWar,
	WarNextCityTargetSelected,

	WarEnded,
	WarStarted,
	WarBuildUpPeriod,

	Count
}

public enum TradeGoodTypeEnum
{
	Food,
	Resource,
	Luxury,
	Rare
}

public enum WorldEventsMissionsGeneratedEnum
{
	Voidspawn,
	Blighted,
	Undead,
	Bandits,
	EncroachingWildlife,

	PlagueRelated,
	Sickness,
	FamineRelated,
	SafeguardingShipments,

	PatrollingForBandits,
	Smuggling,
	PatrollingForAttackers,

	War,
	Revolt,
	PreRevolt,
	PostRevolt,
	PreScourge,
	Scourge,
	PostScourge,
	ResourceDispute,
	PreWar,
	Plots,

	ChangeOfRuler,
	CityRebuilding,
	Tournament,

	/// <summary>
	/// These names also appear in WorldEventEffectsOnEncountersGeneratedEnum with different values:
	/// OverworldMerchants is 25 here but 0 there, so a cast between the two enums does not keep the
	/// name.
	/// </summary>
	OverworldMerchants,
	SkirmishEncounters,
	PatrolEncounters,
	DecreaseChanceOfHostileEncounters,
	BanditsSearchingForMedicine,
	BanditsSearchingForFood,
	BordersClosedEvents,
	RefugeeEvents,
	DragonAttackRelated,
	WildlifeEncounters,

	TransportGoods,
	TransportPeople,
	FindItem,
	FindPerson,
	RetrieveStolenGoods,
	Vanguard,
	/// <summary>
	/// None (41) and Any (42) sit among the real kinds, so Count (46) includes them, and
	/// EarthquakeRelated, NobleBanquet and PatrolCity lie above them.
	/// </summary>
	None,
	Any,
	EarthquakeRelated,
	NobleBanquet,
	PatrolCity,
	Count
}
