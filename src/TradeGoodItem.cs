/*
 * Extends Item with trade-good data: which resource it is, its kind, a buy-price multiplier and
 * whether it is a generic drop. The parameterless constructor leaves IsGenericDrop false and the
 * multiplier at 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeGoodItem : Item
{
    public ResourceId TradeGood;
    public TradeGoodTypeEnum TradeGoodType;
    public float PriceMultiplier = 1f;
    public bool IsGenericDrop;

    public TradeGoodItem()
        : base()
    {
    }

    public TradeGoodItem(string name, string desc, string iconName, int maxStack, ItemType type, List<ItemAttribute> itemAttributes,
                string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isGenericDrop, bool isStealable)
        : base(name, desc, iconName, maxStack, type, itemAttributes, uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
        IsGenericDrop = isGenericDrop;
    }

    /// <summary>
    /// The buy price carries the export multiplier; the sell price does not.
    /// </summary>
    public override int GetCost(bool showSellPrice = false, bool checkWorldEvents = true)
    {
        int cost = base.GetCost(showSellPrice, checkWorldEvents);
        if (showSellPrice)
            return cost;
        // Example: a base cost of 25 with a multiplier of 1.3 gives 32.5, which Mathf.RoundToInt
        // rounds to even, giving 32.
        return Mathf.RoundToInt(cost * PriceMultiplier);
    }

    public override void SaveData(ES2Writer writer)
    {
        // These fields follow the base data in a fixed order, and LoadData must read them back in
        // that same order.
        base.SaveData(writer);
        writer.Write(TradeGood);
        writer.Write(TradeGoodType);
        writer.Write(PriceMultiplier);
        writer.Write(IsGenericDrop);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        TradeGood = reader.Read<ResourceId>();
        TradeGoodType = reader.Read<TradeGoodTypeEnum>();
        PriceMultiplier = reader.Read<float>();
        IsGenericDrop = reader.Read<bool>();
    }
}
