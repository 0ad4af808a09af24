/*
 * Models a weapon whose attack power, accuracy, crit chance and crit damage are stored base values
 * plus bonuses from its named variant, and builds the colored comparison tooltip for it. getCopy
 * makes an independent duplicate with new enchantment entries, id, durability and variant
 * modifiers. GetSubStatModifier returns the rounded combined values for its four stats and leaves
 * the rest to the base class. SaveData writes the raw base values, and LoadData restores them
 * through the setters; the two-handed flag is read only from save files at or above a version
 * threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class WeaponEquipment : Equipment
{
    public WeaponTypeEnum WeaponType;
    /// <summary>
    /// Base attack power, which starts at 100 until set or loaded. The variant's ATK bonus is added
    /// on read.
    /// </summary>
    float mAtkPower = 100.0f;

	public float AtkPower {
		// Each of these getters requires NamedVariant to be non-null. The setters replace only the
		// base value, so for example a base of 100 with an ATK bonus of 10 reads as 110.
		get { return mAtkPower + this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ATK); }
		set { mAtkPower = value; }
	}
	private float mAcc;
	public float Acc {
		get { return mAcc + this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ACCURACY); }
		set { mAcc = value; }
	}
	
    float mCrit;
	public float Crit 
    { 
        get { return mCrit + this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.CRIT_CHANCE); } 
        set { mCrit = value; } 
    }
	
    float mCritDamage = 0;
	public float CritDamage 
    { 
        get { return mCritDamage + this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.CRIT_DAMAGE); } 
        set { mCritDamage = value; } 
    }

    public bool IsTwoHanded;

    public WeaponEquipment()
        : base()
    {
    }

    public WeaponEquipment(string name, string desc, string iconName, List<ItemAttribute> itemAttributes,
                    string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable)
        : base(name, desc, iconName, ItemType.Weapon, itemAttributes,
        uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
    }

	public override Item getCopy()
	{
		// MemberwiseClone is shallow, so the lists and objects below are rebuilt to keep the
		// copy's enchantments, durability and variant apart from the source.
		WeaponEquipment item = (WeaponEquipment) this.MemberwiseClone();
        item.Enchantments = new List<EnchantmentItemEffectsData>();
        for (int i = 0; i < Enchantments.Count; ++i)
        {
            EnchantmentItemEffectsData enchant = new EnchantmentItemEffectsData();
            enchant.Effects = new List<string>(Enchantments[i].Effects);
            enchant.EnchantmentScrollId = Enchantments[i].EnchantmentScrollId;
            enchant.RequiredEquipmentType = Enchantments[i].RequiredEquipmentType;
            enchant.SlotsUsed = Enchantments[i].SlotsUsed;
            item.Enchantments.Add(enchant);
        }
        // A fresh id keeps the copy distinct from the source item.
        item.generatedUniqueId = ShortGuid.NewGuid();

        item.Durability = new Equipment.DurabilityOnItem();
        item.Durability.SetBaseDurability(item, this.Durability.GetBaseDurability());

        // Allocate a new Named Variant before copying the (potentially new) stats we want.
        item.NamedVariant = new GearNamedVariant();
		
		// Each modifier is copied field by field into the new variant, so later rerolls on one
		// item leave the other unchanged.
		foreach(var statModifier in this.NamedVariant.StatsToModify)
		{
            GearStatModifiers gsm = new GearStatModifiers();
            gsm.Stat = statModifier.Stat;
            gsm.Modifier = statModifier.Modifier;
            gsm.LowRange = statModifier.LowRange;
            gsm.HighRange = statModifier.HighRange;
			item.NamedVariant.StatsToModify.Add(gsm);
		}

		return item;
	}

    /// <summary>
    /// Weapon types without a case here return an empty string.
    /// </summary>
    public string GetWeaponTypeDisplay()
    {
        switch (WeaponType)
        {
            case WeaponTypeEnum.bow:
                return ScriptLocalization.tio_weaponTypeBow;
            case WeaponTypeEnum.fistWeapon:
                return ScriptLocalization.tio_weaponTypeFist;
            case WeaponTypeEnum.lute:
                return ScriptLocalization.tio_weaponTypeLute;
            case WeaponTypeEnum.polearm:
                return ScriptLocalization.tio_weaponTypePolearm;
            case WeaponTypeEnum.staff:
                return ScriptLocalization.tio_weaponTypeStaff;
            case WeaponTypeEnum.sword:
                return ScriptLocalization.tio_weaponTypeSword;
            case WeaponTypeEnum.twoHandedSword:
                return ScriptLocalization.tio_weaponType2hSword;
            case WeaponTypeEnum.wand:
                return ScriptLocalization.tio_weaponTypeWand;
            default:
                break;
        }
        return "";
    }
    
    public string GetAttackDetailsText(Equipment comparisonItem)
    {
        var NoColor = "A09683";

        var DeTerKo = "A09683";
        var BetterGearColor = Utility.BetterGearColor;

        var ColorToUse = NoColor;

        var ctmp = AtkPower;
        // A non-null comparison must be a WeaponEquipment: the `as` cast gives null for any other
        // type, and reading AtkPower from null throws.
        var cotmp = comparisonItem == null ? 0 : (comparisonItem as WeaponEquipment).AtkPower;
        
        if (comparisonItem != null)
        {
            // For example, 110 against 100 picks BetterGearColor. Equal values, or no comparison
            // at all, keep NoColor.
            if (cotmp == ctmp)
                ColorToUse = NoColor;
            else if (ctmp > cotmp)
                ColorToUse = BetterGearColor;
            else
                ColorToUse = DeTerKo;
        }
        return $"{Utility.AttackPwrIcon} <color=#{ColorToUse}>{ctmp}</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.ATK)}";
    }

    /// <summary>
    /// Appends weapon-specific lines to the base text: off-stat variant bonuses, then accuracy,
    /// crit, crit damage, speed and enchantments.
    /// </summary>
    public override string GetFormattedDetailsText(Equipment comparison)
    {
        string retStr = base.GetFormattedDetailsText(comparison);

        var NoColor = "A09683";

        var DeTerKo = "A09683";
        var BetterGearColor = Utility.BetterGearColor;

        WeaponEquipment wEquipComparison = null;
        // If the comparison is not a weapon, this stays null and every line below is uncolored.
        if (comparison is WeaponEquipment)
            wEquipComparison = comparison as WeaponEquipment;


        // Only EVA, DEF and MENDING are listed from the variant here, because Acc and Crit already
        // include their variant bonuses and get their own lines below.
        if (this.NamedVariant != null)
        {
            float ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.EVA);
            float cotmp = wEquipComparison == null ? 0 : wEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.EVA);

            // A line is shown when either item has the bonus, so a stat found only on the
            // comparison still appears, as 0%.
            if (ctmp != 0f || cotmp != 0f)
            {
                var c = wEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.EVA)} Evasion\n";
            }

            ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.DEF);
            cotmp = wEquipComparison == null ? 0 : wEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.DEF);

            if (ctmp != 0f || cotmp != 0f)
            {
                var c = wEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.DEF)} Defense\n";
            }

            ctmp = this.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MENDING);
            cotmp = wEquipComparison == null ? 0 : wEquipComparison.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MENDING);

            if (ctmp != 0f || cotmp != 0f)
            {
                var c = wEquipComparison == null || ctmp == cotmp ? NoColor : ctmp > cotmp ? BetterGearColor : DeTerKo;

                retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(ctmp > 0 ? "+" : "")}{ctmp}%</color>{GetExtraTooltipBreakdown(ctmp, CharacterEnums.CharacterSubStats.MENDING)} Mending\n";
            }
        }

		// These lines appear only when this item's combined value, base plus variant, is nonzero.
		if (this.Acc != 0)
		{
            var c = wEquipComparison == null || wEquipComparison.Acc == this.Acc ? NoColor : this.Acc > wEquipComparison.Acc ? BetterGearColor : DeTerKo;

            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{ (this.Acc > 0 ? "+" : "")}{this.Acc}%</color>{GetExtraTooltipBreakdown(Acc, CharacterEnums.CharacterSubStats.ACCURACY)} Accuracy\n";
        }

		if (this.Crit != 0)
		{
            var c = wEquipComparison == null || wEquipComparison.Crit == this.Crit ? NoColor : this.Crit > wEquipComparison.Crit ? BetterGearColor : DeTerKo;

            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.Crit > 0 ? "+" : "")}{this.Crit}%</color>{GetExtraTooltipBreakdown(Crit, CharacterEnums.CharacterSubStats.CRIT_CHANCE)} Critical Chance\n";
        }

		if (this.CritDamage != 0)
		{
            var c = wEquipComparison == null || wEquipComparison.CritDamage == this.CritDamage ? NoColor : this.CritDamage > wEquipComparison.CritDamage ? BetterGearColor : DeTerKo;

            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.CritDamage > 0 ? "+" : "")}{this.CritDamage}%</color>{GetExtraTooltipBreakdown(CritDamage, CharacterEnums.CharacterSubStats.CRIT_DAMAGE)} Crtitical Damage\n";
        }
        
		if (this.Speed != 0)
		{
            var c = wEquipComparison == null || wEquipComparison.Speed == this.Speed ? NoColor : this.Speed > wEquipComparison.Speed ? BetterGearColor : DeTerKo;

            // Speed is printed as a flat number, without a percent sign.
            retStr += $"{Utility.BulletPointIcon} <color=#{c}>{(this.Speed > 0 ? "+" : "")}{this.Speed}</color>{GetExtraTooltipBreakdown(Speed, CharacterEnums.CharacterSubStats.SPD)} Speed\n";
        }

        for (int i = 0; i < this.Enchantments.Count; ++i)
        {
            retStr += "\n";
            retStr += Utility.EnchantmentRarityFromType(this.Enchantments[i].ItemData.rarity) + " " + Enchantments[i].ItemData.itemDesc;
        }

        return retStr;
    }

    public override int GetSubStatModifier(CharacterEnums.CharacterSubStats subStat)
    {
        // The cast truncates the bonus toward zero before it is added to the rounded stat.
        int bonusSubStat = (int)GetBonusSubStat(subStat);

        switch (subStat)
        {
            case CharacterEnums.CharacterSubStats.ATK:
                // The properties already include the variant bonuses, so those bonuses are not
                // added again here.
                return Utility.RoundToInt(AtkPower) + bonusSubStat;
            case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
                return Utility.RoundToInt(Crit) + bonusSubStat;
            case CharacterEnums.CharacterSubStats.CRIT_DAMAGE:
                return Utility.RoundToInt(CritDamage) + bonusSubStat;
            case CharacterEnums.CharacterSubStats.ACCURACY:
                return Utility.RoundToInt(Acc) + bonusSubStat;
        }

        return base.GetSubStatModifier(subStat);
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(WeaponType);
        // Writes the raw base values, not the properties, so variant bonuses are not saved into
        // the base. LoadData must read them in this same order.
        writer.Write(mAtkPower);
        writer.Write(mAcc);
        writer.Write(mCrit);
        writer.Write(mCritDamage);
        writer.Write(IsTwoHanded);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        WeaponType = reader.Read<WeaponTypeEnum>();
        // The setters store the loaded values as base values, and the variant bonuses are added
        // back on read.
        AtkPower = reader.Read<float>();
        Acc = reader.Read<float>();
        Crit = reader.Read<float>();
        CritDamage = reader.Read<float>();
        // Older save files do not contain this flag, so for them IsTwoHanded keeps its default of
        // false.
        if (SaveLoadManager.Instance.CUR_SAVE_FILE_LOADING_FILE_VERSION_INT >= 50000560)
            IsTwoHanded = reader.Read<bool>();
    }
}
