/*
 * Defines an offhand item that adds a stored defense value to the DEF bonus from its named
 * variant. getCopy builds an independent item with its own enchantments, id, durability and
 * modifier list. GetSubStatModifier and the two tooltip builders read Def, so the variant bonus
 * shows up in both stats and text. SaveData and LoadData append this type's fields after the base
 * Equipment data, in the same order.
 */
using CharacterEnums;
using System.Collections.Generic;
using UnityEngine;
public class OffhandEquipment : Equipment
{
	/// <summary>
	/// Raw defense without the named-variant bonus; this, not Def, is saved, so the bonus is not
	/// baked in on reload.
	/// </summary>
	private float mDef;

	public OffhandTypeEnum OffhandType;

	/// <summary>
	/// Adds the variant's rounded DEF bonus on every read: mDef 10 with one DEF modifier of 2.6
	/// gives 13.
	/// </summary>
	public float Def
	{
		get
		{
			return mDef + NamedVariant.GetBonus(CharacterSubStats.DEF);
		}
		set
		{
			mDef = value;
		}
	}

	public OffhandEquipment()
	{
	}

	/// <summary>
	/// Fixes the item type to OffHand; the other arguments pass straight to Equipment.
	/// </summary>
	public OffhandEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
		: base(name, desc, iconName, ItemType.OffHand, itemAttributes, uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
	{
	}

	/// <summary>
	/// MemberwiseClone shares every reference field with the source, so the lists and objects the
	/// copy may change are rebuilt here.
	/// </summary>
	public override Item getCopy()
	{
		OffhandEquipment copy = (OffhandEquipment)MemberwiseClone();
		// Each enchantment gets a new entry and its own Effects list, so editing one item's
		// enchantments leaves the other untouched.
		copy.Enchantments = new List<EnchantmentItemEffectsData>();
		for (int i = 0; i < Enchantments.Count; i++)
		{
			EnchantmentItemEffectsData enchantmentCopy = new EnchantmentItemEffectsData();
			enchantmentCopy.Effects = new List<string>(Enchantments[i].Effects);
			enchantmentCopy.EnchantmentScrollId = Enchantments[i].EnchantmentScrollId;
			enchantmentCopy.RequiredEquipmentType = Enchantments[i].RequiredEquipmentType;
			enchantmentCopy.SlotsUsed = Enchantments[i].SlotsUsed;
			copy.Enchantments.Add(enchantmentCopy);
		}
		// A fresh id keeps the copy distinct from its source.
		copy.generatedUniqueId = ShortGuid.NewGuid();
		// Durability is recreated and bound to the copy, starting from the source's base
		// durability.
		copy.Durability = new DurabilityOnItem();
		copy.Durability.SetBaseDurability(copy, Durability.GetBaseDurability());
		// Only the modifiers carry over; the new variant's Enabled and DisplayName take their
		// defaults.
		copy.NamedVariant = new GearNamedVariant();
		foreach (GearStatModifiers modifier in NamedVariant.StatsToModify)
		{
			GearStatModifiers modifierCopy = new GearStatModifiers();
			modifierCopy.Stat = modifier.Stat;
			modifierCopy.Modifier = modifier.Modifier;
			modifierCopy.HighRange = modifier.HighRange;
			modifierCopy.LowRange = modifier.LowRange;
			copy.NamedVariant.StatsToModify.Add(modifierCopy);
		}
		return copy;
	}

	/// <summary>
	/// For DEF, the extra sub-stat bonus is truncated to int before adding and rounding: Def 13 and
	/// bonus 2.9 give RoundToInt(13 + 2) = 15. Other sub-stats go to Equipment.
	/// </summary>
	public override int GetSubStatModifier(CharacterSubStats subStat)
	{
		int bonusSubStat = (int)GetBonusSubStat(subStat);
		if (subStat == CharacterSubStats.DEF)
		{
			return Utility.RoundToInt(Def + (float)bonusSubStat);
		}
		return base.GetSubStatModifier(subStat);
	}

	/// <summary>
	/// Builds the defense line: the value uses the header color with no comparison or a tie,
	/// BetterGearColor when higher, and the lower color otherwise, which has the same hex as the
	/// header.
	/// </summary>
	public string GetDefenseDetailsText(Equipment comparisonItem)
	{
		string headerColorStr = "A09683";
		string lowerColorStr = "A09683";
		string higherColorStr = Utility.BetterGearColor;
		float def = Def;
		float comparisonDef = ((comparisonItem == null) ? 0f : (comparisonItem as OffhandEquipment).Def);
		string defColorStr = ((comparisonItem == null || comparisonDef == def) ? headerColorStr : ((def > comparisonDef) ? higherColorStr : lowerColorStr));
		return Utility.DefIcon + " <color=#" + defColorStr + ">" + def + "</color>" + GetExtraTooltipBreakdown(def, CharacterSubStats.DEF);
	}

	/// <summary>
	/// Appends this type's lines to the base text. A comparison that is not an offhand counts as
	/// none, so every line then uses the header color.
	/// </summary>
	public override string GetFormattedDetailsText(Equipment comparison)
	{
		string text = base.GetFormattedDetailsText(comparison);
		string headerColorStr = "A09683";
		string lowerColorStr = "A09683";
		string higherColorStr = Utility.BetterGearColor;
		OffhandEquipment comparisonOffhand = null;
		if (comparison is OffhandEquipment)
		{
			comparisonOffhand = comparison as OffhandEquipment;
		}
		if (NamedVariant != null)
		{
			float atkBonus = NamedVariant.GetBonus(CharacterSubStats.ATK);
			float comparisonBonus = ((comparisonOffhand == null) ? 0f : comparisonOffhand.NamedVariant.GetBonus(CharacterSubStats.ATK));
			// Named-variant lines appear when either item has the bonus, so 0 ATK against a
			// compared 5 still prints 0% in the lower color to show the loss.
			if (atkBonus != 0f || comparisonBonus != 0f)
			{
				string atkColorStr = ((comparisonOffhand != null && comparisonBonus != atkBonus) ? ((atkBonus > comparisonBonus) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + atkColorStr + ">" + ((atkBonus > 0f) ? "+" : "") + atkBonus + "%</color>" + GetExtraTooltipBreakdown(atkBonus, CharacterSubStats.ATK) + " Power\n";
			}
			float critBonus = NamedVariant.GetBonus(CharacterSubStats.CRIT_CHANCE);
			comparisonBonus = ((comparisonOffhand == null) ? 0f : comparisonOffhand.NamedVariant.GetBonus(CharacterSubStats.CRIT_CHANCE));
			if (critBonus != 0f || comparisonBonus != 0f)
			{
				string critColorStr = ((comparisonOffhand != null && comparisonBonus != critBonus) ? ((critBonus > comparisonBonus) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + critColorStr + ">" + ((critBonus > 0f) ? "+" : "") + critBonus + "%</color>" + GetExtraTooltipBreakdown(critBonus, CharacterSubStats.CRIT_CHANCE) + " Critical Chance\n";
			}
			float accuracyBonus = NamedVariant.GetBonus(CharacterSubStats.ACCURACY);
			comparisonBonus = ((comparisonOffhand == null) ? 0f : comparisonOffhand.NamedVariant.GetBonus(CharacterSubStats.ACCURACY));
			if (accuracyBonus != 0f || comparisonBonus != 0f)
			{
				string accuracyColorStr = ((comparisonOffhand != null && comparisonBonus != accuracyBonus) ? ((accuracyBonus > comparisonBonus) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + accuracyColorStr + ">" + ((accuracyBonus > 0f) ? "+" : "") + accuracyBonus + "%</color>" + GetExtraTooltipBreakdown(accuracyBonus, CharacterSubStats.ACCURACY) + " Accuracy\n";
			}
			float mendingBonus = NamedVariant.GetBonus(CharacterSubStats.MENDING);
			comparisonBonus = ((comparisonOffhand == null) ? 0f : comparisonOffhand.NamedVariant.GetBonus(CharacterSubStats.MENDING));
			if (mendingBonus != 0f || comparisonBonus != 0f)
			{
				string mendingColorStr = ((comparisonOffhand != null && comparisonBonus != mendingBonus) ? ((mendingBonus > comparisonBonus) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + mendingColorStr + ">" + ((mendingBonus > 0f) ? "+" : "") + mendingBonus + "%</color>" + GetExtraTooltipBreakdown(mendingBonus, CharacterSubStats.MENDING) + " Mending\n";
			}
		}
		// Unlike the variant lines, these show only when this item's own value is nonzero; evasion
		// carries a percent sign, movement and speed do not.
		if (EvasionMod != 0f)
		{
			string evasionColorStr = ((comparisonOffhand == null || comparisonOffhand.EvasionMod == EvasionMod) ? headerColorStr : ((EvasionMod > comparisonOffhand.EvasionMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + evasionColorStr + ">" + ((EvasionMod > 0f) ? "+" : "") + EvasionMod + "%</color>" + GetExtraTooltipBreakdown(EvasionMod, CharacterSubStats.EVA) + " Evasion\n";
		}
		if (MoveMod != 0f)
		{
			string moveColorStr = ((comparisonOffhand == null || comparisonOffhand.MoveMod == MoveMod) ? headerColorStr : ((MoveMod > comparisonOffhand.MoveMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + moveColorStr + ">" + ((MoveMod > 0f) ? "+" : "") + MoveMod + "</color>" + GetExtraTooltipBreakdown(MoveMod, CharacterSubStats.MOV) + " Movement\n";
		}
		if (Speed != 0f)
		{
			string speedColorStr = ((comparisonOffhand == null || comparisonOffhand.Speed == Speed) ? headerColorStr : ((Speed > comparisonOffhand.Speed) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + speedColorStr + ">" + ((Speed > 0f) ? "+" : "") + Speed + "</color>" + GetExtraTooltipBreakdown(Speed, CharacterSubStats.SPD) + " Speed\n";
		}
		// Each list is joined with commas, skipping the separator after the last name.
		if (Resists.Count > 0)
		{
			text += "\n";
			text += Utility.BulletPointIcon;
			text += " Resists : ";
			for (int i = 0; i < Resists.Count; i++)
			{
				text += Resist.GetNameFromEnum(Resists[i]);
				if (i < Resists.Count - 1)
				{
					text += ", ";
				}
			}
		}
		if (Immunities.Count > 0)
		{
			text += "\n";
			text += Utility.BulletPointIcon;
			text += " Immune : ";
			for (int j = 0; j < Immunities.Count; j++)
			{
				text += Resist.GetNameFromEnum(Immunities[j]);
				if (j < Immunities.Count - 1)
				{
					text += ", ";
				}
			}
		}
		if (Vulnerabilities.Count > 0)
		{
			text += "\n";
			text += Utility.BulletPointIcon;
			text += " Vulnerabilities : ";
			for (int k = 0; k < Vulnerabilities.Count; k++)
			{
				text += Resist.GetNameFromEnum(Vulnerabilities[k]);
				if (k < Vulnerabilities.Count - 1)
				{
					text += ", ";
				}
			}
		}
		// Each enchantment goes on its own line, prefixed with its rarity marker.
		for (int l = 0; l < Enchantments.Count; l++)
		{
			text += "\n";
			text = text + Utility.EnchantmentRarityFromType(Enchantments[l].ItemData.rarity) + " " + Enchantments[l].ItemData.itemDesc;
		}
		return text;
	}

	/// <summary>
	/// Writes mDef and OffhandType after the base data; LoadData must read them in this order.
	/// </summary>
	public override void SaveData(ES2Writer writer)
	{
		base.SaveData(writer);
		writer.Write(mDef);
		writer.Write(OffhandType);
	}

	public override void LoadData(ES2Reader reader)
	{
		base.LoadData(reader);
		// The setter stores into mDef, so the raw value comes back without the bonus.
		Def = reader.Read<float>();
		OffhandType = reader.Read<OffhandTypeEnum>();
	}
}
