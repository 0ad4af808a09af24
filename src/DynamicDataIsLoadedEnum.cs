/// <summary>
/// InitialData has value 0 and DungeonMods value 23; Count has value 24, the number of members
/// before it, and keeps that match only while it stays last.
/// </summary>
public enum DynamicDataIsLoadedEnum
{
	InitialData,
	WorldMapLoaded,
	HouseDataLoaded,
	AbilityArtLoaded,
	HouseFlagArtLoaded,
	CityArtLoaded,
	ItemArtLoaded,
	PortraitArtLoaded,
	OtherPortraitArtLoaded,
	MissionArtLoaded,
	ArmorLootTablesLoaded,
	OffhandLootTablesLoaded,
	WeaponLootTablesLoaded,
	ConsumableLootTablesLoaded,
	GuildPerksLoaded,
	CityInfoLoaded,
	WorldFactionsLoaded,
	ResourcesLootTablesLoaded,
	ReadableTextLootTablesLoaded,
	WorldEventDataLoaded,
	CodexLoaded,
	ReligionLoaded,
	EnchantmentLootTablesLoaded,
	DungeonMods,
	Count
}
