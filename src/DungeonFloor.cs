/*
 * Stores one dungeon floor: a grid of tiles, the list of occupied ones, the starting location, the
 * tileset and naming data. SaveData writes only the occupied tiles, then the floor fields.
 * LoadData rebuilds the grid by placing each tile it reads at that tile's own x and y.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonFloor
{
    public TileObject StartingTile
    {
        // The stored Vector2 is truncated to ints to index the grid.
        get { return mTileGrid[(int)mStartingTileLoc.x, (int)mStartingTileLoc.y]; }
    }

    public TilesetDetails TileSettingsDetails
    {
        get { return TileEngineHelper.Instance.GetTilesetDetails(mTileSetType); }
    }

    public TileObject[,] mTileGrid;

    public List<TileObject> mOccupiedTiles = new List<TileObject>();

    //floor level information
    public Vector2 mStartingTileLoc;
    public TileSetType mTileSetType;

    public string Theme = "Basic";

    public string FloorName;

    public int numCombatEncounters = 3;

    public void SaveData(ES2Writer writer)
    {
        writer.Write(mOccupiedTiles.Count);

        for (int i = 0; i < mOccupiedTiles.Count; i++)
        {
            mOccupiedTiles[i].SaveData(writer);
        }

        writer.Write(mStartingTileLoc);
        writer.Write(mTileSetType);

        writer.Write(numCombatEncounters);

        writer.Write(FloorName);

        writer.Write(Theme);

    }

    public void LoadData(ES2Reader reader)
    {
        // A fresh grid is allocated on each load; cells with no saved tile stay null.
        mTileGrid = new TileObject[TioDungeons.MAPSIZEX, TioDungeons.MAPSIZEY];
        int count = reader.Read<int>();

        for (int i = 0; i < count; i++)
        {
            TileObject tempTile = new TileObject();
            tempTile.LoadData(reader);
            mTileGrid[tempTile.x, tempTile.y] = tempTile;
            mOccupiedTiles.Add(tempTile);
        }

        mStartingTileLoc = reader.Read<Vector2>();
        mTileSetType = reader.Read<TileSetType>();

        numCombatEncounters = reader.Read<int>();

        FloorName = reader.Read<string>();

        Theme = reader.Read<string>();
    }
}
