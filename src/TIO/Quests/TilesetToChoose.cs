namespace TIO.Quests
{
    /// <summary>
    /// Which tileset the next stage loads: the running quest's own (the default), the region's
    /// outdoors or the region's town.
    /// </summary>
    public enum TilesetToChoose
    {
        QuestSpecific,
        RegionalOutdoors,
        RegionalTown
    }
}
