/*
 * Describes a readable item that carries an array of long-form text pages and no item attributes.
 * The array is saved as a count followed by each string, and it is read back in the same shape.
 */
using System.Collections.Generic;
using UnityEngine;


public class ReadableItem : Item
{
    public string[] LongFormText;

    public ReadableItem()
        : base()
    {
    }

    public ReadableItem(string name, string desc, string iconName, string[] longFormText,
                string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
        : base(name, desc, iconName, 99, ItemType.Readable, new List<ItemAttribute>(),
        uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
        // The array reference is stored as given, not copied.
        LongFormText = longFormText;
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);

        // The text must be non-null before saving, because reading Length on null throws. An empty
        // array writes only a count of 0.
        writer.Write(LongFormText.Length);
        for (int i = 0; i < LongFormText.Length; ++i)
        {
            writer.Write(LongFormText[i]);
        }
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        int len = reader.Read<int>();
        // Allocates exactly the saved count, so a count of 0 loads as an empty array.
        LongFormText = new string[(len)];
        for (int i = 0; i < len; ++i)
        {
            LongFormText[i] = reader.Read<string>();
        }
    }
}
