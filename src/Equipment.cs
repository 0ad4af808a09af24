/*
 * Models a piece of gear as an Item that adds durability, enchantments, resistances, sub-stat
 * modifiers, repair data and an optional named variant. The nested DurabilityOnItem tracks
 * accumulated damage against a maximum derived from the owning Equipment's enchantments and a
 * guild upgrade multiplier, so it must be linked to its owner before its Durability is read. Stat
 * getters add the named variant's bonus on top of stored base values, and enchantment effects are
 * resolved through EnchantmentManager. SaveData and LoadData write and read the same field order,
 * with LoadData skipping fields that older save versions lack.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Steamworks;

public class Equipment : Item
{
    #region durability
    /// <summary>
    /// Holds a base maximum and the damage taken so far; the remaining durability is derived from
    /// them, not stored.
    /// </summary>
    public class DurabilityOnItem
    {
        /// <summary>
        /// Set by SetBaseDurability; Durability dereferences it, so reading Durability before that
        /// call fails.
        /// </summary>
        private Equipment EquipmentAssociated = null;

        /// <summary>
        /// A value of -1 marks gear that cannot break; CanBreak tests exactly that.
        /// </summary>
        private float BaseDurability = 100;
        /// <summary>
        /// Accumulated damage, raised by TakeDamage and ForceZeroDurability and reset to 0 by
        /// RepairItem.
        /// </summary>
        public float DurabilityDmgTracker;
        public bool CanBreak
        {
            get
            {
                return BaseDurability != -1;
            }
        }

        public float Durability
        {
            get
            {
                // Enchantment bonus is added before the guild multiplier and the result is
                // truncated by the int cast, e.g. base 100, bonus 20, multiplier 1.1 gives 132.
                return (int)((BaseDurability + EquipmentAssociated.CheckForEnchantmentBonus(EnchantmentEffect.IncreaseDurability)) * (GuildManager.Instance.Upgrades.GetDurabilityIncrease()));
            }
        }

        public string DurabilityDisplay
        {
            get
            {
                if (!CanBreak)
                    return "---";

                // At zero the text is wrapped in red rich-text tags.
                if (CurrentDurability > 0)
                    return CurrentDurability + "/" + Durability;
                else
                    return "<color=red>" + CurrentDurability + "/" + Durability + "</color>";
            }
        }

        public float CurrentDurability
        {
            get
            {
                // Unbreakable gear reports 1 so percent-based callers get a nonzero numerator.
                if (!CanBreak)
                    return 1;

                // Clamped at 0 and rounded, e.g. Durability 132 with 40.4 damage gives 92.
                return Mathf.Round(Mathf.Max(0, Durability - DurabilityDmgTracker));
            }
        }

        public float DurabilityPercent
        {
            get
            {
                // For unbreakable gear this can go negative: base -1, no bonus, multiplier 1 gives
                // Durability -1, CurrentDurability 1, percent -1; GetCostOfRepair and GetCost both
                // test for that.
                return (CurrentDurability / Durability);
            }
        }

        /// <summary>
        /// Also attaches the owner; LoadData and getCopy call this after creating a fresh instance.
        /// </summary>
        public void SetBaseDurability(Equipment e, float baseDurability)
        {
            BaseDurability = baseDurability;
            EquipmentAssociated = e;
        }

        public float GetBaseDurability()
        {
            return BaseDurability;
        }

        /// <summary>
        /// Writes base then damage; LoadData reads them back in this order.
        /// </summary>
        public void SaveData(ES2Writer writer)
        {
            writer.Write(BaseDurability);
            writer.Write(DurabilityDmgTracker);
        }

        public void LoadData(ES2Reader reader)
        {
            BaseDurability = reader.Read<float>();
            DurabilityDmgTracker = reader.Read<float>();
        }
    }
    
    public DurabilityOnItem Durability = new DurabilityOnItem();
    #endregion

    public List<EnchantmentItemEffectsData> Enchantments = new List<EnchantmentItemEffectsData>();
    public int AllowedEnchantmentSlots;
    public int StartingEnchantmentSlots;

    /// <summary>
    /// Defaults to -1; only saved and loaded here, read for saves at or above the Update10007
    /// build.
    /// </summary>
    public int NextCanEquipDate = -1;

    private float mEvasionMod;
    public float EvasionMod
    {
        get
        {
            // The setter stores only the base value, while the getter adds the named bonus each
            // time, so the bonus is never baked into the saved field.
            return mEvasionMod + NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.EVA);
        }
        set
        {
            mEvasionMod = value;
        }
    }
    private float mMoveMod;
    public float MoveMod
    {
        get
        {
            return mMoveMod + NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MOV);
        }
        set
        {
            mMoveMod = value;
        }
    }

    private float mSpeed;
    public float Speed
    {
        get
        {
            return mSpeed + NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.SPD);
        }
        set
        {
            mSpeed = value;
        }
    }

    private float mMending;
    public float Mending
    {
        get
        {
            return mMending + NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.MENDING);
        }
        set
        {
            mMending = value;
        }
    }

    public float FittingCost;

    /// <summary>
    /// Returns a "(base + bonus)" suffix only when the named variant is enabled and its bonus for
    /// the stat is positive, e.g. fullValue 12 with bonus 3 gives " (9 + 3) "; otherwise an empty
    /// string.
    /// </summary>
    protected string GetExtraTooltipBreakdown(float fullValue, CharacterEnums.CharacterSubStats stat)
    {
        string extraBreakdown = "";
        if (NamedVariant.Enabled)
        {
            float bonus = NamedVariant.GetBonus(stat);
            if (bonus > 0)
            {
                extraBreakdown = " (" + (fullValue - bonus) + " + " + bonus + ") ";
            }
        }

        return extraBreakdown;
    }

    public List<ResistType> Resists = new List<ResistType>();
    public List<ResistType> Immunities = new List<ResistType>();
    public List<ResistType> Vulnerabilities = new List<ResistType>();

    /// <summary>
    /// Either an item id or "id:count"; parsed by GetBrokenDownItemComponents.
    /// </summary>
    public string TurnIntoThisWhenBroken = "";
    public int RepairScrapCount;

    //CLASS USE
    public List<string> ClassRequirement = new List<string>();

    public string RepairMat = "";
    public int RepairMatCount;
    public int RepairCoin = 100;

    public LegendaryEffect LegendaryEffect;

    //NAMED ITEMS
    public GearNamedVariant NamedVariant = new GearNamedVariant();
    // used for saying name [gear part 1] [gear part 2]
    public override string DisplayName
    {
        get
        {
            if (NamedVariant.Enabled)
            {
                // The non-greedy pattern strips every bracketed segment including the brackets,
                // e.g. "Blade [of] Dawn" becomes "Blade  Dawn", and the result is wrapped in a
                // colour tag.
                return "<color=#c6000f>" + Regex.Replace(NamedVariant.DisplayName, @"\[(.*?)\]", string.Empty) + "</color>";
            }
            return base.DisplayName;
        }
    }

    public Equipment()
    {
        CanDiscard = true;
    }

    /// <summary>
    /// True if any enchantment in the list reports the effect; false on an empty list.
    /// </summary>
    public bool HasEnchantment(EnchantmentEffect effect)
    {
        for (int i = 0; i < Enchantments.Count; i++)
        {
            if (Enchantments[i].HasEffect(effect))
            {
                return true;
            }          
        }

        return false;
    }

    /// <summary>
    /// Picks a fresh value for each modifier between its low and high range; calling again rerolls
    /// them all.
    /// </summary>
    public void RollNamedStats()
    {
        foreach (GearStatModifiers m in NamedVariant.StatsToModify)
        { 
            m.Modifier = UnityEngine.Random.Range(m.LowRange, m.HighRange);
        }
    }

    /// <summary>
    /// Returns the effect from the first enchantment, in list order, that has it, or null.
    /// </summary>
    public GearEnchantmentEffect GetFirstInstanceOfEnchantment(EnchantmentEffect effect)
    {
        for (int i = 0; i < Enchantments.Count; i++)
        {
            GearEnchantmentEffect geef = Enchantments[i].GetEffect(effect);
            if (geef != null)
            {
                return geef;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the same way as GetFirstInstanceOfEnchantment.
    /// </summary>
    public GearEnchantmentEffect GetEnchantment(EnchantmentEffect effect)
    {
        for (int i = 0; i < Enchantments.Count; i++)
        {
            GearEnchantmentEffect geef = Enchantments[i].GetEffect(effect);
            if (geef != null)
            {
                return geef;
            }
        }

        return null;
    }

    /// <summary>
    /// Each enchantment contributes at most once: as soon as one of its effects matches, its
    /// AddUpValueA total is added and the inner loop breaks. Effect ids the manager cannot resolve
    /// are skipped.
    /// </summary>
    public float CheckForEnchantmentBonus(EnchantmentEffect effectId)
    {
        float add = 0;

        for (int i = 0; i < Enchantments.Count; i++)
        {
            for (int k = 0; k < Enchantments[i].Effects.Count; k++)
            {
                GearEnchantmentEffect effect = EnchantmentManager.Instance.GetEnchantmentEffect(Enchantments[i].Effects[k]);
                if (effect != null && effect.EffectType == effectId)
                {
                    add += Enchantments[i].AddUpValueA();
                    break;
                }
            }
        }

        return add;
    }

    public int GetCostOfRepair()
    {
        // A negative percent only occurs for unbreakable gear, which costs nothing to repair.
        if (Durability.DurabilityPercent < 0)
        {
            return 0;
        }

        // Charges the missing fraction of RepairCoin, rounded up, then scales by the regional
        // event multiplier and rounds up again, e.g. 75% durability and 100 coin gives 25, times
        // 1.2 gives 30.
        float cost = Mathf.Ceil((1 - Durability.DurabilityPercent) * (RepairCoin));
        cost = Mathf.Ceil(cost * GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.GearRepairCostChange));

        return (int)cost;
    }

    /// <summary>
    /// Each enchantment receives the value returned by the previous one, so list order decides how
    /// modifications compound.
    /// </summary>
    public float ProcessTakingDamageGearCheck(BaseClass user, BaseClass.TakeDamageObject dmgObject, float value)
    {
        for (int k = 0; k < Enchantments.Count; k++)
        {
            value = Enchantments[k].ProcessTakingDamageGearCheck(user, dmgObject, value);
        }

        return value;
    }

    public void InformOfFinalDamageTaken(BaseClass user, BaseClass.TakeDamageObject dmgObject, float value)
    {
        for (int k = 0; k < Enchantments.Count; k++)
        {
            Enchantments[k].InformOfFinalDamageTaken(user, dmgObject, value);
        }
    }

    public void OnCombatStart(BaseClass user)
    {
        for (int k = 0; k < Enchantments.Count; k++)
        {
            Enchantments[k].OnCombatStart(user);
        }
    }

    /// <summary>
    /// Sets damage equal to the maximum so CurrentDurability becomes 0; unbreakable gear is left
    /// untouched.
    /// </summary>
    public void ForceZeroDurability()
    {
        if (Durability.CanBreak)
        {
            Durability.DurabilityDmgTracker = Durability.Durability;
        }
    }

    public override int GetCost(bool showSellPrice = false, bool checkWorldEvents = true)
    {
        float baseCost = base.GetCost(showSellPrice, checkWorldEvents);

        // The check is always true, since this is an Equipment instance.
        if (this != null)
        {
            // Scales the price by remaining durability, e.g. 200 at 50% gives 100; negative
            // percents (unbreakable gear) leave it unscaled.
            if (Durability.DurabilityPercent >= 0)
                baseCost *= Durability.DurabilityPercent;
        }

        return Utility.RoundToInt(baseCost);
    }
    /// <summary>
    /// Equipment is always created with a stack count of 1.
    /// </summary>
    public Equipment(string name, string desc, string iconName, ItemType type, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] tags, float chanceToLootFromSpecialEnemy, bool isStealable) : base(name, desc, iconName, 1, type, itemAttributes, uId, rare, tags, chanceToLootFromSpecialEnemy, isStealable)
    {
        CanDiscard = true;

        // Accessories get no enchantment slots; rarities outside the switch keep the default 0.
        if (type == ItemType.Accessory)
        {
            AllowedEnchantmentSlots = 0;
            StartingEnchantmentSlots = 0;
        }
        else
        {
            // Rare through Legendary all get 2 slots; Common gets 1.
            switch (rare)
            {
                case RarityTier.Common:
                    AllowedEnchantmentSlots=1;
                    StartingEnchantmentSlots = 1;
                    break;
                case RarityTier.Rare:
                    AllowedEnchantmentSlots = 2;
                    StartingEnchantmentSlots = 2;
                    break;
                case RarityTier.Epic:
                    AllowedEnchantmentSlots = 2;
                    StartingEnchantmentSlots = 2;
                    break;
                case RarityTier.Legendary:
                    AllowedEnchantmentSlots = 2;
                    StartingEnchantmentSlots = 2;
                    break;
            }
        }
        
    }

    public bool HasResist(ResistType resist)
    {
        return Resists.Contains(resist);
    }

    public bool HasVulnerability(ResistType resist)
    {
        return Vulnerabilities.Contains(resist);
    }

    /// <summary>
    /// Immunity comes either from a DamageTypeImmunity enchantment matching the damage type or from
    /// the Immunities list; enchantments are checked first.
    /// </summary>
    public bool HasImmunity(ResistType resist)
    {
        for (int i = 0; i < Enchantments.Count; i++)
        {
            for (int k = 0; k < Enchantments[i].Effects.Count; k++)
            {
                GearEnchantmentEffect effect = EnchantmentManager.Instance.GetEnchantmentEffect(Enchantments[i].Effects[k]);
                if (effect == null)
                    continue;
                EnchantmentEffect enc = effect.EffectType;
                if (enc == EnchantmentEffect.DamageTypeImmunity && effect.RelatedDamageType == resist)
                {
                    return true;
                }
            }
        }
        return Immunities.Contains(resist);
    }

    /// <summary>
    /// Sums enchantment values for the sub-stat; WeaponPower effects count towards ATK in addition
    /// to SubStatIncrease effects. Unresolvable effect ids are logged and skipped.
    /// </summary>
    public float GetBonusSubStat(CharacterEnums.CharacterSubStats subStat)
    {
        float bonus = 0;
        for(int l = 0; l < Enchantments.Count; l++)
        {
            for(int k = 0; k < Enchantments[l].Effects.Count; k++)
            {
                GearEnchantmentEffect effect = EnchantmentManager.Instance.GetEnchantmentEffect(Enchantments[l].Effects[k]);
                if (effect == null)
                {
                    Debug.Log(Enchantments[l].Effects[k] + " was not found in the list");
                    continue;
                }

                EnchantmentEffect enc = effect.EffectType;
                switch (enc)
                {
                    case EnchantmentEffect.SubStatIncrease:
                        if (effect.RelatedSubStat == subStat)
                            bonus += effect.ValueA;
                        break;
                    case EnchantmentEffect.WeaponPower:
                        if (subStat == CharacterEnums.CharacterSubStats.ATK)
                            bonus += effect.ValueA;
                        break;
                }
            }
        }
        return bonus;
    }

    public void RepairItem()
    {
        Durability.DurabilityDmgTracker = 0;
    }

    /// <summary>
    /// MemberwiseClone copies references, so the enchantment list is rebuilt with new entries and
    /// copied effect lists; the resistance and class lists are still shared with the original.
    /// </summary>
    public override Item getCopy()
    {
        Equipment returnItem = ((Equipment)MemberwiseClone());
        returnItem.Enchantments = new List<EnchantmentItemEffectsData>();
        for (int i = 0; i < Enchantments.Count; i++)
        {
            EnchantmentItemEffectsData addThis = new EnchantmentItemEffectsData();
            addThis.Effects = new List<string>(Enchantments[i].Effects);
            addThis.EnchantmentScrollId = Enchantments[i].EnchantmentScrollId;
            addThis.RequiredEquipmentType = Enchantments[i].RequiredEquipmentType;
            addThis.SlotsUsed = Enchantments[i].SlotsUsed;
            returnItem.Enchantments.Add(addThis);
        }

        // The copy starts with a blank named variant and a new unique id.
        returnItem.NamedVariant = new GearNamedVariant();
        returnItem.generatedUniqueId = ShortGuid.NewGuid();

        // A new tracker keeps the base maximum but starts with no damage, linked to the copy
        // rather than the original.
        returnItem.Durability = new DurabilityOnItem();
        returnItem.Durability.SetBaseDurability(returnItem, Durability.GetBaseDurability());

        return returnItem;
    }

    public virtual int GetStatModifier(CharacterEnums.CharacterStats stat)
    {
        return 0;
    }

    /// <summary>
    /// MOV, SPD, EVA and MENDING go through their property getters, which already include the named
    /// bonus; other sub-stats add it here, so the bonus is counted once either way. E.g. SPD with
    /// base 2, named 1, enchantments 1 gives 4 before rounding.
    /// </summary>
    public virtual int GetSubStatModifier(CharacterEnums.CharacterSubStats subStat)
    {
        float returnValue = GetBonusSubStat(subStat);
        switch (subStat)
        {
            case CharacterEnums.CharacterSubStats.MOV:
                return Utility.RoundToInt(MoveMod + returnValue);
            case CharacterEnums.CharacterSubStats.SPD:
                return Utility.RoundToInt(Speed + returnValue);
            case CharacterEnums.CharacterSubStats.EVA:
                return Utility.RoundToInt(EvasionMod + returnValue);
            case CharacterEnums.CharacterSubStats.MENDING:
                return Utility.RoundToInt(Mending + returnValue);
            default:
                returnValue += NamedVariant.GetBonus(subStat);
                return Utility.RoundToInt(returnValue);
        }
    }

    /// <summary>
    /// Damage is capped at the current maximum so the tracker never exceeds it; the method always
    /// returns false.
    /// </summary>
    public bool TakeDamage(float dmg)
    {
        Durability.DurabilityDmgTracker += dmg;
        Durability.DurabilityDmgTracker = Mathf.Min(Durability.Durability, Durability.DurabilityDmgTracker);
        return false;
    }

    public Item GetBrokenDownItemComponents()
    {
        int amt = 1;
        string read = TurnIntoThisWhenBroken;
        // "id:3" yields the item with a count of 3; without a colon the count is 1. A non-numeric
        // count makes int.Parse throw.
        if (read.Contains(":"))
        {
            amt = int.Parse(read.Split(':')[1]);
            read = read.Split(':')[0];
        }

        Item it = DynamicDataManager.Instance.LootManager.GetCopyOfItem(read);
        it.itenCount = amt;

        return it;
    }

    /// <summary>
    /// Only records the broken gear and its owner while in town; in any other world state nothing
    /// happens.
    /// </summary>
    public void DestroyItem(BaseClass bc)
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.Town)
        {
            PartyManager.BrokenGear bg = new PartyManager.BrokenGear();
            bg.BC = bc;
            bg.Gear = this;
            PartyManager.Instance.BrokenItems.Add(bg);
        }
    }

    public virtual string GetFormattedDetailsText(Equipment comparison)
    {
        return "";
    }

    /// <summary>
    /// The order here is the format LoadData reads; lists are written as a count followed by their
    /// entries.
    /// </summary>
    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        Durability.SaveData(writer);
        writer.Write(mEvasionMod);
        writer.Write(mMoveMod);
        writer.Write(mSpeed);
        writer.Write(FittingCost);
        writer.Write(mMending);

        writer.Write(Resists.Count);
        foreach (ResistType resist in Resists)
        {
            writer.Write(resist);
        }
        writer.Write(Immunities.Count);
        foreach (ResistType resist in Immunities)
        {
            writer.Write(resist);
        }
        writer.Write(Vulnerabilities.Count);
        foreach (ResistType resist in Vulnerabilities)
        {
            writer.Write(resist);
        }

        writer.Write(TurnIntoThisWhenBroken);

        writer.Write(ClassRequirement.Count);
        foreach (string cr in ClassRequirement)
        {
            writer.Write(cr);
        }
        writer.Write(RepairMat);
        writer.Write(RepairMatCount);
        writer.Write(RepairScrapCount);
        writer.Write(RepairCoin);

        writer.Write(Enchantments.Count);
        foreach (EnchantmentItemEffectsData enc in Enchantments)
        {
            enc.SaveData(writer);
        }

        NamedVariant.SaveData(writer);
        writer.Write(LegendaryEffect);

        writer.Write(NextCanEquipDate);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        // A fresh tracker is created, filled, then re-linked to this item so its Durability getter
        // has an owner.
        Durability = new DurabilityOnItem();
        Durability.LoadData(reader);
        Durability.SetBaseDurability(this, Durability.GetBaseDurability());

        // These setters store the raw saved values into the base fields.
        EvasionMod = reader.Read<float>();
        MoveMod = reader.Read<float>();
        Speed = reader.Read<float>();
        FittingCost = reader.Read<float>();

        // Older saves have no mending value, so the current mMending is kept.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7020BuildNumber)
            Mending = reader.Read<float>();

        Resists = new List<ResistType>();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            Resists.Add(reader.Read<ResistType>());
        }
        Immunities = new List<ResistType>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            Immunities.Add(reader.Read<ResistType>());
        }
        Vulnerabilities = new List<ResistType>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            Vulnerabilities.Add(reader.Read<ResistType>());
        }

        TurnIntoThisWhenBroken = reader.Read<string>();

        ClassRequirement = new List<string>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            ClassRequirement.Add(reader.Read<string>());
        }

        // Saves from before repair data was stored take repair fields and base cost from the
        // catalog template matching uniqueID, and damage is reset to zero.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.AddedRepairItemsBuildNumber)
        {
            RepairMat = reader.Read<string>();
            RepairMatCount = reader.Read<int>();
            RepairScrapCount = reader.Read<int>();
            RepairCoin = reader.Read<int>();
        }
        else
        {
            Equipment eq = DynamicDataManager.Instance.LootManager.GetCopyOfItem(uniqueID) as Equipment;
            RepairMat = eq.RepairMat;
            RepairMatCount = eq.RepairMatCount;
            RepairScrapCount = eq.RepairScrapCount;
            RepairCoin = eq.RepairCoin;

            mCost = eq.mCost;

            Durability.DurabilityDmgTracker = 0;
        }

        // Older saves have no enchantment block; the existing list is kept.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.SpringContentUpdateBuildNumber)
        {
            count = reader.Read<int>();
            Enchantments = new List<EnchantmentItemEffectsData>();
            for (int j = 0; j < count; j++)
            {
                EnchantmentItemEffectsData enc = new EnchantmentItemEffectsData();
                enc.LoadData(reader);
                Enchantments.Add(enc);
            }
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7013BuildNumber)
        {
            NamedVariant.LoadData(reader);
        }
      
        // Slots are not saved but recomputed from item type and rarity: Common gets 1, Rare and
        // Epic 2, and any other tier keeps the counts it already holds.
        if (itemType == ItemType.Accessory)
        {
            AllowedEnchantmentSlots = 0;
            StartingEnchantmentSlots = 0;
        }
        else
        {
            switch (rarity)
            {
                case RarityTier.Common:
                    AllowedEnchantmentSlots = 1;
                    StartingEnchantmentSlots = 1;
                    break;
                case RarityTier.Rare:
                case RarityTier.Epic:
                    AllowedEnchantmentSlots = 2;
                    StartingEnchantmentSlots = 2;
                    break;
            }
        }

        // Legendary effect and the equip date are read only when the save version includes them,
        // matching the tail of SaveData.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8007BuildNumber)
        {
            LegendaryEffect = reader.Read<LegendaryEffect>();
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update10007BuildNumber)
        {
            NextCanEquipDate = reader.Read<int>();
        }
    }
}
