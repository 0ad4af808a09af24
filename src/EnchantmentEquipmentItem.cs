/*
 * An item type that carries its own enchantment data. Copies get a fresh identity and their own
 * EnchantmentData tied back to the source item's uniqueID. Saving and loading append that data
 * after the base item's fields.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class EnchantmentEquipmentItem : Item
{
	public EnchantmentEquipmentItem()
	{
		this.mSellCostMultiplier = 1f;
	}

	public EnchantmentEquipmentItem(string name, string desc, string artName, int maxStack, ItemType type, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] t, float chanceToLootFromSpecialEnemy, bool isGenDrop, bool isStealable) : base(name, desc, artName, maxStack, type, itemAttributes, uId, rare, t, chanceToLootFromSpecialEnemy, isStealable)
	{
		this.mSellCostMultiplier = 1f;
	}

	public override Item getCopy()
	{
		// MemberwiseClone is shallow, so if EnchantmentData were not replaced below, the copy and
		// the original would share one data object and its Effects list.
		EnchantmentEquipmentItem enchantmentEquipmentItem = (EnchantmentEquipmentItem)base.MemberwiseClone();
		enchantmentEquipmentItem.generatedUniqueId = ShortGuid.NewGuid();
		enchantmentEquipmentItem.EnchantmentData = new EnchantmentItemEffectsData();
		enchantmentEquipmentItem.EnchantmentData.EnchantmentScrollId = this.uniqueID;
		enchantmentEquipmentItem.EnchantmentData.SlotsUsed = this.EnchantmentData.SlotsUsed;
		enchantmentEquipmentItem.EnchantmentData.RequiredEquipmentType = this.EnchantmentData.RequiredEquipmentType;
		enchantmentEquipmentItem.EnchantmentData.Effects = new List<string>(this.EnchantmentData.Effects);
		return enchantmentEquipmentItem;
	}

	public override void SaveData(ES2Writer writer)
	{
		// Base fields are written first here and read first in LoadData; the two orders must stay
		// matched or the reader falls out of step.
		base.SaveData(writer);
		this.EnchantmentData.SaveData(writer);
	}

	public override void LoadData(ES2Reader reader)
	{
		base.LoadData(reader);
		this.EnchantmentData.LoadData(reader);
	}

	public EnchantmentItemEffectsData EnchantmentData = new EnchantmentItemEffectsData();
}
