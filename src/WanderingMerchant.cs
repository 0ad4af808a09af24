using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using System.Xml.Serialization;
using TMPro;
using System.Linq;
using TIO.Quests;

/// <summary>
/// Stock for the merchant: the purchasable provisions, with some items that must always be on
/// offer.
/// </summary>
public class WanderingMerchant
{
    /// <summary>
    /// The length argument is not used here. Items is rebuilt on each call, but GuaranteedItems is
    /// never cleared, so repeated calls keep adding to it.
    /// </summary>
    public void InitWanderingMerchant(DungeonLength length)
    {
        Items = new List<Item>(DynamicDataManager.Instance.LootManager.GetPurchasableProvisions());

        foreach (string id in GuaranteedIds)
        {
            GuaranteeItemExists(id);
        }
    }

    /// <summary>
    /// When an item that must be offered is absent, a random stock entry that is not itself
    /// guaranteed is dropped to make room, so the total count stays the same while one is left.
    /// </summary>
    private void GuaranteeItemExists(string id) {
        Item item = Items.Find(d => d.uniqueID == id);
        if (item == null) {
            List<Item> candidates = Items.Where(d => !GuaranteedIds.Contains(d.uniqueID)).ToList();
            if (candidates.Count > 0) {
                Items.Remove(candidates[UnityEngine.Random.Range(0, candidates.Count)]);
            }
            GuaranteedItems.Add(DynamicDataManager.Instance.LootManager.GetCopyOfItem(id));
        }
    }

    public List<Item> GetProvisions() {
        return Items.Concat(GuaranteedItems).ToList();
    }

    List<Item> Items = new List<Item>();
    List<Item> GuaranteedItems = new List<Item>();
    private static readonly string[] GuaranteedIds = { "tio_bandage", "tio_smallHealthPotion", "tio_tools", "tio_Idol" };
}
