/// <summary>
/// NONE has value 8, not 0, so a default zero means CLOSEST_AVAILABLE; WEALDEN_1 to WEALDEN_5 hold
/// 18 to 22.
/// </summary>
public enum FindDungeonLocation
{
	CLOSEST_AVAILABLE,
	RANDOM_IN_REGION,
	RANDOM_IN_COUNTY,
	TOTAL_RANDOM,
	NEIGHBORING_REGION,
	IN_CITY,
	LITHUS,
	RIVAL_HOUSE,
	NONE,
	TERRAIN_GRASS,
	TERRAIN_SAND,
	TERRAIN_SNOW,
	TERRAIN_MARSH,
	ON_PATH,
	SCOURGE_CITY,
	CAMPAIGN_WAR_HOUSE,
	RANDOM_IN_REGION_NOT_CURRENT_COUNTY,
	BLACK_SKULL_FORT,
	WEALDEN_1,
	WEALDEN_2,
	WEALDEN_3,
	WEALDEN_4,
	WEALDEN_5
}
