/*
 * Describes a consumable item: its consumable type, whether it applies to everyone, an optional
 * resource it converts into at the end of a dungeon, and whether it can be dropped. The
 * parameterized constructor also marks it discardable. Save and load write and read these four
 * fields in the same order, after the base item data.
 */
using System.Collections.Generic;
using UnityEngine;


public class ConsumableEquipment : Item
{
    public ConsumableTypeEnum ConsumableType;
    public bool AppliesToEveryone;

    public string ConvertsToResourceAtEndOfDungeon = "";

    public bool CanDrop = true;

    public ConsumableEquipment()
        : base()
    {
    }

    public ConsumableEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes,
                    string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
        : base(name, desc, iconName, 99, ItemType.Consumable, itemAttributes,
        uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
        // Only this constructor sets CanDiscard. The parameterless constructor keeps the base
        // default.
        CanDiscard = true;
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        // This order must match the reads in LoadData exactly, or every later field is misread.
        writer.Write(ConsumableType);
        writer.Write(AppliesToEveryone);
        writer.Write(ConvertsToResourceAtEndOfDungeon);
        writer.Write(CanDrop);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        ConsumableType = reader.Read<ConsumableTypeEnum>();
        AppliesToEveryone = reader.Read<bool>();
        ConvertsToResourceAtEndOfDungeon = reader.Read<string>();
        CanDrop = reader.Read<bool>();

    }
}
