/*
 * Models body armor as equipment whose defense is a stored base value plus any DEF bonus from its
 * named variant, and builds the colored tooltip text that compares it with another piece of gear.
 * getCopy makes an independent duplicate with its own enchantment entries, unique id, durability
 * and variant modifiers. The tooltip methods read the same variant bonuses that the Def property
 * adds, and GetSubStatModifier feeds the rounded defense into the base class's stat lookup.
 * SaveData and LoadData append the armor type and base defense after the base class data, and they
 * must keep the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using I2.Loc;

public class ArmorEquipment : Equipment
{
    public ArmorTypeEnum ArmorType;

    /// <summary>
    /// Base defense without the variant bonus. Only this raw value is saved, so the bonus is added
    /// back on read and is never stored twice.
    /// </summary>
    float mDef;
	public float Def {
		get {
			// Requires NamedVariant to be non-null. For example, a base of 10 with a DEF bonus of
			// 2 reads as 12. The setter only replaces the base, so assigning that 12 back would
			// make Def read 14.
			return mDef + this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.DEF);
		}
		set {
			mDef = value;
		}
	}

    public ArmorEquipment()
        : base()
    {
    }

    public ArmorEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes,
                    string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
        : base(name, desc, iconName, ItemType.Armor, itemAttributes,
        uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
    }

	public override Item getCopy()
	{
		// MemberwiseClone is shallow, so each reference the copy must not share is replaced below.
		// Members that are not reassigned keep the source's references.
		ArmorEquipment item = (ArmorEquipment) this.MemberwiseClone();
        item.Enchantments = new List<EnchantmentItemEffectsData>();
        for (int i = 0; i < Enchantments.Count; ++i)
        {
            EnchantmentItemEffectsData enchant = new EnchantmentItemEffectsData();
            // Gives the copy a new Effects list, so editing one item's enchantment effects leaves
            // the other item's unchanged.
            enchant.Effects = new List<string>(Enchantments[i].Effects);
            enchant.EnchantmentScrollId = Enchantments[i].EnchantmentScrollId;
            enchant.RequiredEquipmentType = Enchantments[i].RequiredEquipmentType;
            enchant.SlotsUsed = Enchantments[i].SlotsUsed;
            item.Enchantments.Add(enchant);
        }
        // A fresh id keeps the copy distinct from the source item.
        item.generatedUniqueId = ShortGuid.NewGuid();

        // The copy gets its own durability object, seeded only with the source's base durability.
        item.Durability = new Equipment.DurabilityOnItem();
        item.Durability.SetBaseDurability(item, this.Durability.GetBaseDurability());

        // Allocate a new Named Variant before copying the (potentially new) stats we want.
        item.NamedVariant = new GearNamedVariant();
		
		// Each modifier is copied field by field into the copy's own list, so the two variants can
		// later differ.
		foreach(var l in this.NamedVariant.StatsToModify)
		{
            GearStatModifiers gsm = new GearStatModifiers();
            gsm.Stat = l.Stat;
            gsm.Modifier = l.Modifier;
            gsm.HighRange = l.HighRange;
            gsm.LowRange = l.LowRange;
			item.NamedVariant.StatsToModify.Add(gsm);
		}

		return item;
	}

    /// <summary>
    /// Builds the defense line with its icon. The value is colored against the comparison item's
    /// defense only when a comparison is given.
    /// </summary>
    public string GetDefenseDetailsText(Equipment comparisonItem)
    {
        var NoColor = "A09683";

        var DeTerKo = "A09683";
        var BetterGearColor = Utility.BetterGearColor;

        var ColorToUse = NoColor;

        var ctmp = Def;
        // A non-null comparison must be an ArmorEquipment: the `as` cast gives null for any other
        // type, and reading Def from null throws.
        var cotmp = comparisonItem == null ? 0 : (comparisonItem as ArmorEquipment).Def;

        if (comparisonItem != null)
        {
            // For example, 12 against 10 picks BetterGearColor, while 10 against 12 picks DeTerKo.
            if (cotmp == ctmp)
                ColorToUse = NoColor;
            else if (ctmp > cotmp)
                ColorToUse = BetterGearColor;
            else
                ColorToUse = DeTerKo;
        }

        return $"{Utility.DefIcon} <color=#{ColorToUse}>{ctmp}</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.DEF)}";
    }

    public string GetArmorTypeDisplay()
    {
        switch (ArmorType)
        {
            case ArmorTypeEnum.heavy:
                return ScriptLocalization.tio_HeavyArmor;
            case ArmorTypeEnum.medium:
                return ScriptLocalization.tio_MediumArmor;
            case ArmorTypeEnum.light:
                return ScriptLocalization.tio_LightArmor;
            default:
                break;
        }
        return "";
    }

    public override int GetSubStatModifier(CharacterEnums.CharacterSubStats subStat)
    {
        // The cast truncates toward zero, so a bonus of 2.9 adds 2 and a bonus of -1.5 adds -1.
        int bonusSubStat = (int)GetBonusSubStat(subStat);

        switch (subStat)
        {
            case CharacterEnums.CharacterSubStats.DEF:
                // Def already includes the variant bonus, so the variant's DEF is not added a
                // second time here.
                return Utility.RoundToInt(Def) + bonusSubStat;
        }

        return base.GetSubStatModifier(subStat);
    }

    /// <summary>
    /// Appends armor-specific lines to the base text: variant bonuses, evasion, move, speed, resist
    /// lists and enchantments.
    /// </summary>
    public override string GetFormattedDetailsText(Equipment comparison)
    {
        string retStr = base.GetFormattedDetailsText(comparison);

        var NoColor = "A09683";

        var DeTerKo = "A09683";
        var BetterGearColor = Utility.BetterGearColor;

        ArmorEquipment aEquipComparison = null;
        // If the comparison is not armor, this stays null and every line below is drawn uncolored.
        if (comparison is ArmorEquipment)
            aEquipComparison = comparison as ArmorEquipment;

        if (this.NamedVariant != null)
        {
            float ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ATK);
            // When the comparison is armor, its NamedVariant must be non-null, because there is no
            // check on it here.
            float cotmp = aEquipComparison == null ? 0 : aEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ATK);

            // A line is shown when either item has the bonus. For example, this item at 0 and the
            // comparison at 5 print "0%" in DeTerKo.
            if (ctmp != 0f || cotmp != 0f)
            {
                var c = aEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.ATK)} Power\n";
            }

            ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ACCURACY);
            cotmp = aEquipComparison == null ? 0 : aEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ACCURACY);

            if (ctmp != 0f || cotmp != 0f)
            {
                var c = aEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.ACCURACY)} Accuracy\n";
            }

            ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MENDING);
            cotmp = aEquipComparison == null ? 0 : aEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MENDING);

            if (ctmp != 0f || cotmp != 0f)
            {
                var c = aEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.MENDING)} Mending\n";
            }

            ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.CRIT_CHANCE);
            cotmp = aEquipComparison == null ? 0 : aEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.CRIT_CHANCE);

            if (ctmp != 0f || cotmp != 0f)
            {
                var c = aEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.CRIT_CHANCE)} Critical Chance\n";
            }
        }

		// Unlike the variant bonuses, these lines appear only when this item's own value is
		// nonzero.
		if (this.EvasionMod != 0)
		{
            var c = aEquipComparison == null || aEquipComparison.EvasionMod == this.EvasionMod ? NoColor : this.EvasionMod > aEquipComparison.EvasionMod ? BetterGearColor : DeTerKo;

            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.EvasionMod > 0 ? "+" : "")}{this.EvasionMod}%</color>{GetExtraTooltipBreakdown(EvasionMod, CharacterEnums.CharacterSubStats.EVA)} Evasion\n";
        }

		if (this.MoveMod != 0)
		{
            var c = aEquipComparison == null || aEquipComparison.MoveMod == this.MoveMod ? NoColor : this.MoveMod > aEquipComparison.MoveMod ? BetterGearColor : DeTerKo;

            // Move and Speed are printed as flat numbers, without the percent sign that Evasion
            // uses.
            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.MoveMod > 0 ? "+" : "")}{this.MoveMod}</color>{GetExtraTooltipBreakdown(MoveMod, CharacterEnums.CharacterSubStats.MOV)} Move\n";
        }

        if (this.Speed != 0)
        {
            var c = aEquipComparison == null || aEquipComparison.Speed == this.Speed ? NoColor : this.Speed > aEquipComparison.Speed ? BetterGearColor : DeTerKo;

            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.Speed > 0 ? "+" : "")}{this.Speed}</color>{GetExtraTooltipBreakdown(Speed, CharacterEnums.CharacterSubStats.SPD)} Speed\n";
        }

		// Each list starts on a new line and joins its names with ", ". No newline follows the
		// last name.
		if (this.Resists.Count > 0)
		{
            retStr += "\n";

            retStr += Utility.BulletPointIcon + " Resists : ";

			for (int i = 0; i < this.Resists.Count; ++i)
			{
				retStr += Resist.GetNameFromEnum(this.Resists[i]);
				if (i < this.Resists.Count-1)
				{
					retStr += ", ";
				}
			}
		}
		
		if (this.Immunities.Count > 0)
		{
            retStr += "\n";

            retStr += Utility.BulletPointIcon + " Immune : ";

			for (int i = 0; i < this.Immunities.Count; ++i)
			{
				retStr += Resist.GetNameFromEnum(this.Immunities[i]);
				if (i < this.Immunities.Count-1)
				{
					retStr += ", ";
				}
			}
		}
		
		if (this.Vulnerabilities.Count > 0)
		{
            retStr += "\n";

            retStr += Utility.BulletPointIcon + " Vulnerabilities : ";

			for (int i = 0; i < this.Vulnerabilities.Count; ++i)
			{
				retStr += Resist.GetNameFromEnum(this.Vulnerabilities[i]);
				if (i < this.Vulnerabilities.Count-1)
				{
					retStr += ", ";
				}
			}
		}

        // Each enchantment goes on its own line, using the rarity text and description from its
        // ItemData.
        for (int i = 0; i < this.Enchantments.Count; ++i)
        {
            retStr += "\n";
            retStr += Utility.EnchantmentRarityFromType(this.Enchantments[i].ItemData.rarity) + " " + Enchantments[i].ItemData.itemDesc;
        }

        return retStr;
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        // This order must match LoadData: base data, then armor type, then raw defense.
        writer.Write(ArmorType);
        writer.Write(mDef);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        ArmorType = reader.Read<ArmorTypeEnum>();
        // The setter writes mDef, which restores the saved base without the variant bonus.
        Def = reader.Read<float>();
    }
}
