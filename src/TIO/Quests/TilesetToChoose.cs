namespace TIO.Quests
{
	/// <summary>
	/// Which tileset the next dungeon loads into: the quest's own, the region's outdoors or the
	/// region's town.
	/// </summary>
	public enum TilesetToChoose
	{
		QuestSpecific,
		RegionalOutdoors,
		RegionalTown
	}
}
