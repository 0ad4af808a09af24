/*
 * Lists where a quest's tileset comes from: quest specific, regional outdoors or regional town.
 */
namespace TIO.Quests
{
	public enum TilesetToChoose
	{
		QuestSpecific,
		RegionalOutdoors,
		RegionalTown
	}
}
