using System.Collections.Generic;

public class DungeonModData
{
    public DungeonModsEnum ModType;
    public string Name;
    public string Description;
    public bool IsPositive = true;
    public float Value = 0.0f;
    //filters what mods are present in what dungeon type/tileset.
    public TileSetType[] RequiredTileset;

    //util
    public List<TileSetType> GetRequiredTilesets()
    {
        // A null RequiredTileset yields an empty list, so callers can iterate without a null
        // check.
        if (RequiredTileset == null)
        {
            return new List<TileSetType>();
        }
        // Returns a copy, so changing the list leaves RequiredTileset untouched.
        return new List<TileSetType>(RequiredTileset);
    }

    //for things like sifting.
    public bool IsEnabled = true;
}
