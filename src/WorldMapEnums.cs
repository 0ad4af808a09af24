/// <summary>
/// Enums for world map simulation and dungeon tiles: plot outcomes, tile set themes and tile event
/// icons. The last two end in Total; for tile sets that is 16, with none counted among them.
/// </summary>
public enum SimPlotOutcome
{
	IN_PROGRESS,
	SUCCESS,
	FAILURE,
	PARTIAL_SUCCESS
}

public enum TileSetType
{
	stone,
	monastery,
	sewer,
	crypt,
	prison,
	snowMountain,
	cave,
	plains,
	snow,
	marsh,
	sand,
	cityGreen,
	citySnow,
	fort,
	none,
	dragateRuins,

	Total
}

public enum TileEventIcon
{
	None,
	Boss,
	Combat,
	Entrance,
	Loot,
	LootLocked,
	Mission,
	Npc,
	Reading,
	Secret,
	Shrine,
	Trap,
	VoidBreach,
	FloorUp,
	FloorDown,
	FloorUpDown,
	Hazard,
	Unknown,
	Fortified,
	MapFragment,
	Tracks,
	Mining,
	Runes,
	Unexplored,
	WeakLoot,

	Total
}
