/// <summary>
/// Lists what a world event can do to a region: effects on prices, recruits, guards, gear, combat
/// weather and travel; on trade goods; and on the encounters it generates. WorldEventEffects pairs
/// one of the first kind with its float amount.
/// </summary>
public enum WorldEventEffectsEnum
{
	BuyPriceChange,
	SellPriceChange,
	MarketCoinChange,
	RecruitLevel,
	RecruitQuantity,
	RecruitCostChange,
	NoRecruitsAvailable,
	IncreasedGuardPresence,
	ReducedGuardPresence,
	GearQualityChange,
	GearQuantity,
    Unvisitable,
    FiresInCombat,
    RainInCombat,
    SnowInCombat,
    SandInCombat,
    EarthquakesInCombat,
    TravelSpeedChange,
    IncreasedChanceOfBanditEncounters,
    IncreasedChanceOfUndeadEncounters,
    IncreasedChanceOfBlightedEncounters,
    IncreasedChanceOfVoidSpawnEncounters,
    IncreasedChanceOfWildlifeEncounters,
    InnDrinkCostChange,
    InnRestCostChange,
    InfirmaryCostChange,
    InfirmaryUnavailable,
    RandomBuildingUnavailable,
    ChanceOfTravelingMerchant,
    GearRepairCostChange,
    NoUnrelatedMisions
}

public enum WorldEventEffectOnTradeGoodsEnum
{
	CrystalsAvailable,
	GemsAvailable,
	GoldAvailable,
	RareResourceAvailable,
	FoodSellForMore,
	SaltSellForMore,
	SpiceSellForMore,
	AleSellForMore,
	WineSellForMore,
	MeatSellForMore,
	FurSellForMore,
	MedicineSellForMore,
	IronSellForMore,
	NoExportsAvailable,
	AllTradeGoodsSellForMore,

	WoodSellForMore,
	StoneSellForMore,
	RandomTradeGoodsAvailable,
	GoodsQuantity,
	ExportQuantity,

	IronUnavailable,
	ScrapUnavailable,
	FoodUnavailable,
	AleUnavailable,
	WineUnavailable,
	SpiceUnavailable,
	SaltUnavailable,
	MedicineUnavailable,
	WoodUnavailable,
	StoneUnavailable,
	FurUnavailable,
	ClothUnavailable,

	/// <summary>
	/// These three, 32 to 34, come after the Unavailable block, so neither the sell-for-more
	/// members nor the available members form one unbroken range of values.
	/// </summary>
	ScrapSellForMore,
	ClothSellForMore,
	ScrapAvailable,
}

/// <summary>
/// OverworldMerchants is 0 here and the order differs from WorldEventsMissionsGeneratedEnum, so
/// values cannot be carried across between the two enums.
/// </summary>
public enum WorldEventEffectsOnEncountersGeneratedEnum
{
	OverworldMerchants,
	VoidspawnEncounters,
	SkirmishEncounters,
	PatrolEncounters,
	DecreaseChanceOfHostileEncounters,
	BanditsSearchingForMedicine,
	BanditsSearchingForFood,
	GenericBanditEncounters,
    BordersClosedEvents,
    RefugeeEvents,
    DragonAttackRelated,
    UndeadEncounters,
    BlightedEncounters,
    WildlifeEncounters

}

/// <summary>
/// One effect of a world event on its region, with its amount (a multiplier or an addition,
/// depending on the effect).
/// </summary>
public class WorldEventEffects
{
	/// <summary>
	/// A new instance has EffectId set to BuyPriceChange, which is 0, and Value set to 0 until both
	/// are assigned.
	/// </summary>
	public WorldEventEffectsEnum EffectId;
	public float Value;
}
