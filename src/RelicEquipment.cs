/*
 * Defines an accessory-type relic whose attack and defense each add a stored base to the named
 * variant's bonus for that sub-stat. getCopy rebuilds enchantments, id and durability;
 * GetSubStatModifier and the tooltip read the combined values; and SaveData and LoadData append
 * the raw values and the legendary effect after the base Equipment data.
 */
using System.Collections.Generic;
using CharacterEnums;
using UnityEngine;

public class RelicEquipment : Equipment
{
	/// <summary>
	/// Raw values without variant bonuses; these are what get saved.
	/// </summary>
	private float mDef;
	private float mAtk;

	/// <summary>
	/// Both properties add the named variant's rounded bonus for their sub-stat on each read, so
	/// mAtk 5 with one ATK modifier of 1.2 reads as 6.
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

	public float Attack
	{
		get
		{
			return mAtk + NamedVariant.GetBonus(CharacterSubStats.ATK);
		}
		set
		{
			mAtk = value;
		}
	}

	public RelicEquipment()
	{
	}

	/// <summary>
	/// Fixes the item type to Accessory.
	/// </summary>
	public RelicEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
		: base(name, desc, iconName, ItemType.Accessory, itemAttributes, uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
	{
	}

	/// <summary>
	/// Rebuilds enchantments with their own Effects lists, a new id and fresh durability;
	/// NamedVariant is not rebuilt, so after MemberwiseClone the copy shares its source's variant
	/// object.
	/// </summary>
	public override Item getCopy()
	{
		RelicEquipment copy = (RelicEquipment)MemberwiseClone();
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
		copy.generatedUniqueId = ShortGuid.NewGuid();
		copy.Durability = new DurabilityOnItem();
		copy.Durability.SetBaseDurability(copy, Durability.GetBaseDurability());
		return copy;
	}

	/// <summary>
	/// Here Def or Attack is rounded first and the truncated bonus added after: Attack 7.4 with
	/// bonus 3.9 gives 7 + 3 = 10. Other sub-stats go to Equipment.
	/// </summary>
	public override int GetSubStatModifier(CharacterSubStats subStat)
	{
		int bonusSubStat = (int)GetBonusSubStat(subStat);
		switch (subStat)
		{
		case CharacterSubStats.DEF:
			return Utility.RoundToInt(Def) + bonusSubStat;
		case CharacterSubStats.ATK:
			return Utility.RoundToInt(Attack) + bonusSubStat;
		default:
			return base.GetSubStatModifier(subStat);
		}
	}

	/// <summary>
	/// Appends this type's lines to the base text; only a relic comparison changes colors, and a
	/// tie or no comparison keeps the header color.
	/// </summary>
	public override string GetFormattedDetailsText(Equipment comparison)
	{
		string text = base.GetFormattedDetailsText(comparison);
		string headerColorStr = "A09683";
		string lowerColorStr = "A09683";
		string higherColorStr = Utility.BetterGearColor;
		RelicEquipment comparedRelic = null;
		if (comparison is RelicEquipment)
		{
			comparedRelic = comparison as RelicEquipment;
		}
		// Power and defense print as flat values, while evasion alone carries a percent sign; each
		// line shows only when this item's value is nonzero.
		if (Attack != 0f)
		{
			string valueColorStr = ((comparedRelic == null || comparedRelic.Attack == Attack) ? headerColorStr : ((Attack > comparedRelic.Attack) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + valueColorStr + ">" + ((Attack > 0f) ? "+" : "") + Attack + "</color>" + GetExtraTooltipBreakdown(Attack, CharacterSubStats.ATK) + " Power\n";
		}
		if (Def != 0f)
		{
			string valueColorStr = ((comparedRelic == null || comparedRelic.Def == Def) ? headerColorStr : ((Def > comparedRelic.Def) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + valueColorStr + ">" + ((Def > 0f) ? "+" : "") + Def + "</color>" + GetExtraTooltipBreakdown(Def, CharacterSubStats.DEF) + " Defense\n";
		}
		if (EvasionMod != 0f)
		{
			string valueColorStr = ((comparedRelic == null || comparedRelic.EvasionMod == EvasionMod) ? headerColorStr : ((EvasionMod > comparedRelic.EvasionMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + valueColorStr + ">" + ((EvasionMod > 0f) ? "+" : "") + EvasionMod + "%</color>" + GetExtraTooltipBreakdown(EvasionMod, CharacterSubStats.EVA) + " Evasion\n";
		}
		if (MoveMod != 0f)
		{
			string valueColorStr = ((comparedRelic == null || comparedRelic.MoveMod == MoveMod) ? headerColorStr : ((MoveMod > comparedRelic.MoveMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + valueColorStr + ">" + ((MoveMod > 0f) ? "+" : "") + MoveMod + "</color>" + GetExtraTooltipBreakdown(MoveMod, CharacterSubStats.MOV) + " Move\n";
		}
		if (Speed != 0f)
		{
			string valueColorStr = ((comparedRelic == null || comparedRelic.Speed == Speed) ? headerColorStr : ((Speed > comparedRelic.Speed) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + valueColorStr + ">" + ((Speed > 0f) ? "+" : "") + Speed + "</color>" + GetExtraTooltipBreakdown(Speed, CharacterSubStats.SPD) + " Speed\n";
		}
		// Names are joined with commas, with no separator after the last.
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
		// One line per enchantment, led by its rarity marker.
		for (int l = 0; l < Enchantments.Count; l++)
		{
			text += "\n";
			text = text + Utility.EnchantmentRarityFromType(Enchantments[l].ItemData.rarity) + " " + Enchantments[l].ItemData.itemDesc;
		}
		return text;
	}

	/// <summary>
	/// The write order mAtk, mDef, LegendaryEffect must match LoadData's reads.
	/// </summary>
	public override void SaveData(ES2Writer writer)
	{
		base.SaveData(writer);
		writer.Write(mAtk);
		writer.Write(mDef);
		writer.Write(LegendaryEffect);
	}

	public override void LoadData(ES2Reader reader)
	{
		base.LoadData(reader);
		// The setters store the raw values back into mAtk and mDef.
		Attack = reader.Read<float>();
		Def = reader.Read<float>();
		// Saves older than this build lack the field, so LegendaryEffect keeps its existing value.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8008BuildNumber)
		{
			LegendaryEffect = reader.Read<LegendaryEffect>();
		}
	}
}
