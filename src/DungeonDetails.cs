/*
 * Holds a dungeon's size, floor count and list of lootable entries. Each LootDetails records
 * whether it has been looted and its item id. Loot is added with AddToLootTable and read back by
 * index through GetLoot, with NumLoot as the count.
 */
using System.Collections.Generic;
using UnityEngine;
using static EventManager;
using System;
using TIO;

/// <summary>
/// Starts as not looted with an empty item id.
/// </summary>
public class LootDetails
{
    public bool looted = false;
    public ShortGuid uniqueItemId = ShortGuid.Empty;
}

public class DungeonDetails
{
    private DungeonSize mDungeonSize;
    public DungeonSize Size { get { return mDungeonSize; } }

    private List<LootDetails> mLootableObjects = new List<LootDetails>();
    public int NumLoot { get { return mLootableObjects.Count; } }

    /// <summary>
    /// Defaults to 1 but is always overwritten by the constructor value.
    /// </summary>
    private int mNumFloors = 1;
    public int NumFloors { get { return mNumFloors; } }

    public DungeonDetails(DungeonSize size, int numFloors)
    {
        mDungeonSize = size;
        mNumFloors = numFloors;
    }

    public void AddToLootTable(LootDetails loot)
    {
        mLootableObjects.Add(loot);
    }

    public void GenerateLoot()
    {
        switch(mDungeonSize)
        {
            default:
                break;
            case DungeonSize.SMALL:
                int lootAmountSmall = UnityEngine.Random.Range(2, 5);
                break;
            case DungeonSize.MEDIUM:
                int lootAmountMedium = UnityEngine.Random.Range(4, 7);
                break;
            case DungeonSize.LARGE:
                int lootAmountLarge = UnityEngine.Random.Range(6, 9);
                break;
            case DungeonSize.HUMONGOUS:
                int lootAmountHumongous = UnityEngine.Random.Range(8, 11);
                break;
            case DungeonSize.TINY:
                break;
        }
    }

    /// <summary>
    /// Valid indices run from 0 to NumLoot - 1; any other index makes the list indexer throw.
    /// </summary>
    public LootDetails GetLoot(int index)
    {
        return mLootableObjects[index];
    }

    public void SaveData(ES2Writer writer)
    {
    }

    public void LoadData(ES2Reader reader)
    {
    }
}
