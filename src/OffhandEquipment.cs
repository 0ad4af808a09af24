using CharacterEnums;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Off-hand item whose defence combines a stored base value with the named variant's DEF bonus; it
/// saves and loads two fields after the base Equipment record.
/// </summary>
public class OffhandEquipment : Equipment
{
	private float mDef;

	public OffhandTypeEnum OffhandType;

	/// <summary>
	/// Reads always add the variant's rounded DEF bonus, but writes set only the base, so assigning
	/// Def from Def stacks the bonus again.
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

	public OffhandEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
		: base(name, desc, iconName, ItemType.OffHand, itemAttributes, uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
	{
	}

	/// <summary>
	/// Shallow clone, then fresh enchantment, durability and named-variant objects so the copy
	/// shares none of them with the source item.
	/// </summary>
	public override Item getCopy()
	{
		OffhandEquipment offhandEquipment = (OffhandEquipment)MemberwiseClone();
		offhandEquipment.Enchantments = new List<EnchantmentItemEffectsData>();
		for (int i = 0; i < Enchantments.Count; i++)
		{
			EnchantmentItemEffectsData enchantmentItemEffectsData = new EnchantmentItemEffectsData();
			// Copying the effects list keeps enchanting one copy from changing the other.
			enchantmentItemEffectsData.Effects = new List<string>(Enchantments[i].Effects);
			enchantmentItemEffectsData.EnchantmentScrollId = Enchantments[i].EnchantmentScrollId;
			enchantmentItemEffectsData.RequiredEquipmentType = Enchantments[i].RequiredEquipmentType;
			enchantmentItemEffectsData.SlotsUsed = Enchantments[i].SlotsUsed;
			offhandEquipment.Enchantments.Add(enchantmentItemEffectsData);
		}
		// Each copy gets its own generated id, so a copy never matches its source by that id.
		offhandEquipment.generatedUniqueId = ShortGuid.NewGuid();
		offhandEquipment.Durability = new DurabilityOnItem();
		// Durability is rebuilt from the base value only, so a copy starts from base durability.
		offhandEquipment.Durability.SetBaseDurability(offhandEquipment, Durability.GetBaseDurability());
		// Only the stat modifiers are carried over; Enabled and DisplayName on the new variant
		// keep their defaults.
		offhandEquipment.NamedVariant = new GearNamedVariant();
		foreach (GearStatModifiers item in NamedVariant.StatsToModify)
		{
			GearStatModifiers gearStatModifiers = new GearStatModifiers();
			gearStatModifiers.Stat = item.Stat;
			gearStatModifiers.Modifier = item.Modifier;
			gearStatModifiers.HighRange = item.HighRange;
			gearStatModifiers.LowRange = item.LowRange;
			offhandEquipment.NamedVariant.StatsToModify.Add(gearStatModifiers);
		}
		return offhandEquipment;
	}

	/// <summary>
	/// For DEF, the base-class bonus is truncated to int first, then added to Def and rounded, e.g.
	/// Def 4.6 with bonus 1.9 gives RoundToInt(5.6) = 6.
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

	public string GetDefenseDetailsText(Equipment comparisonItem)
	{
		string headerColorStr = "A09683";
		string lowerColorStr = "A09683";
		string higherColorStr = Utility.BetterGearColor;
		float def = Def;
		// The cast assumes any non-null comparison item is an OffhandEquipment; other gear types
		// yield null here.
		float num = ((comparisonItem == null) ? 0f : (comparisonItem as OffhandEquipment).Def);
		// Lower and header colours share one value, so only a strictly higher defence stands out;
		// equal or no comparison uses the header colour.
		string text = ((comparisonItem == null || num == def) ? headerColorStr : ((def > num) ? higherColorStr : lowerColorStr));
		return Utility.DefIcon + " <color=#" + text + ">" + def + "</color>" + GetExtraTooltipBreakdown(def, CharacterSubStats.DEF);
	}

	/// <summary>
	/// Adds variant percentage bonuses, flat modifiers, resistance lists and enchantments to the
	/// base tooltip; a comparison of another type is treated as no comparison.
	/// </summary>
	public override string GetFormattedDetailsText(Equipment comparison)
	{
		string text = base.GetFormattedDetailsText(comparison);
		string headerColorStr = "A09683";
		string lowerColorStr = "A09683";
		string higherColorStr = Utility.BetterGearColor;
		OffhandEquipment offhandEquipment = null;
		if (comparison is OffhandEquipment)
		{
			offhandEquipment = comparison as OffhandEquipment;
		}
		if (NamedVariant != null)
		{
			float bonus = NamedVariant.GetBonus(CharacterSubStats.ATK);
			float num = ((offhandEquipment == null) ? 0f : offhandEquipment.NamedVariant.GetBonus(CharacterSubStats.ATK));
			// A line appears when either item has the bonus, so a stat the compared item has and
			// this one lacks still shows as 0%.
			if (bonus != 0f || num != 0f)
			{
				// With no off-hand to compare, the header colour is used even for a non-zero
				// bonus.
				string text2 = ((offhandEquipment != null && num != bonus) ? ((bonus > num) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + text2 + ">" + ((bonus > 0f) ? "+" : "") + bonus + "%</color>" + GetExtraTooltipBreakdown(bonus, CharacterSubStats.ATK) + " Power\n";
			}
			float bonus2 = NamedVariant.GetBonus(CharacterSubStats.CRIT_CHANCE);
			num = ((offhandEquipment == null) ? 0f : offhandEquipment.NamedVariant.GetBonus(CharacterSubStats.CRIT_CHANCE));
			if (bonus2 != 0f || num != 0f)
			{
				string text3 = ((offhandEquipment != null && num != bonus2) ? ((bonus2 > num) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + text3 + ">" + ((bonus2 > 0f) ? "+" : "") + bonus2 + "%</color>" + GetExtraTooltipBreakdown(bonus2, CharacterSubStats.CRIT_CHANCE) + " Critical Chance\n";
			}
			float bonus3 = NamedVariant.GetBonus(CharacterSubStats.ACCURACY);
			num = ((offhandEquipment == null) ? 0f : offhandEquipment.NamedVariant.GetBonus(CharacterSubStats.ACCURACY));
			if (bonus3 != 0f || num != 0f)
			{
				string text4 = ((offhandEquipment != null && num != bonus3) ? ((bonus3 > num) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + text4 + ">" + ((bonus3 > 0f) ? "+" : "") + bonus3 + "%</color>" + GetExtraTooltipBreakdown(bonus3, CharacterSubStats.ACCURACY) + " Accuracy\n";
			}
			float bonus4 = NamedVariant.GetBonus(CharacterSubStats.MENDING);
			num = ((offhandEquipment == null) ? 0f : offhandEquipment.NamedVariant.GetBonus(CharacterSubStats.MENDING));
			if (bonus4 != 0f || num != 0f)
			{
				string text5 = ((offhandEquipment != null && num != bonus4) ? ((bonus4 > num) ? higherColorStr : lowerColorStr) : headerColorStr);
				text = text + Utility.BulletPointIcon + " <color=#" + text5 + ">" + ((bonus4 > 0f) ? "+" : "") + bonus4 + "%</color>" + GetExtraTooltipBreakdown(bonus4, CharacterSubStats.MENDING) + " Mending\n";
			}
		}
		// Unlike the variant bonuses, these lines show only when this item's own value is
		// non-zero.
		if (EvasionMod != 0f)
		{
			string text6 = ((offhandEquipment == null || offhandEquipment.EvasionMod == EvasionMod) ? headerColorStr : ((EvasionMod > offhandEquipment.EvasionMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + text6 + ">" + ((EvasionMod > 0f) ? "+" : "") + EvasionMod + "%</color>" + GetExtraTooltipBreakdown(EvasionMod, CharacterSubStats.EVA) + " Evasion\n";
		}
		if (MoveMod != 0f)
		{
			string text7 = ((offhandEquipment == null || offhandEquipment.MoveMod == MoveMod) ? headerColorStr : ((MoveMod > offhandEquipment.MoveMod) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + text7 + ">" + ((MoveMod > 0f) ? "+" : "") + MoveMod + "</color>" + GetExtraTooltipBreakdown(MoveMod, CharacterSubStats.MOV) + " Movement\n";
		}
		if (Speed != 0f)
		{
			string text8 = ((offhandEquipment == null || offhandEquipment.Speed == Speed) ? headerColorStr : ((Speed > offhandEquipment.Speed) ? higherColorStr : lowerColorStr));
			text = text + Utility.BulletPointIcon + " <color=#" + text8 + ">" + ((Speed > 0f) ? "+" : "") + Speed + "</color>" + GetExtraTooltipBreakdown(Speed, CharacterSubStats.SPD) + " Speed\n";
		}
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
		for (int l = 0; l < Enchantments.Count; l++)
		{
			text += "\n";
			text = text + Utility.EnchantmentRarityFromType(Enchantments[l].ItemData.rarity) + " " + Enchantments[l].ItemData.itemDesc;
		}
		return text;
	}

	/// <summary>
	/// Writes the raw base defence, not Def, so the variant bonus is not baked into the save;
	/// LoadData must read fields in this same order.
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
		// Assigning through the setter restores only the base value, matching what SaveData wrote.
		Def = reader.Read<float>();
		OffhandType = reader.Read<OffhandTypeEnum>();
	}
}
