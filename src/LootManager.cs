/*
 * Loads the game's item catalogue from JSON loot files and answers requests for loot, rewards,
 * shop stock and named gear from it. InitLootTables starts one coroutine per item family. Each
 * coroutine waits until DynamicDataManager reports item art loaded, parses its file into
 * ItemDatabase plus a per-family index (weapons, armor and offhand by type, consumables by type,
 * resources by tag and id, enchantments), then reports its segment complete. The query methods
 * read those shared indexes, filter on the lootable flag and on rarity cast to an int tier capped
 * at 4, and return either getCopy results or uniqueID strings that callers resolve through
 * GetCopyOfItem. Items added at runtime are tracked separately, and SaveData and LoadData write
 * and read just those, in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CharacterEnums;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Plain class, not a MonoBehaviour, so its coroutines run through SystemsManager. The shop-list
/// methods reach the type indexes through DynamicDataManager.Instance.LootManager rather than
/// through this, so they read whichever instance is registered there.
/// </summary>
public class LootManager
{
    #region instance
    /// <summary>
    /// A database containing the Items in the game. Filled from lists of items
    /// </summary>
    private Dictionary<string, Item> ItemDatabase = new Dictionary<string, Item>();

    /// <summary>
    /// Items registered at runtime through AddItem, including ones restored by LoadData. They also
    /// sit in ItemDatabase; this dictionary only decides what SaveData writes out. It is keyed by
    /// uniqueID, so re-adding an id replaces the earlier entry.
    /// </summary>
    private Dictionary<string, Item> DynamicGenericItems = new Dictionary<string, Item>();

    /// <summary>
    /// Readable counterpart of DynamicGenericItems, filled by AddReadableItem. Entries here also go
    /// into ItemDatabase and ReadableItems, and SaveData writes this set second.
    /// </summary>
    private Dictionary<string, Item> DynamicReadableItems = new Dictionary<string, Item>();

    /// <summary>
    /// Every consumable parsed from consumables.json, keyed by id, whether or not it can drop;
    /// GetPurchasableProvisions scans this one rather than ConsumablesByType.
    /// </summary>
    private Dictionary<string, ConsumableEquipment> Consumables = new Dictionary<string, ConsumableEquipment>();
    /// <summary>
    /// Consumables grouped by ConsumableType. A key is created for each type seen while loading,
    /// but only items with CanDrop are put in its list, so a list can exist and be empty.
    /// GetRandomItemId indexes the potion, supplies and elixir keys directly and throws
    /// KeyNotFoundException if the file had no item of one of those types.
    /// </summary>
    private Dictionary<ConsumableTypeEnum, List<ConsumableEquipment>> ConsumablesByType = new Dictionary<ConsumableTypeEnum, List<ConsumableEquipment>>();
    /// <summary>
    /// Weapons grouped by WeaponType; after loading, each list is ordered by ascending cost.
    /// Several queries index this by type directly, so a type with no weapon in the file has no key
    /// to find.
    /// </summary>
    private Dictionary<WeaponTypeEnum, List<WeaponEquipment>> Weapons = new Dictionary<WeaponTypeEnum, List<WeaponEquipment>>();
    /// <summary>
    /// Armor grouped by ArmorType and ordered by ascending cost after loading. Relics from
    /// relics.json are not put here and are reached only through ItemDatabase lookups.
    /// </summary>
    private Dictionary<ArmorTypeEnum, List<ArmorEquipment>> Armor = new Dictionary<ArmorTypeEnum, List<ArmorEquipment>>();
    /// <summary>
    /// Offhand items grouped by OffhandType and ordered by ascending cost after loading.
    /// </summary>
    private Dictionary<OffhandTypeEnum, List<OffhandEquipment>> Offhand = new Dictionary<OffhandTypeEnum, List<OffhandEquipment>>();
    /// <summary>
    /// Readables from readables.json plus any added at runtime through AddReadableItem.
    /// </summary>
    private Dictionary<string, ReadableItem> ReadableItems = new Dictionary<string, ReadableItem>();
    /// <summary>
    /// Every trade good from resources.json keyed by id; all of them are created with Common
    /// rarity.
    /// </summary>
    private Dictionary<string, TradeGoodItem> Resources = new Dictionary<string, TradeGoodItem>();
    /// <summary>
    /// Maps each tag string found on a resource to the ids carrying it. A resource with three tags
    /// is listed under all three, so one id can be reached from several tags.
    /// </summary>
    private Dictionary<string, List<string>> ResourcesIdsByTag = new Dictionary<string, List<string>>();
    /// <summary>
    /// The same mapping limited to resources whose purchasable field is exactly "true";
    /// GetRandomResourceIdByTag prefers this one when asked for store stock.
    /// </summary>
    private Dictionary<string, List<string>> StoreResourcesIdsByTag = new Dictionary<string, List<string>>();
    /// <summary>
    /// Resource ids grouped by ResourceId. The loader seeds an empty list for every value below
    /// Count and for Other before parsing, so GetResourceItemsById returns an empty list rather
    /// than throwing for those values.
    /// </summary>
    private Dictionary<ResourceId, List<string>> ResourcesByEnumId = new Dictionary<ResourceId, List<string>>();
    /// <summary>
    /// Ids of resources flagged IsGenericDrop. GetRandomResourceAsQuestReward picks from it; with
    /// no such resource, Random.Range(0, 0) returns 0 and the indexing throws.
    /// </summary>
    private List<string> GenericDropResources = new List<string>();
    /// <summary>
    /// Enchantment scroll items keyed by id, lootable or not. The filtered pickers copy the values
    /// into a fresh list before removing entries, so the stored dictionary keeps every scroll.
    /// </summary>
    private Dictionary<string, EnchantmentEquipmentItem> Enchantments = new Dictionary<string, EnchantmentEquipmentItem>();

    /// <summary>
    /// Each weapon is listed under every class string in its ClassRequirement, so a weapon usable
    /// by two classes sits in two lists.
    /// </summary>
    private Dictionary<string, List<WeaponEquipment>> WeaponByClass = new Dictionary<string, List<WeaponEquipment>>();

    /// <summary>
    /// Twelve common goods used by the RandomTradeGoodsAvailable event, which draws two different
    /// entries from it; that draw loop can end only because the array holds at least two values.
    /// </summary>
    private static ResourceId[] CommonCityResources = new ResourceId[] { ResourceId.Ale, ResourceId.Fish, ResourceId.Furs, ResourceId.Grain, ResourceId.Iron, ResourceId.Meat, ResourceId.Medicine, ResourceId.Salt, ResourceId.Spice, ResourceId.Stone, ResourceId.Wine, ResourceId.Wood };
    #endregion

    /// <summary>
    /// Only starts the loaders and returns at once; nothing is loaded when this call ends. Each
    /// loader yields until ItemArtLoaded is set, then parses its whole file in one step and reports
    /// its own DynamicDataIsLoadedEnum segment, so callers must wait on those flags or on
    /// FinishedLoading before querying.
    /// </summary>
    public void InitLootTables()
    {
        SystemsManager.Instance.StartChildCoroutine(_loadConsumables());
        SystemsManager.Instance.StartChildCoroutine(_loadWeapons());
        SystemsManager.Instance.StartChildCoroutine(_loadArmor());
        SystemsManager.Instance.StartChildCoroutine(_loadOffhand());
        SystemsManager.Instance.StartChildCoroutine(_loadResources());
        SystemsManager.Instance.StartChildCoroutine(_loadReadables());
        SystemsManager.Instance.StartChildCoroutine(_loadEnchantments());
        // This coroutine just polls DynamicDataManager.FinishedLoading until it turns true; it
        // sets no flag itself, so it does not mark loading done.
        SystemsManager.Instance.StartChildCoroutine(_finishedLoadingLootTables());
    }

    /// <summary>
    /// Makes a renamed, stat-rolled copy of one piece of equipment. The tier comes from dungeon
    /// difficulty, or 5 outside a dungeon, and picks a rarity; GetEquipmentAtTierLevel supplies a
    /// copy of that rarity and type, RollNamedStats rolls its modifiers, at most two survive, and
    /// those stats choose a prefix and suffix from config. Each allowed enchantment slot is then
    /// filled with a random enchantment whose effects don't repeat ones already on the item.
    /// Returns null for tiers below 2.
    /// </summary>
    public Item GetNamedGear(BaseEnemy enemy, string type, int overrideNum = -1)
    {

        // Outside a dungeon the tier is fixed at 5, which leads to Masterwork unless overrideNum
        // says otherwise.
        int tier = GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON ? TioDungeons.Instance.DungeonDifficulty : 5;

        GearStatModifiers r = null;

        // Tier 0 or 1 skips everything and falls through to the null return at the end.
        if (tier >= 2)
        {
            RarityTier rt = RarityTier.Rare;
            int MaxStats = 2;
            // Tier 2 maps to Rare, 3 to Epic, 4 to Legendary and 5 to Masterwork; any other tier
            // of 2 or more keeps the Rare default.
            switch (tier)
            {
                case 2:
                    rt = RarityTier.Rare;
                    break;
                case 3:
                    rt = RarityTier.Epic;
                    break;
                case 4:
                    rt = RarityTier.Legendary;
                    break;
                case 5:
                    rt = RarityTier.Masterwork;
                    break;
            }

            // -1 means no override; any other value is cast straight to RarityTier, so 0 selects
            // the enum's first value.
            if (overrideNum != -1)
            {
                rt = (RarityTier)overrideNum;
            }

            // GetEquipmentAtTierLevel caps the int at 4 and keeps lootable items of exactly that
            // rarity, where an empty type means any weapon, armor or offhand. When nothing matches
            // it returns null, and the NamedVariant reads below then throw NullReferenceException.
            Equipment equipment = GetEquipmentAtTierLevel((int)rt, type);

            // Limit Max Stat Mods
            MaxStats = Mathf.Min(MaxStats, equipment.NamedVariant.StatsToModify.Count);
            // After rolling, the modifier list is shuffled and trimmed from the front down to
            // MaxStats, so which stats survive is random. Example: four modifiers and MaxStats 2
            // lead to two RemoveAt(0) calls, leaving the last two of the shuffled order.
            equipment.RollNamedStats();
            equipment.NamedVariant.StatsToModify.Shuffle();

            while (equipment.NamedVariant.StatsToModify.Count > MaxStats)
            {
                equipment.NamedVariant.StatsToModify.RemoveAt(0);
            }

            
            // Only the Stat of each surviving modifier is kept; the count (0, 1 or 2) picks the
            // naming branch below.
            List<CharacterEnums.CharacterSubStats> statsToChange = new List<CharacterEnums.CharacterSubStats>();
            for (int i = 0; i < equipment.NamedVariant.StatsToModify.Count; i++)
            {
                statsToChange.Add(equipment.NamedVariant.StatsToModify[i].Stat);
            }



            // Both tables map the same eight substats to arrays of words from MiscConfigData,
            // prefixes in the first and suffixes in the second. A surviving stat outside these
            // eight makes the lookup below throw KeyNotFoundException, and an empty word array
            // makes the indexing throw.
            Dictionary<CharacterEnums.CharacterSubStats, string[]> PrefixSuffix;//stats gear would have for prefix
            Dictionary<CharacterEnums.CharacterSubStats, string[]> PrefixSuffix2;//stats gear would have for suffix

            PrefixSuffix = new Dictionary<CharacterEnums.CharacterSubStats, string[]>();
            PrefixSuffix2 = new Dictionary<CharacterEnums.CharacterSubStats, string[]>();

            PrefixSuffix[CharacterSubStats.ATK] = DynamicDataManager.Instance.MiscConfigData.NamedGearPowerPre;
            PrefixSuffix2[CharacterSubStats.ATK] = DynamicDataManager.Instance.MiscConfigData.NamedGearPowerPost;

            PrefixSuffix[CharacterSubStats.ACCURACY] = DynamicDataManager.Instance.MiscConfigData.NamedGearAccPre;
            PrefixSuffix2[CharacterSubStats.ACCURACY] = DynamicDataManager.Instance.MiscConfigData.NamedGearAccPost;

            PrefixSuffix[CharacterSubStats.DEF] = DynamicDataManager.Instance.MiscConfigData.NamedGearDefPre;
            PrefixSuffix2[CharacterSubStats.DEF] = DynamicDataManager.Instance.MiscConfigData.NamedGearDefPost;

            PrefixSuffix[CharacterSubStats.SPD] = DynamicDataManager.Instance.MiscConfigData.NamedGearSpeedPre;
            PrefixSuffix2[CharacterSubStats.SPD] = DynamicDataManager.Instance.MiscConfigData.NamedGearSpeedPost;

            PrefixSuffix[CharacterSubStats.CRIT_CHANCE] = DynamicDataManager.Instance.MiscConfigData.NamedGearCritChancePre;
            PrefixSuffix2[CharacterSubStats.CRIT_CHANCE] = DynamicDataManager.Instance.MiscConfigData.NamedGearCritChancePost;

            PrefixSuffix[CharacterSubStats.EVA] = DynamicDataManager.Instance.MiscConfigData.NamedGearEvaPre;
            PrefixSuffix2[CharacterSubStats.EVA] = DynamicDataManager.Instance.MiscConfigData.NamedGearEvaPost;

            PrefixSuffix[CharacterSubStats.MENDING] = DynamicDataManager.Instance.MiscConfigData.NamedGearMendingPre;
            PrefixSuffix2[CharacterSubStats.MENDING] = DynamicDataManager.Instance.MiscConfigData.NamedGearMendingPost;

            PrefixSuffix[CharacterSubStats.MOV] = DynamicDataManager.Instance.MiscConfigData.NamedGearMovePre;
            PrefixSuffix2[CharacterSubStats.MOV] = DynamicDataManager.Instance.MiscConfigData.NamedGearMovePost;

            // Both parts start empty, so an item that gets no naming branch keeps its plain
            // itemName. A count of 0 reaches the error branch too and likewise leaves the name
            // unchanged.
            string pre = "";
            string post = "";
            // One stat: Random.Range(0, 100) returns 0 to 99, so values 50 to 99 (half) give a
            // prefix followed by a space, and the rest give a suffix introduced by " of ".
            if (statsToChange.Count == 1) {
                if (Random.Range(0, 100) >= 50)
                {
                    pre = PrefixSuffix[statsToChange[0]][Random.Range(0, PrefixSuffix[statsToChange[0]].Length)] + " ";
                }
                else
                {
                    post = " of " + PrefixSuffix2[statsToChange[0]][Random.Range(0, PrefixSuffix2[statsToChange[0]].Length)];
                }
            } else if (statsToChange.Count == 2) {
                List<CharacterSubStats> shuffleList = new List<CharacterEnums.CharacterSubStats>(statsToChange);
                shuffleList.Shuffle();
                // Two stats: the first supplies the prefix and the second the suffix, in the
                // shuffled order set above; with ATK then DEF the name reads "<ATK prefix>
                // itemName of <DEF suffix>".
                pre = PrefixSuffix[statsToChange[0]][Random.Range(0, PrefixSuffix[statsToChange[0]].Length)] + " ";
                post = " of " + PrefixSuffix2[statsToChange[1]][Random.Range(0, PrefixSuffix2[statsToChange[1]].Length)];
            } else {
                Debug.LogError("Not sure how to name this named item with so many stats");
            }

            if (r != null)
            {
                equipment.NamedVariant.StatsToModify.Add(r);
            }
                

            // DisplayName carries the new name while itemName stays as loaded.
            equipment.NamedVariant.DisplayName = pre + equipment.itemName + post;
            equipment.NamedVariant.Enabled = true;

            // Collects the effect types already on the item so every later slot excludes them.
            // AllowedEnchantmentSlots sets how many enchantments are added, and 0 adds none.
            List<EnchantmentEffect> ench = new List<EnchantmentEffect>();
            for (int i = 0; i < equipment.AllowedEnchantmentSlots; i++)
            {
                List<EnchantmentEffect> notAllowed = new List<EnchantmentEffect>();
                // Weapons other than bow, staff and wand may not get RangeIncrease; armor and
                // offhand items get no such exclusion.
                if (equipment is WeaponEquipment)
                {
                    WeaponEquipment wpn = equipment as WeaponEquipment;
                    if (!(wpn.WeaponType == WeaponTypeEnum.bow || wpn.WeaponType == WeaponTypeEnum.staff || wpn.WeaponType == WeaponTypeEnum.wand))
                    {
                        notAllowed.AddRange(new List<EnchantmentEffect>() { EnchantmentEffect.RangeIncrease });
                    }
                }
                // ench is appended to the exclusion list on every slot, so effect types added in
                // earlier iterations are blocked here.
                notAllowed.AddRange(ench);
                // Uses the world tier, not the chosen rarity, as the enchantment cap; that
                // overload clamps it to 4, drops enchantments carrying any excluded effect, and
                // throws if nothing is left.
                EnchantmentEquipmentItem enchant = GetRandomEnchantment(tier, notAllowed);
                equipment.Enchantments.Add(enchant.EnchantmentData);

                // Re-scans every enchantment on the item, including any it started with, and
                // records the effect types EnchantmentManager can resolve; unresolved ids are
                // skipped. Repeats in ench are harmless because it is only used through Contains.
                for (int j = 0; j < equipment.Enchantments.Count; j++)
                {
                    for (int k = 0; k < equipment.Enchantments[j].Effects.Count; k++)
                    {
                        GearEnchantmentEffect eSearch = EnchantmentManager.Instance.GetEnchantmentEffect(equipment.Enchantments[j].Effects[k]);
                        if (eSearch != null)
                        {
                            ench.Add(eSearch.EffectType);
                        }
                    }
                }
            }

            // Runs once for each named item this method returns.
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_NAMED_ITEM);

            return equipment;
        }
        return null;
    }

    /// <summary>
    /// Gives one random dungeon reward straight to the guild and reports its kind. Five weights
    /// feed a cumulative roll, summing to 100 with or without a Scavenger. Without one, a roll of
    /// 0–9 gives scrap, 10–24 gold, 25–49 consumables, 50–79 an enchantment and 80–99 gear. Reward
    /// sizes scale with TioDungeons.DungeonDifficulty from 1 to 5.
    /// </summary>
    public ItemType GiveRandomDungeonLoot() {
        // Having a Scavenger in the party moves weight from scrap, gold and consumables toward
        // enchantments (40) and gear (28).
        bool hasScavenger = PartyManager.Instance.HasJob(CharacterJobEnum.Scavenger);
        int weightForScrap = hasScavenger ? 4 : 10;
        int weightForGold = hasScavenger ? 8 : 15;
        int weightForConsumables = hasScavenger ? 20 : 25;
        int weightForEnchantment = hasScavenger ? 40 : 30;
        int weightForGear = hasScavenger ? 28 : 20;

        // No consumables in merchant dungeons
        if (TioDungeons.Instance.NotInADungeon)
        {
            // With consumables at 0 the total drops to 75, or 80 with a Scavenger, and the
            // consumable branch below is never taken because its window is empty.
            weightForConsumables = 0;
        }
        int totalWeights = weightForScrap + weightForGold + weightForConsumables + weightForEnchantment + weightForGear;

        // Integer Random.Range excludes the upper bound, so the roll runs from 0 to totalWeights -
        // 1.
        int dieRoll = UnityEngine.Random.Range(0, totalWeights);

        int runningNum = 0;
        // Scrap branch: difficulty 1 to 5 gives 3 to 7 pieces. Any other difficulty leaves amt at
        // 0 so nothing is added, yet the method still reports Resource.
        if (dieRoll < weightForScrap)
        {
            int amt = 0;
            switch (TioDungeons.Instance.DungeonDifficulty)
            {
                case 1:
                    amt = 3;
                    break;
                case 2:
                    amt = 4;
                    break;
                case 3:
                    amt = 5;
                    break;
                case 4:
                    amt = 6;
                    break;
                case 5:
                    amt = 7;
                    break;
            }

            // Each piece is its own copy from GetCopyOfItem, added one at a time.
            for (int i = 0; i < amt; i++)
            {
                GuildManager.Instance.AddNewItemToGuildInventory(GetCopyOfItem("tioScrap"));
            }
            // The scripted-event record gets a separate copy plus the count, not the items placed
            // in the inventory.
            TIO.Quests.QuestAndDialogueLoader.Instance.InsertItemIntoScriptedEvent(GetCopyOfItem("tioScrap"), amt);
            return ItemType.Resource;
        }

        // runningNum holds the sum of the weights already tested, so each branch checks roll <
        // previous weights + its own weight.
        runningNum += weightForScrap;
        if (dieRoll < runningNum + weightForGold)
        {
            // Gold rises by 50 per difficulty step, from 100 at 1 to 300 at 5. No item is created,
            // so the result is ItemType.None.
            switch (TioDungeons.Instance.DungeonDifficulty)
            {
                case 1:
                    GuildManager.Instance.ModifyGold(100, GuildManager.GoldOriginType.Looted);
                    break;

                case 2:
                    GuildManager.Instance.ModifyGold(150, GuildManager.GoldOriginType.Looted);
                    break;

                case 3:
                    GuildManager.Instance.ModifyGold(200, GuildManager.GoldOriginType.Looted);
                    break;

                case 4:
                    GuildManager.Instance.ModifyGold(250, GuildManager.GoldOriginType.Looted);
                    break;

                case 5:
                    GuildManager.Instance.ModifyGold(300, GuildManager.GoldOriginType.Looted);
                    break;
            }

            return ItemType.None;
        }

        runningNum += weightForGold;
        if (dieRoll < runningNum + weightForConsumables)
        {
            int consumableTotalValue = 0;
            // Gold budget for consumables: 150 at difficulty 1 up to 350 at 5. Outside that range
            // it stays 0, which stops the loop at the first item that costs anything.
            switch (TioDungeons.Instance.DungeonDifficulty)
            {
                case 1:
                    consumableTotalValue = 150;
                    break;
                case 2:
                    consumableTotalValue = 200;
                    break;
                case 3:
                    consumableTotalValue = 250;
                    break;
                case 4:
                    consumableTotalValue = 300;
                    break;
                case 5:
                    consumableTotalValue = 350;
                    break;
            }

            // Provisions come back as copies of every purchasable consumable the guild has the
            // perk for.
            List<Item> purchasableConsumables = GetPurchasableProvisions();
            purchasableConsumables.Shuffle();
            int runningGoldForConsumables = 0;
            for (int i = 0; i < purchasableConsumables.Count; i++)
            {
                int itemCost = purchasableConsumables[i].GetBaseCost();
                // Items are taken in shuffled order until the next one would overshoot the budget;
                // the loop stops there instead of looking for a cheaper item. Example: budget 150
                // with costs 60, 50, 70 takes the first two (110) and stops, because 110 + 70 =
                // 180 > 150.
                if (runningGoldForConsumables + itemCost > consumableTotalValue)
                {
                    break;
                }

                runningGoldForConsumables += itemCost;
                GuildManager.Instance.AddNewItemToGuildInventory(purchasableConsumables[i]);
                TIO.Quests.QuestAndDialogueLoader.Instance.InsertItemIntoScriptedEvent(purchasableConsumables[i], 1);
                purchasableConsumables.Shuffle();
            }

            return ItemType.Consumable;
        }

        runningNum += weightForConsumables;
        if (dieRoll < runningNum + weightForEnchantment)
        {
            // The enchantment's rarity is capped at the difficulty, clamped to 4, by
            // GetRandomEnchantment(int).
            EnchantmentEquipmentItem ench = GetRandomEnchantment(TioDungeons.Instance.DungeonDifficulty);
            GuildManager.Instance.AddNewItemToGuildInventory(ench);
            TIO.Quests.QuestAndDialogueLoader.Instance.InsertItemIntoScriptedEvent(ench, 1);
            return ItemType.Enchantment;
        }

        runningNum += weightForEnchantment;

        // Gear is any lootable armor, weapon or, on 30% of calls, offhand item at or below the
        // clamped difficulty; the method returns ItemType.Armor whichever kind was picked.
        Equipment eqp = GetRandomEquipment(TioDungeons.Instance.DungeonDifficulty);
        GuildManager.Instance.AddNewItemToGuildInventory(eqp);
        TIO.Quests.QuestAndDialogueLoader.Instance.InsertItemIntoScriptedEvent(eqp, 1);
        return ItemType.Armor;
    }

    /// <summary>
    /// Get a random piece of armor from the given difficulty
    /// </summary>
    /// <param name="tier">The item rarity to look for</param>
    /// <returns></returns>
    public ArmorEquipment GetRandomArmorByTier(RarityTier tier)
    {
        // Picks one of the first three ArmorTypeEnum values with equal odds, then chooses among
        // its lootable items of exactly the asked rarity. Nothing falls back to another type: an
        // empty match list makes the final indexing throw, and a type with no key in Armor throws
        // KeyNotFoundException.
        List<ArmorEquipment> matches = new List<ArmorEquipment>();
        ArmorTypeEnum armor = (ArmorTypeEnum)(UnityEngine.Random.Range(0, 3));
        foreach (ArmorEquipment i in Armor[armor])
        {
            if (i.rarity == tier && i.lootable)
            {
                matches.Add(i);
            }
        }
        return matches[UnityEngine.Random.Range(0, matches.Count)];
    }

    /// <summary>
    /// Get a random piece of offhand from the given difficulty
    /// </summary>
    /// <param name="tier">The item rarity to look for</param>
    /// <returns></returns>
    public OffhandEquipment GetRandomOffhandByTier(RarityTier tier)
    {
        List<OffhandEquipment> matches = new List<OffhandEquipment>();
        // Random.Range(0, 1) can only return 0, so this searches the first OffhandTypeEnum value
        // on every call.
        OffhandTypeEnum offhand = (OffhandTypeEnum)(UnityEngine.Random.Range(0, 1));
        foreach (OffhandEquipment i in Offhand[offhand])
        {
            if (i.rarity == tier && i.lootable)
            {
                matches.Add(i);
            }
        }
        return matches[UnityEngine.Random.Range(0, matches.Count)];
    }

    /// <summary>
    /// Get a random weapon from the given difficulty
    /// </summary>
    /// <param name="tier">The item rarity to look for</param>
    /// <returns></returns>
    public WeaponEquipment GetRandomWeaponByTier(RarityTier tier)
    {
        List<WeaponEquipment> matches = new List<WeaponEquipment>();
        List<WeaponTypeEnum> weapons = new List<WeaponTypeEnum>();
        // Only weapon types owning at least one lootable weapon of any rarity become candidates;
        // the rarity filter comes afterwards.
        foreach (KeyValuePair<WeaponTypeEnum, List<WeaponEquipment>> i in Weapons)
        {
            if (i.Value.Find(d=>d.lootable) != null)
            {
                weapons.Add(i.Key);
            }
        }
        WeaponTypeEnum weapon = weapons[UnityEngine.Random.Range(0, weapons.Count)];
        foreach (WeaponEquipment i in Weapons[weapon])
        {
            if (i.rarity == tier && i.lootable)
            {
                matches.Add(i);
            }
        }
        // If the chosen type has no lootable weapon of that rarity, the method logs and returns
        // null without trying another type; GetRandomQuestReward reads uniqueID from the result
        // directly.
        if (matches.Count == 0)
        {
            Debug.LogError("Couldn't find  any weapons of type " + weapon + " (param tier = " + tier + ")");
            return null;
        }
        return matches[UnityEngine.Random.Range(0, matches.Count)];
    }

    private IEnumerator _finishedLoadingLootTables()
    {
        while (!DynamicDataManager.Instance.FinishedLoading)
        {
            yield return null;
        }
    }

    #region Specialty Get Loot

    /// <summary>
    /// Get resources by city data
    /// </summary>
    /// <param name="city"></param>
    /// <returns></returns>
    public List<TradeGoodItem> GetRegionalResources(CityDetails city, bool requiredReturnValue, bool stackItems=false)
    {
        // Builds a city's trade goods. A first pass over active regional events sets price
        // multipliers, flags and event-added goods; the city's preferred resources are added
        // unless exports are blocked; a second pass removes goods made unavailable; then each
        // remaining ResourceId becomes a group of items picked by tag. A ResourceId listed twice
        // produces two groups.
        if(city==null)
        {            
            Debug.LogError("city = null in GetRegionalResources. Just using a random city instead");
            // A null city is swapped for a random one from RealmSimManager and logged, so the
            // method still returns goods for some city instead of failing.
            city = RealmSimManager.Instance.GetRandomCity(true);
        }

        List<TradeGoodItem> retVal = new List<TradeGoodItem>();

        // Get events
        List<RegionalWorldEvent> events = WorldInfo.Instance.GetActiveRegionalEvents(city.UniqueId);
        // Per-resource price multipliers, read when each item is created further down.
        Dictionary<ResourceId, float> priceMultiplierByResource = new Dictionary<ResourceId, float>();
        // Assumes Grain is the first trade-good value and Count is past the last one. Every id in
        // that range starts at a multiplier of 1.
        for(ResourceId uu=ResourceId.Grain;uu<ResourceId.Count;uu++)
        {
            // Default price multiplier for all items to 1
            priceMultiplierByResource[uu] = 1.0f;
        }

        // Iterate through events and make changes
        bool moreExports = false;
        List<ResourceId> resourceAdds = new List<ResourceId>();
        // Every "sells for more" effect sets the affected goods to 1.25 instead of 1; several
        // events naming the same good still give 1.25, not a product of them.
        float exportPriceMultiplier = 1.25f;
        bool noExportedGoods = false;
        // First pass: collects flags, multipliers and the resources events add. Each
        // RandomTradeGoodsAvailable or rare-resource effect appends more ids, and a repeated id
        // later yields another group of items.
        foreach (RegionalWorldEvent e in events)
        {
            foreach (WorldEventEffectOnTradeGoods te in e.EventData.TradeGoodsEffects)
            {
                switch (te.EffectId)
                {
                    default:
                        break;
                    // NoExportsAvailable only stops the city's preferred resources from being
                    // added; goods added by events still appear.
                    case WorldEventEffectOnTradeGoodsEnum.NoExportsAvailable:
                        noExportedGoods = true;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.AllTradeGoodsSellForMore:
                        {
                            for (ResourceId ru = ResourceId.Grain; ru < ResourceId.Count; ru++)
                            {
                                priceMultiplierByResource[ru] = exportPriceMultiplier;
                            }
                            break;
                        }
                    // GoodsQuantity adds 2 to every group's count and to the extra scrap stack.
                    case WorldEventEffectOnTradeGoodsEnum.GoodsQuantity:
                        moreExports = true;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.FurSellForMore:
                        priceMultiplierByResource[ResourceId.Furs] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.IronSellForMore:
                        priceMultiplierByResource[ResourceId.Iron] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.MeatSellForMore:
                        priceMultiplierByResource[ResourceId.Meat] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.MedicineSellForMore:
                        priceMultiplierByResource[ResourceId.Medicine] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.SaltSellForMore:
                        priceMultiplierByResource[ResourceId.Salt] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.SpiceSellForMore:
                        priceMultiplierByResource[ResourceId.Spice] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.StoneSellForMore:
                        priceMultiplierByResource[ResourceId.Stone] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.WineSellForMore:
                        priceMultiplierByResource[ResourceId.Wine] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.WoodSellForMore:
                        priceMultiplierByResource[ResourceId.Wood] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.FoodSellForMore:
                        priceMultiplierByResource[ResourceId.Meat] = exportPriceMultiplier;
                        priceMultiplierByResource[ResourceId.Grain] = exportPriceMultiplier;
                        priceMultiplierByResource[ResourceId.Fish] = exportPriceMultiplier;
                        priceMultiplierByResource[ResourceId.Grain] = exportPriceMultiplier;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.AleSellForMore:
                        priceMultiplierByResource[ResourceId.Ale] = exportPriceMultiplier;
                        break;
                    // r2 is redrawn until it differs from r1, so the two added goods are always
                    // different entries of CommonCityResources.
                    case WorldEventEffectOnTradeGoodsEnum.RandomTradeGoodsAvailable:
                        {
                            int r1 = UnityEngine.Random.Range(0, CommonCityResources.Length);
                            int r2 = r1; // Make sure r1 and r2 arent duplicates
                            while (r2 == r1)
                            {
                                r2 = UnityEngine.Random.Range(0, CommonCityResources.Length);
                            }
                            resourceAdds.Add(CommonCityResources[r1]);
                            resourceAdds.Add(CommonCityResources[r2]);
                            break;
                        }
                    case WorldEventEffectOnTradeGoodsEnum.CrystalsAvailable:
                    {
                        resourceAdds.Add(ResourceId.Aether);
                        break;
                    }
                    case WorldEventEffectOnTradeGoodsEnum.GemsAvailable:
                    {
                        resourceAdds.Add(ResourceId.Gems);
                        break;
                    }
                    case WorldEventEffectOnTradeGoodsEnum.GoldAvailable:
                    {
                        resourceAdds.Add(ResourceId.Gold);
                        break;
                    }
                    // Random.Range(0, 3) yields 0, 1 or 2, each picking one of Aether, Gems or
                    // Gold with equal odds.
                    case WorldEventEffectOnTradeGoodsEnum.RareResourceAvailable:
                        int rr = UnityEngine.Random.Range(0, 3);
                        switch (rr)
                        {
                            default:
                                continue;
                            case 0:
                                resourceAdds.Add(ResourceId.Aether);
                                break;
                            case 1:
                                resourceAdds.Add(ResourceId.Gems);
                                break;
                            case 2:
                                resourceAdds.Add(ResourceId.Gold);
                                break;                                                                                      
                        }
                        break;
                    // ExportQuantity changes nothing in this method.
                    case WorldEventEffectOnTradeGoodsEnum.ExportQuantity:
                        break;
                }
            }
        }

        // Add in preferable resources for the city
        List<ResourceId> preferredResources = new List<ResourceId>();
        // Preferred resources go in after the event additions. When exports are blocked
        // preferredResources stays empty, which also removes the popularity bonus in the stacked
        // branch below.
        if (!noExportedGoods)
        {
            preferredResources = new List<ResourceId>(city.CityResources.GetPreferredResources());
            resourceAdds.AddRange(preferredResources);
        }

        // Iterate through events again to fix positive changes
        bool hasExtraScrap = false;
        // The second pass runs after the preferred goods are in, so an Unavailable effect removes
        // that good whether it came from the city or an event, and RemoveAll drops every copy of
        // it.
        foreach (RegionalWorldEvent e in events)
        {
            foreach (WorldEventEffectOnTradeGoods te in e.EventData.TradeGoodsEffects)
            {
                switch (te.EffectId)
                {
                    default:
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.ScrapAvailable:
                        hasExtraScrap = true;
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.IronUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Iron);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.FoodUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Fish);
                        resourceAdds.RemoveAll(d => d == ResourceId.Grain);
                        resourceAdds.RemoveAll(d => d == ResourceId.Meat);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.AleUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Ale);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.WineUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Wine);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.SpiceUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Spice);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.SaltUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Salt);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.MedicineUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Medicine);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.WoodUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Wood);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.StoneUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Stone);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.FurUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Furs);
                        break;
                    case WorldEventEffectOnTradeGoodsEnum.ClothUnavailable:
                        resourceAdds.RemoveAll(d => d == ResourceId.Cloth);
                        break;
                }
            }
        }

        // Add in extra scrap
        if (hasExtraScrap)
        {
            // Extra scrap is one entry with itenCount 4, or 6 when GoodsQuantity is active.
            Item item = GetCopyOfItem("tioScrap");
            int ct = 4;
            if (moreExports)
            {
                ct += 2;
            }
            item.itenCount = ct;
            retVal.Add(item as TradeGoodItem);
        }

        // For each existing resource type, add group of normal items and preferable items
        foreach (ResourceId ru in resourceAdds)
        {
            // Converts the ResourceId into the tag looked up in the resource tag indexes; an id
            // not listed here, such as Other, falls back to the "grain" tag with a log.
            string rTag = "";
            switch (ru)
            {
                case (ResourceId.Aether):
                    rTag = "aether";
                    break;
                case (ResourceId.Ale):
                    rTag = "ale";
                    break;
                case (ResourceId.Fish):
                    rTag = "fish";
                    break;
                case (ResourceId.Furs):
                    rTag = "fur";
                    break;
                case (ResourceId.Gems):
                    rTag = "gems";
                    break;
                case (ResourceId.Gold):
                    rTag = "gold";
                    break;
                case (ResourceId.Grain):
                    rTag = "grain";
                    break;
                case (ResourceId.Iron):
                    rTag = "iron";
                    break;
                case (ResourceId.Meat):
                    rTag = "meat";
                    break;
                case (ResourceId.Medicine):
                    rTag = "medicine";
                    break;
                case (ResourceId.Salt):
                    rTag = "salt";
                    break;
                case (ResourceId.Spice):
                    rTag = "spice";
                    break;
                case (ResourceId.Stone):
                    rTag = "stone";
                    break;
                case (ResourceId.Wine):
                    rTag = "wine";
                    break;
                case (ResourceId.Wood):
                    rTag = "wood";
                    break;
                case (ResourceId.Cloth):
                    rTag = "cloth";
                    break;
                default:
                    Debug.Log("Couldnt find a id " + ru + " so for now to prevent issues just giving grain");
                    rTag = "grain";
                    break;
            }

            // The count is 3 when the city lists this good among its preferred resources and 2
            // otherwise; it reads the city directly, so it still applies when exports are blocked.
            int itemCountToGive = city.CityResources.GetPreferredResources().Contains(ru) ? 3 : 2;

            // Example: a preferred good with GoodsQuantity active gives 3 + 2 = 5.
            if (moreExports)
            {
                itemCountToGive += 2;
            }

            // Stacked mode draws one item id for the group and sets its count to the group size,
            // plus 1 when the good is in preferredResources, so a preferred good with
            // GoodsQuantity becomes one stack of 6. Unstacked mode adds separate single items with
            // no popularity bonus.
            if (stackItems)
            {
                // fromStore true prefers purchasable ids and falls back to every id with the tag.
                // An unknown tag returns "", and when GetCopyOfItem finds no item it logs and
                // returns null, so this group is skipped.
                string finalItemIdSelection = GetRandomResourceIdByTag(rTag, true);
                TradeGoodItem finalItem = (TradeGoodItem)GetCopyOfItem(finalItemIdSelection);
                if (finalItem == null)
                {
                    Debug.Log("Couldnt find item to add");
                    continue;
                }

                int priceBoostFromPopularity = 0;
                if (preferredResources.Contains(ru))
                {
                    priceBoostFromPopularity = 1;
                }
                // Goods outside the range seeded at the top fall back to a multiplier of 1.
                finalItem.PriceMultiplier = priceMultiplierByResource.ContainsKey(ru) ? priceMultiplierByResource[ru] : 1.0f;
                finalItem.itenCount = itemCountToGive + priceBoostFromPopularity;
                retVal.Add(finalItem);
            }
            else
            {
                // Every unit draws its own id, so two units of one good can be different items
                // sharing the tag.
                for (int i = 0; i < itemCountToGive; i++)
                {
                    string finalItemIdSelection = GetRandomResourceIdByTag(rTag, true);
                    TradeGoodItem finalItem = (TradeGoodItem)GetCopyOfItem(finalItemIdSelection);
                    if (finalItem == null)
                    {
                        Debug.Log("Couldnt find item to add");
                        continue;
                    }

                    finalItem.PriceMultiplier = priceMultiplierByResource.ContainsKey(ru) ? priceMultiplierByResource[ru] : 1.0f;
                    retVal.Add(finalItem);
                }
            }            
        }

        return retVal;
    }

    /// <summary>
    /// Picks a random id carrying the tag. With fromStore true and the tag present in the store
    /// index, only purchasable ids are used; otherwise the full index is used. An unknown tag, or a
    /// tag whose list is empty (the indexing throws and the catch absorbs it), returns "".
    /// </summary>
    public string GetRandomResourceIdByTag(string tag, bool fromStore = false)
    {
        try
        {
            List<string> resources;
            if (fromStore && StoreResourcesIdsByTag.TryGetValue(tag, out resources))
            {
                return resources[UnityEngine.Random.Range(0, resources.Count)];
            }
            if (ResourcesIdsByTag.TryGetValue(tag, out resources))
            {
                return resources[UnityEngine.Random.Range(0, resources.Count)];
            }
        }
        catch (System.Exception e)
        {

        }
        return "";
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it show up in later calls.
    /// Values outside the seeded range throw KeyNotFoundException.
    /// </summary>
    public List<string> GetResourceItemsById(ResourceId id)
    {
        return ResourcesByEnumId[id];
    }

    /// <summary>
    /// Picks uniformly among the generic-drop resource ids.
    /// </summary>
    public string GetRandomResourceAsQuestReward()
    {
        return GenericDropResources[UnityEngine.Random.Range(0, GenericDropResources.Count)];
    }

    /// <summary>
    /// Roll 0–99: 55–99 (45%) gives armor, 10–54 (45%) a weapon and 0–9 (10%) an offhand, each of
    /// exactly the given rarity. The armor and offhand pickers throw when nothing matches, and a
    /// null weapon makes the uniqueID read throw.
    /// </summary>
    public string GetRandomQuestReward(RarityTier rarity)
    {
        int diceroll = UnityEngine.Random.Range(0, 100);
        if (diceroll >= 55)
        {
            return GetRandomArmorByTier(rarity).uniqueID;
        }
        if (diceroll >= 10)
        {
            return GetRandomWeaponByTier(rarity).uniqueID;
        }
        return GetRandomOffhandByTier(rarity).uniqueID;
    }

    /// <summary>
    /// Gets a loot drop item using a tag
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="isArmor"></param>
    /// <param name="isWeapon"></param>
    /// <param name="isOffhand"></param>
    /// <param name="armor"></param>
    /// <param name="weapon"></param>
    /// <param name="offhand"></param>
    /// <returns></returns>
    public string GetLootDropByTagAndRarity(
        ItemType itemType,
        string tag, List<RarityTier> rarity, 
        int difficulty, bool isBossFight,
        ArmorTypeEnum armor = ArmorTypeEnum.TOTAL, 
        WeaponTypeEnum weapon = WeaponTypeEnum.TOTAL, 
        OffhandTypeEnum offhand = OffhandTypeEnum.TOTAL,
        bool isArmor = false, bool isWeapon = false, 
        bool isOffhand = false)
    {
        // Collects every ItemDatabase item of the given itemType whose tags contain tag ("" skips
        // the tag test) and whose rarity is in the list (an empty list allows any). Subtype
        // filters apply only when the matching isArmor, isWeapon or isOffhand flag is set and the
        // item is of that class, and TOTAL means any subtype. The difficulty then takes a random
        // step of ±1, and an id is chosen by tier; "" means nothing fitted.
        List<Item> fits = new List<Item>();
        // Tier floor for the non-enchantment path; it drops to 0 only when an enchantment item is
        // seen, which also sends the method down the enchantment path.
        int minTierIfIsNotEnchatmentEquipment = 1;
        bool isEnchantmentEquipment = false;
        foreach (KeyValuePair<string, Item> itemKV in ItemDatabase)
        {
            if (itemKV.Value.itemType == itemType)
            {
                if (tag == "" || itemKV.Value.tags.Contains(tag))
                {
                    if (rarity.Count == 0 || rarity.Contains(itemKV.Value.rarity))
                    {
                        bool doAdd = true;
                        if (isArmor && itemKV.Value is ArmorEquipment)
                        {
                            if (armor != ArmorTypeEnum.TOTAL && (itemKV.Value as ArmorEquipment).ArmorType != armor)
                            {
                                doAdd = false;
                            }
                        }
                        else if (isWeapon && itemKV.Value is WeaponEquipment)
                        {
                            if (weapon != WeaponTypeEnum.TOTAL && (itemKV.Value as WeaponEquipment).WeaponType != weapon)
                            {
                                doAdd = false;
                            }
                        }
                        else if (isOffhand && itemKV.Value is OffhandEquipment)
                        {
                            if (offhand != OffhandTypeEnum.TOTAL && (itemKV.Value as OffhandEquipment).OffhandType != offhand)
                            {
                                doAdd = false;
                            }
                        }
                        else if(itemKV.Value is EnchantmentEquipmentItem)
                        {
                            // The enchantment flag is set before the lootable check, so a
                            // non-lootable enchantment that passes the earlier tests still
                            // switches the selection mode.
                            minTierIfIsNotEnchatmentEquipment = 0;
                            isEnchantmentEquipment = true;
                        }
                        if (doAdd && itemKV.Value.lootable)
                        {
                            fits.Add(itemKV.Value);
                        }
                    }
                }
            }
        }
        // Shuffling first means the first-match searches below pick randomly among items of the
        // same rarity.
        fits.Shuffle();

        // Crit roll determines item tier based on boss
        if (isBossFight)
        {
            // Boss fights: rolls of 80–99 (20%) raise difficulty by one, and the result may exceed
            // 5.
            if (UnityEngine.Random.Range(0, 100) >= 80)
            {
                ConsoleLog.Instance.Log("Loot : Crit roll! +1 item tier (if one exists)");
                difficulty++;
            }
        }
        else
        {
            // Ordinary fights: rolls at or above 50 (50%) lower difficulty by one; in a dungeon
            // scene while NotInADungeon the threshold is 80, so 20% of rolls lower it.
            float critChance = 50.0f;
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && TioDungeons.Instance.NotInADungeon)
            {
                critChance = 80.0f;
            }
            if (UnityEngine.Random.Range(0, 100) >= critChance)
            {
                ConsoleLog.Instance.Log("Loot : Crit fail! -1 item tier (if one exists)");
                difficulty--;
            }
        }
        
        if (isEnchantmentEquipment)
        {
            // Enchantments use difficulty - 1 as the highest rarity, floored at 0, with a lowest
            // rarity from the table: maxTier 3 keeps rarity 1–3, 4 keeps 2–4, and lower values
            // keep 0 up to maxTier. A maxTier above 4 matches no case and keeps floor 0. Example:
            // difficulty 5 with no step gives rarities 2 to 4.
            int maxTier = Mathf.Max(0, difficulty - 1);
            int minTier = 0;
            switch (maxTier)
            {
                case 0:
                    minTier = 0;
                    break;
                case 1:
                    minTier = 0;
                    break;
                case 2:
                    minTier = 0;
                    break;
                case 3:
                    minTier = 1;
                    break;
                case 4:
                    minTier = 2;
                    break;
            }
            fits.RemoveAll(d => ((int)d.rarity) < minTier || ((int)d.rarity) > maxTier);
            fits.Shuffle();

            // If nothing fits the window, the method falls through to the final "".
            if (fits.Count > 0)
            {
                return fits[0].uniqueID;
            }
        }
        else
        {
            // A little odd but if we have non-enchantment equipment, 
            // we need to compensate the difficulty + 1 down because of a weird way the parent
            // determines item difficulty
            difficulty = Mathf.Min(5, Mathf.Max(minTierIfIsNotEnchatmentEquipment, difficulty));
            // Difficulty is clamped to 1–5 and the search walks down from rarity difficulty - 1 to
            // rarity 0, returning the first shuffled item at the highest rarity found. Example:
            // difficulty 3 looks for rarity 2, then 1, then 0.
            for (int i = difficulty; i >= 1; i--)
            {
                for (int j = 0; j < fits.Count; j++)
                {
                    if ((int)fits[j].rarity == (i - 1))
                    {
                        return fits[j].uniqueID;
                    }
                }
            }
        }
        // Reached when fits is empty or no item's rarity falls within the searched range.
        return "";
    }

    /// <summary>
    /// Get a random item id
    /// </summary>
    /// <param name="rarity"></param>
    /// <returns></returns>
    public string GetRandomItemId(RarityTier rarity)
    {
        // Returns a consumable or scrap id. In a dungeon, a first roll of 95–99 (5%) draws from
        // potions, supplies and elixirs together; otherwise a separate second roll gives scrap on
        // 60–99 (40%), a potion on 30–59 (30%) and supplies on 0–29 (30%). Each consumable list
        // passes through GetDungeonAppropriateItems keeping every tier up to the rolled maximum,
        // and an empty result makes the indexing throw.
        int diceroll = UnityEngine.Random.Range(0, 100);

        // Potions
        if (diceroll >= 95 && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            List<Item> itemList = new List<Item>(ConsumablesByType[ConsumableTypeEnum.potion]);
            itemList = GetDungeonAppropriateItems(itemList, true);
            itemList.AddRange(GetDungeonAppropriateItems(new List<Item>(ConsumablesByType[ConsumableTypeEnum.supplies]), true));
            itemList.AddRange(GetDungeonAppropriateItems(new List<Item>(ConsumablesByType[ConsumableTypeEnum.elixir]), true));
            return itemList[UnityEngine.Random.Range(0, itemList.Count)].uniqueID;
        }

        diceroll = UnityEngine.Random.Range(0, 100);

        // Scrap or not, maybe see some with zero results to that
        if (diceroll >= 60)
        {
            // The indexer, unlike TryGetValue, throws KeyNotFoundException if the scrap item
            // wasn't loaded.
            return ItemDatabase["tioScrap"].uniqueID;
        }

        // Not scrap :terrifying:
        // just 50/50 more or less on if its a potion or not now
        if (diceroll >= 30)
        {
            List<Item> itemList = new List<Item>(ConsumablesByType[ConsumableTypeEnum.potion]);
            itemList = GetDungeonAppropriateItems(itemList, true);
            return itemList[UnityEngine.Random.Range(0, itemList.Count)].uniqueID;
        }

        List<Item> itemList2 = new List<Item>(ConsumablesByType[ConsumableTypeEnum.supplies]);
        itemList2 = GetDungeonAppropriateItems(itemList2, true);
        return itemList2[UnityEngine.Random.Range(0, itemList2.Count)].uniqueID;

    }

    /// <summary>
    /// Modify item lists based on difficulty rolls
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    private List<Item> GetDungeonAppropriateItems(List<Item> items, bool includeAllPrevTiers = false, bool forceMaxRarity = false)
    {
        // forceMaxRarity returns every item sharing the highest rarity in the list, ignoring
        // difficulty and the lootable flag. Example: rarities 1, 3, 3, 2 give [1], then [3] after
        // the lower entry is removed, then [3, 3]; the 2 is skipped.
        if (forceMaxRarity)
        {
            // Keep only the items of the highest rarity found
            int maxRarity = -1;
            List<Item> highest = new List<Item>();
            foreach (Item e in items)
            {
                if ((int)e.rarity > maxRarity)
                {
                    maxRarity = (int)e.rarity;
                    highest.RemoveAll(d => (int)d.rarity < maxRarity);
                }
                if ((int)e.rarity == maxRarity)
                {
                    highest.Add(e);
                }
            }
            return highest;
        }

        // Difficulty is 1 on the world map; elsewhere it is the dungeon difficulty, one lower when
        // no quest is cached.
        int difficulty = 1;

        if( GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            difficulty = 1;
        }
        else
        {
            if (PartyManager.Instance.CurrentCachedQuest == null)
            {
                // If quest is null (may happen for merchant dungeons) dont include the current dungeon that would
                // normally be given bonus loot
                difficulty =TioDungeons.Instance.DungeonDifficulty-1;
            }
            else
            {
                difficulty = TioDungeons.Instance.DungeonDifficulty;
            }
        }        
        
        int maxTier = 0;
        int tierToStartFrom = 0;
        // The rolled maxTier is the highest rarity kept and tierToStartFrom the lowest. Difficulty
        // 1, and any value outside 1–5 such as 0, keep only rarity 0.
        switch (difficulty)
        {
            case 1: // no bonus
                maxTier = 0;
                break;
            // 80% of rolls keep rarity 0 only; 20% allow up to 1.
            case 2: // minor chance to move up a tier
                maxTier = (UnityEngine.Random.Range(0, 100)) < 80 ? 0 : 1;
                break;
            // Rolls 0–49 keep rarity 0, 50–84 (35%) allow up to 1, and 85–99 (15%) allow up to 2.
            case 3: // 50% to move up, remaining 50% have minor chance
                int diceroll = UnityEngine.Random.Range(0, 100);
                if (diceroll < 50)
                {
                    maxTier = 0;
                }
                else if (diceroll < 85)
                {
                    maxTier = 1;
                }
                else
                {
                    maxTier = 2;
                }
                break;
            // 50% allow up to rarity 1, 40% up to 2 and 10% up to 3, each starting from 0.
            case 4:
                int diceroll2 = UnityEngine.Random.Range(0, 100);
                if (diceroll2 < 50)
                {
                    maxTier = 1;
                }
                else if (diceroll2 < 90)
                {
                    maxTier = 2;
                }
                else
                {
                    maxTier = 3;
                }
                break;
            // 50% allow rarities 0 to 2; 40% keep exactly rarity 3 and 10% exactly rarity 4, since
            // those branches also raise the lower bound.
            case 5:
                int diceroll3 = UnityEngine.Random.Range(0, 100);
                if (diceroll3 < 50)
                {
                    maxTier = 2;
                }
                else if (diceroll3 < 90)
                {
                    tierToStartFrom = 3;
                    maxTier = 3;
                }
                else
                {
                    tierToStartFrom = 4;
                    maxTier = 4;
                }
                break;
        }

        // includeAllPrevTiers lowers the floor back to 0, so difficulty 5's exact-tier results
        // widen to 0–3 or 0–4.
        if (includeAllPrevTiers)
        {
            tierToStartFrom = 0;
        }
        List<Item> retVal = new List<Item>();
        foreach (Item e in items)
        {
            // Rarity between 0 and 4, can get difficulty bonus
            if ((int)e.rarity >= tierToStartFrom && ((int)e.rarity) <= maxTier)
            {
                // Items outside the window, or not lootable, are dropped, so the returned list can
                // be empty.
                if (e.lootable)
                {
                    retVal.Add(e);
                }
            }
        }
        return retVal;
    }

    #endregion

    #region Items by rarity for equipment fitters

    /// <summary>
    /// Special method that gets a list of item ids, but sorts it so the ones that equal out max are at the beginning of the list 
    /// for equipment fitter
    /// </summary>
    /// <param name="maxTierToUse"></param>
    /// <returns></returns>
    public List<string> GetArmorIds(int maxTierToUse, bool isMerchant, List<string> moveToFrontOfList)
    {
        // Every entry of amts is 1, so each qualifying item is added once; items past the fifth
        // use the last entry.
        int[] amts = new int[] { 1, 1, 1, 1, 1};
        List<ArmorTypeEnum> armorTypes = new List<ArmorTypeEnum>() { ArmorTypeEnum.light, ArmorTypeEnum.medium, ArmorTypeEnum.heavy };
        // Armor types are visited in random order, though the final list is shuffled again anyway.
        armorTypes.Shuffle();

        Dictionary<ArmorTypeEnum, string> movedToFront = new Dictionary<ArmorTypeEnum, string>();
        List<string> retVal = new List<string>();
        for (int i = 0; i < armorTypes.Count; i++)
        {
            ArmorTypeEnum armorType = armorTypes[i];
            // ToList works on a copy, so shuffling it leaves the cost-ordered list in Armor
            // unchanged.
            List<ArmorEquipment> armorInOrder = DynamicDataManager.Instance.LootManager.Armor[armorType].ToList();
            armorInOrder.Shuffle();
            for (int j = 0; j < armorInOrder.Count; j++)
            {
                int effectiveMaxToBeMerchantScarce = maxTierToUse;
                // Merchants stock types not named in moveToFrontOfList one tier lower, not below
                // 0; names are compared with ArmorType.ToString(). Example: maxTierToUse 3 with
                // only "heavy" listed gives heavy items up to rarity 3 and light and medium items
                // up to 2.
                if (isMerchant && !moveToFrontOfList.Contains(armorInOrder[j].ArmorType.ToString()))
                {
                    effectiveMaxToBeMerchantScarce = Mathf.Max(0, effectiveMaxToBeMerchantScarce - 1);
                }

                if ((int)armorInOrder[j].rarity <= effectiveMaxToBeMerchantScarce)
                {
                    // Merchants also skip items not marked Purchasable; non-merchant calls ignore
                    // that flag.
                    if (isMerchant && !armorInOrder[j].Purchasable)
                    {
                        continue;
                    }
                    int amountToAdd = j < amts.Length ? amts[j] : amts[amts.Length - 1];
                    for (int k = 0; k < amountToAdd; k++)
                    {
                        // For each listed type, the last item seen at exactly the effective
                        // maximum rarity is remembered, one id per type, because the dictionary
                        // entry is overwritten.
                        if (moveToFrontOfList.Contains(armorInOrder[j].ArmorType.ToString()) && (int)armorInOrder[j].rarity == effectiveMaxToBeMerchantScarce)
                        {
                            movedToFront[armorInOrder[j].ArmorType] = armorInOrder[j].uniqueID;
                        }
                        retVal.Add(armorInOrder[j].uniqueID);
                    }
                }
            }
        }
        // After a full shuffle, each remembered id is removed from its place and reinserted at
        // index 0, so later moves land in front of earlier ones.
        retVal.Shuffle();
        List<string> moves = movedToFront.Values.ToList();
        for (int i = 0; i < moves.Count; i++)
        {
            retVal.Remove(moves[i]);
            retVal.Insert(0, moves[i]);
        }

        return retVal;
    }

    /// <summary>
    /// Special method that gets a list of item ids, but sorts it so the ones that equal out max are at the beginning of the list 
    /// for equipment fitter
    /// </summary>
    /// <param name="maxTierToUse"></param>
    /// <returns></returns>
    public List<string> GetWeaponIds(int maxTierToUse, bool isMerchant, List<string> moveToFrontOfList)
    {
        int[] amts = new int[] { 1, 1, 1, 1, 1 };
        // The eight weapon types are listed by hand, and only these types can appear in this stock
        // list.
        List<WeaponTypeEnum> weaponTypes = new List<WeaponTypeEnum>() { 
            WeaponTypeEnum.bow, WeaponTypeEnum.fistWeapon, WeaponTypeEnum.lute,
            WeaponTypeEnum.polearm, WeaponTypeEnum.staff, WeaponTypeEnum.sword,
            WeaponTypeEnum.twoHandedSword, WeaponTypeEnum.wand
        };
        weaponTypes.Shuffle();

        Dictionary<WeaponTypeEnum, string> movedToFront = new Dictionary<WeaponTypeEnum, string>();
        List<string> retVal = new List<string>();
        for (int i = 0; i < weaponTypes.Count; i++)
        {
            WeaponTypeEnum weaponType = weaponTypes[i];
            List<WeaponEquipment> weaponsInOrder = DynamicDataManager.Instance.LootManager.Weapons[weaponType];
            weaponsInOrder.Shuffle();
            for (int j = 0; j < weaponsInOrder.Count; j++)
            {
                int effectiveMaxToBeMerchantScarce = maxTierToUse;
                // The same merchant tier lowering and front-of-list selection as GetArmorIds,
                // keyed on WeaponType.ToString().
                if(isMerchant && !moveToFrontOfList.Contains(weaponsInOrder[j].WeaponType.ToString()))
                {
                    effectiveMaxToBeMerchantScarce = Mathf.Max(0, effectiveMaxToBeMerchantScarce - 1);
                }

                if ((int)weaponsInOrder[j].rarity <= effectiveMaxToBeMerchantScarce)
                {
                    if(isMerchant && !weaponsInOrder[j].Purchasable)
                    {
                        continue;
                    }
                    int amountToAdd = j < amts.Length ? amts[j] : amts[amts.Length - 1];
                    for (int k = 0; k < amountToAdd; k++)
                    {
                        if (moveToFrontOfList.Contains(weaponsInOrder[j].WeaponType.ToString()) && (int)weaponsInOrder[j].rarity == effectiveMaxToBeMerchantScarce)
                        {
                            movedToFront[weaponsInOrder[j].WeaponType] = weaponsInOrder[j].uniqueID;
                        }                        
                        retVal.Add(weaponsInOrder[j].uniqueID);
                    }
                }
            }
        }
        retVal.Shuffle();
        List<string> moves = movedToFront.Values.ToList();
        for (int i = 0; i < moves.Count; i++)
        {
            retVal.Remove(moves[i]);
            retVal.Insert(0, moves[i]);
        }

        return retVal;
    }

    /// <summary>
    /// Special method that gets a list of item ids, but sorts it so the ones that equal out max are at the beginning of the list 
    /// for equipment fitter
    /// </summary>
    /// <param name="maxTierToUse"></param>
    /// <returns></returns>
    public List<string> GetOffhand(int maxTierToUse, bool isMerchant, List<string> moveToFrontOfList)
    {
        int[] amts = new int[] { 1, 1, 1, 1, 1 };
        List<string> retVal = new List<string>();

        Dictionary<OffhandTypeEnum, string> movedToFront = new Dictionary<OffhandTypeEnum, string>();
        // The loop runs only for i = 0, so only the first OffhandTypeEnum value is stocked.
        for (int i = 0; i < 1; i++)
        {
            OffhandTypeEnum armorType = (OffhandTypeEnum)i;
            List<OffhandEquipment> armorInOrder = DynamicDataManager.Instance.LootManager.Offhand[armorType];
            armorInOrder.Shuffle();
            for (int j = 0; j < armorInOrder.Count; j++)
            {
                int effectiveMaxToBeMerchantScarce = maxTierToUse;
                if (isMerchant && !moveToFrontOfList.Contains(armorInOrder[j].OffhandType.ToString()))
                {
                    effectiveMaxToBeMerchantScarce = Mathf.Max(0, effectiveMaxToBeMerchantScarce - 1);
                }

                if ((int)armorInOrder[j].rarity <= effectiveMaxToBeMerchantScarce)
                {
                    if(isMerchant && !armorInOrder[j].Purchasable)
                    {
                        continue;
                    }
                    int amountToAdd = j < amts.Length ? amts[j] : amts[amts.Length - 1];
                    for (int k = 0; k < amountToAdd; k++)
                    {
                        if (moveToFrontOfList.Contains(armorInOrder[j].OffhandType.ToString()) && (int)armorInOrder[j].rarity == effectiveMaxToBeMerchantScarce)
                        {
                            movedToFront[armorInOrder[j].OffhandType] = armorInOrder[j].uniqueID;
                        }     
                        retVal.Add(armorInOrder[j].uniqueID);
                    }
                }
            }
        }
        retVal.Shuffle();
        List<string> moves = movedToFront.Values.ToList();
        for (int i = 0; i < moves.Count; i++)
        {
            retVal.Remove(moves[i]);
            retVal.Insert(0, moves[i]);
        }

        return retVal;
    }

    public ArmorEquipment GetArmorForClass(ArmorTypeEnum armorType, RarityTier tier)
    {        
        // Unlike the lootable pickers, this ignores the lootable flag; it needs at least one item
        // of exactly that rarity and type, or the indexing throws.
        List<ArmorEquipment> filtered = Armor[armorType].Where(d => d.rarity == tier).ToList();
        return filtered[UnityEngine.Random.Range(0, filtered.Count)].getCopy() as ArmorEquipment;
    }

    public OffhandEquipment GetOffhandForClass(OffhandTypeEnum offhandType, RarityTier tier)
    {        
        List<OffhandEquipment> filtered = Offhand[offhandType].Where(d => d.rarity == tier).ToList();
        return filtered[UnityEngine.Random.Range(0, filtered.Count)].getCopy() as OffhandEquipment;
    }

    public WeaponEquipment GetWeaponForClass(string className, RarityTier tier)
    {
        if (WeaponByClass.ContainsKey(className))
        {
            // Only weapons whose Durability can break are offered, of exactly the given rarity. An
            // unknown class name returns null, while a known class with no such weapon throws on
            // indexing.
            List<WeaponEquipment> filtered = WeaponByClass[className].Where(d => d.rarity == tier && d.Durability.CanBreak).ToList();
            return filtered[UnityEngine.Random.Range(0, filtered.Count)].getCopy() as WeaponEquipment;
        }
        return null;
    }
    #endregion

    #region DynamicLootTables
    /// <summary>
    /// Registers a runtime item under its uniqueID in ItemDatabase and DynamicGenericItems so
    /// SaveData writes it; a null item is ignored.
    /// </summary>
    public void AddItem(Item item)
    {
        if (item != null)
        {
            // An existing id, including one loaded from JSON, is overwritten after a log message,
            // so later copies of that id come from the new item.
            if(ItemDatabase.ContainsKey(item.uniqueID))
            {
                Debug.Log(item.uniqueID + " already exists in our loot table and it will now be replaced! Warning! Might be ok though :D");
            }
            ItemDatabase[item.uniqueID] = item;
            DynamicGenericItems[item.uniqueID] = item;
        }

    }

    /// <summary>
    /// Like AddItem, but also records the item in ReadableItems and in the readable set that
    /// SaveData writes second.
    /// </summary>
    public void AddReadableItem(ReadableItem item)
    {
        if (item != null)
        {
            if (ItemDatabase.ContainsKey(item.uniqueID))
            {
                Debug.Log(item.uniqueID + " already exists in our loot table and it will now be replaced! Warning! Might be ok though :D");
            }
            ItemDatabase[item.uniqueID] = item; 
            DynamicReadableItems[item.uniqueID] = item;
            ReadableItems[item.uniqueID] = item;
        }
    }

    #endregion
    /// <summary>
    /// get a copy of item from database
    /// </summary>
    public Item GetCopyOfItem(string id)
    {
        // TryGetValue leaves testItem null for unknown ids; a null id makes the dictionary throw
        // ArgumentNullException.
        Item testItem = null;
        ItemDatabase.TryGetValue(id, out testItem);
        if (testItem == null)
        {
            Debug.LogWarning("item id [" + id + "] not found in the db");
            return null;
        }
        return testItem.getCopy();
    }

    public List<Item> GetPurchasableProvisions()
    {
        // Scans Consumables, so items that cannot drop are still offered. An item needs
        // Purchasable plus either an empty RequiredPerk or that perk owned by the guild, and each
        // result is a fresh copy from GetCopyOfItem.
        List<Item> retVal = new List<Item>();
        foreach (ConsumableEquipment item in Consumables.Values)
        {
            if (item.Purchasable)
            {
                if(item.RequiredPerk == "" || GuildManager.Instance.Upgrades.HasPerkById(item.RequiredPerk))
                {
                    retVal.Add(GetCopyOfItem(item.uniqueID));
                }
            }
        }
        return retVal;
    }

    #region Loading JSONs
    /// <summary>
    /// Method used to load all consumables from the data/items/loot/consumables.json file
    /// </summary>
    private IEnumerator _loadConsumables()
    {
        // Pattern shared by every _load method: yield each frame until item art is loaded, read
        // the file's JSON entries, build one object per entry inside its own try, register it in
        // the indexes, then report the segment. A bad entry is logged and skipped while the rest
        // still load.
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> consumablesJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/consumables.json");
        for (int i = 0; i < consumablesJsons.Count; i++)
        {

            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(consumablesJsons[i]);

                if (json != null)
                {
                    // Add to random set of consumables
                    List<ItemAttribute> attributes = new List<ItemAttribute>();
                    foreach (string k in json.effects)
                    {
                        string attrib = "";
                        int value = 0;
                        // Effects are "name" or "name:number"; "attr:5" becomes attribute "attr"
                        // with value 5, and a bare name gets 0. A non-numeric value makes
                        // int.Parse throw and the whole consumable is skipped.
                        if (k.Contains(':'))
                        {
                            attrib = k.Split(':')[0];
                            value = int.Parse(k.Split(':')[1]);
                        }
                        else
                        {
                            attrib = k;
                        }
                        attributes.Add(new ItemAttribute(attrib, value));
                    }
                    ConsumableEquipment consumableEquipment = new ConsumableEquipment(json.name, json.description, json.icon, attributes, json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);
                    consumableEquipment.ConsumableType = Utility.GetEnumFromString<ConsumableTypeEnum>(json.type);
                    // These three flags are true only for the text "true" in any letter case;
                    // anything else, empty included, gives false. purchasable uses bool.Parse
                    // instead, which throws on other text and drops the entry.
                    consumableEquipment.AppliesToEveryone = json.appliesToEveryone.ToLower() == "true" ? true : false;
                    consumableEquipment.UsableInCombat = json.usableInCombat.ToLower() == "true" ? true : false;
                    consumableEquipment.Castable = json.castable.ToLower() == "true" ? true : false;
                    consumableEquipment.SetCost(int.Parse(json.value));
                    consumableEquipment.Purchasable = bool.Parse(json.purchasable);
                    consumableEquipment.RequiredPerk = json.requiredPerk;
                    consumableEquipment.LackTraitToUseMessage = json.lackTraitToUseMessage;
                    consumableEquipment.ConvertsToResourceAtEndOfDungeon = json.convertsToResourceAtEndOfDungeon;
                    consumableEquipment.CanDrop = json.canDrop;
                    // An empty requiredTrait leaves RequiredTrait at its default.
                    if (json.requiredTrait != "")
                    {
                        consumableEquipment.RequiredTrait = Utility.GetEnumFromString<CharacterTrait>(json.requiredTrait);
                    }

                    // Every consumable goes into Consumables and ItemDatabase and creates its type
                    // key, but only CanDrop ones join the type list used for drops.
                    Consumables[consumableEquipment.uniqueID] = consumableEquipment;
                    if (!ConsumablesByType.ContainsKey(consumableEquipment.ConsumableType))
                    {
                        ConsumablesByType[consumableEquipment.ConsumableType] = new List<ConsumableEquipment>();
                    }
                    if (consumableEquipment.CanDrop)
                    {
                        ConsumablesByType[consumableEquipment.ConsumableType].Add(consumableEquipment);
                    }
                    ItemDatabase[consumableEquipment.uniqueID] = consumableEquipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the consumables.json file");
            }
        }

        // Reported after the loop whether or not any entries failed.
        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ConsumableLootTablesLoaded);
    }

    private IEnumerator _loadWeapons()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> weaponsJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/weapons.json");
        for (int i = 0; i < weaponsJsons.Count; i++)
        {
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(weaponsJsons[i]);

                if (json != null)
                {
                    // Weapons start with an empty attribute list; their stats come from string
                    // fields parsed with float.Parse and int.Parse, so a missing or non-numeric
                    // value throws and the weapon is dropped.
                    WeaponEquipment equipment = new WeaponEquipment(json.name, json.description, json.icon, new List<ItemAttribute>(), json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);
                    equipment.WeaponType = Utility.GetEnumFromString<WeaponTypeEnum>(json.type);
                    equipment.AtkPower = float.Parse(json.atk);
                    equipment.Durability.SetBaseDurability(equipment, float.Parse(json.durability));
                    equipment.EvasionMod = float.Parse(json.eva);
                    equipment.Speed = float.Parse(json.speed);
                    equipment.MoveMod = float.Parse(json.move);
                    equipment.FittingCost = float.Parse(json.fittingCost);
                    equipment.Acc = float.Parse(json.acc);
                    equipment.Crit = float.Parse(json.crit);
                    equipment.CritDamage = float.Parse(json.critDmg);
                    equipment.RepairCoin = int.Parse(json.repairCoin);
                    equipment.ClassRequirement = new List<string>(json.classReq);
                    equipment.TurnIntoThisWhenBroken = json.turnIntoThisWhenBroken;
                    equipment.lootable = json.lootable;
                    equipment.Purchasable = bool.Parse(json.purchasable);
                    equipment.IsTwoHanded = json.isTwoHanded;
                    equipment.RepairMat = json.repairMat;
                    // An empty repair count means 0 rather than a parse error.
                    equipment.RepairScrapCount = (json.repairScrapCount == "" ? 0 : int.Parse(json.repairScrapCount));
                    equipment.RepairMatCount = (json.repairMatCount == "" ? 0 : int.Parse(json.repairMatCount));
                    if (json.legendaryEffect != "")
                    {
                        equipment.LegendaryEffect = Utility.GetEnumFromString<LegendaryEffect>(json.legendaryEffect);
                    }

                    // namedVariantMods and namedVariantStat are read as parallel arrays by index;
                    // each mod is "low,high", so "2,5" gives LowRange 2 and HighRange 5. A stat
                    // array shorter than the mods array throws and drops the weapon.
                    for (int j = 0; j < json.namedVariantMods.Length; j++)
                    {
                        string stat = json.namedVariantStat[j];
                        GearStatModifiers variant = new GearStatModifiers();
                        variant.Stat = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(stat);
                        string[] ranges = json.namedVariantMods[j].Split(new char[] { ',' });
                        variant.LowRange = float.Parse(ranges[0]);
                        variant.HighRange = float.Parse(ranges[1]);
                        equipment.NamedVariant.StatsToModify.Add(variant);
                    }

                    equipment.SetCost(int.Parse(json.value));

                    // Add resistances
                    if (json.resist != null)
                    {
                        // Null lists are skipped, blank strings ignored, and names upper-cased
                        // before the enum lookup, so a lower-case name matches its upper-case
                        // ResistType member.
                        foreach (string k in json.resist)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Resists.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.immune != null)
                    {
                        foreach (string k in json.immune)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Immunities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.vulnerabilities != null)
                    {
                        foreach (string k in json.vulnerabilities)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Vulnerabilities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }

                    // Registration happens only after every field has parsed, so a weapon that
                    // failed earlier is kept out of the indexes. The type key is created on first
                    // use.
                    if (!Weapons.ContainsKey(equipment.WeaponType))
                    {
                        Weapons[equipment.WeaponType] = new List<WeaponEquipment>();
                    }
                    Weapons[equipment.WeaponType].Add(equipment);
                    ItemDatabase[equipment.uniqueID] = equipment;

                    foreach (string i2 in equipment.ClassRequirement)
                    {
                        if (!WeaponByClass.ContainsKey(i2))
                        {
                            WeaponByClass[i2] = new List<WeaponEquipment>();
                        }
                        WeaponByClass[i2].Add(equipment);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the weapon.json file");
            }
        }

        // Pre-order weapons
        for (int i = 0; i < (int)WeaponTypeEnum.TOTAL; i++)
        {
            // Sorts each type by ascending GetCost. This reads every key below TOTAL, so each
            // WeaponTypeEnum value needs at least one weapon in the file; otherwise
            // KeyNotFoundException ends the coroutine before the segment is reported.
            Weapons[(WeaponTypeEnum)i] = Weapons[(WeaponTypeEnum)i].OrderBy(e => e.GetCost()).ToList();
        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WeaponLootTablesLoaded);
    }

    private IEnumerator _loadEnchantments()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> enchantmentSchemasJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/enchantments.json");
        for (int i = 0; i < enchantmentSchemasJsons.Count; i++)
        {
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(enchantmentSchemasJsons[i]);

                if (json != null)
                {
                    // Enchantment scrolls: the item carries EnchantmentData holding the effect ids
                    // from json.effects, resolved later through EnchantmentManager, and a
                    // RequiredEquipmentType parsed from json.type.
                    EnchantmentEquipmentItem equipment = new EnchantmentEquipmentItem(json.name, json.description, json.icon, json.maxStack, ItemType.Enchantment, new List<ItemAttribute>(), json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isGenericDrop, json.isStealable);
                    equipment.lootable = json.lootable;
                    equipment.Purchasable = bool.Parse(json.purchasable);
                    equipment.EnchantmentData.SlotsUsed = json.slotsUsed;
                    // EnchantmentScrollId keeps the scroll's own id on the data that GetNamedGear
                    // adds to gear.
                    equipment.EnchantmentData.EnchantmentScrollId = json.uniqueId;
                    equipment.itemType = ItemType.Enchantment;
                    equipment.EnchantmentData.Effects = new List<string>(json.effects);
                    equipment.EnchantmentData.RequiredEquipmentType = Utility.GetEnumFromString<ItemType>(json.type);
                    equipment.SetCost(int.Parse(json.value));
                    Enchantments[equipment.uniqueID] = equipment;
                    ItemDatabase[equipment.uniqueID] = equipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the enchantments.json file");
            }
        }

        // A second file in the same coroutine holds the effect definitions, registered with
        // EnchantmentManager by UniqueId; the segment is reported only after both files are read.
        enchantmentSchemasJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/enchantmentEffects.json");
        for (int i = 0; i < enchantmentSchemasJsons.Count; i++)
        {
            try
            {
                GearEnchantmentEffectJson json = JsonConvert.DeserializeObject<GearEnchantmentEffectJson>(enchantmentSchemasJsons[i]);

                if (json != null)
                {
                    GearEnchantmentEffect equipment = new GearEnchantmentEffect();
                    equipment.UniqueId = json.uniqueId;
                    equipment.EffectType = Utility.GetEnumFromString<EnchantmentEffect>(json.type);
                    equipment.RelatedDamageType = Utility.GetEnumFromString<ResistType>(json.relatedDamageType);
                    equipment.RelatedSubStat = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(json.relatedSubStat);
                    equipment.ValueA = json.valueA;
                    equipment.ValueB = json.valueB;
                    equipment.ValueC = json.valueC;
                    EnchantmentManager.Instance.AddEffect(equipment);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the enchantmentEffects.json file");
            }
        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.EnchantmentLootTablesLoaded);
    }

    private IEnumerator _loadArmor()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> armorJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/armor.json");
        for (int i = 0; i < armorJsons.Count; i++)
        {
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(armorJsons[i]);
                if (json != null)
                {
                    // Built like weapons, with Def in place of the attack stats.
                    ArmorEquipment equipment = new ArmorEquipment(json.name, json.description, json.icon, new List<ItemAttribute>(), json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);
                    equipment.ArmorType = Utility.GetEnumFromString<ArmorTypeEnum>(json.type);
                    equipment.Def = float.Parse(json.def);
                    equipment.Durability.SetBaseDurability(equipment, float.Parse(json.durability));
                    equipment.EvasionMod = float.Parse(json.eva);
                    equipment.MoveMod = float.Parse(json.move);
                    equipment.Speed = float.Parse(json.speed);
                    equipment.FittingCost = float.Parse(json.fittingCost);
                    equipment.ClassRequirement = new List<string>(json.classReq);
                    equipment.TurnIntoThisWhenBroken = json.turnIntoThisWhenBroken;
                    equipment.Purchasable = bool.Parse(json.purchasable);
                    equipment.lootable = json.lootable;
                    equipment.SetCost(int.Parse(json.value));
                    equipment.RepairMat = json.repairMat;
                    equipment.RepairCoin = int.Parse(json.repairCoin);
                    equipment.RepairScrapCount = (json.repairScrapCount == "" ? 0 : int.Parse(json.repairScrapCount));
                    equipment.RepairMatCount = (json.repairMatCount == "" ? 0 : int.Parse(json.repairMatCount));
                    if (json.legendaryEffect != "")
                    {
                        equipment.LegendaryEffect = Utility.GetEnumFromString<LegendaryEffect>(json.legendaryEffect);
                    }


                    for (int j = 0; j < json.namedVariantMods.Length; j++)
                    {
                        string stat = json.namedVariantStat[j];
                        GearStatModifiers variant = new GearStatModifiers();
                        variant.Stat = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(stat);
                        string[] ranges = json.namedVariantMods[j].Split(new char[] { ',' });
                        variant.LowRange = float.Parse(ranges[0]);
                        variant.HighRange = float.Parse(ranges[1]);
                        equipment.NamedVariant.StatsToModify.Add(variant);
                    }

                    // Add resistances
                    if (json.resist != null)
                    {
                        foreach (string k in json.resist)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Resists.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.immune != null)
                    {
                        foreach (string k in json.immune)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Immunities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.vulnerabilities != null)
                    {
                        foreach (string k in json.vulnerabilities)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Vulnerabilities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }

                    if (!Armor.ContainsKey(equipment.ArmorType))
                    {
                        Armor[equipment.ArmorType] = new List<ArmorEquipment>();
                    }
                    Armor[equipment.ArmorType].Add(equipment);
                    ItemDatabase[equipment.uniqueID] = equipment;

                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the armor.json file");
            }
        }

        // Pre-order arms
        for (int i = 0; i < (int)ArmorTypeEnum.TOTAL; i++)
        {
            // As with weapons, each ArmorTypeEnum value below TOTAL needs an entry here.
            Armor[(ArmorTypeEnum)i] = Armor[(ArmorTypeEnum)i].OrderBy(e => e.GetCost()).ToList();
        }

        // Relics from a second file reuse the armor fields plus Attack, but go only into
        // ItemDatabase, so the type-based armor queries leave them out.
        armorJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/relics.json");
        for (int i = 0; i < armorJsons.Count; i++)
        {
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(armorJsons[i]);
                if (json != null)
                {
                    RelicEquipment equipment = new RelicEquipment(json.name, json.description, json.icon, new List<ItemAttribute>(), json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);
                    equipment.Def = float.Parse(json.def);
                    equipment.Attack = float.Parse(json.atk);
                    equipment.Durability.SetBaseDurability(equipment, float.Parse(json.durability));
                    equipment.EvasionMod = float.Parse(json.eva);
                    equipment.MoveMod = float.Parse(json.move);
                    equipment.Speed = float.Parse(json.speed);
                    equipment.FittingCost = float.Parse(json.fittingCost);
                    equipment.ClassRequirement = new List<string>(json.classReq);
                    equipment.TurnIntoThisWhenBroken = json.turnIntoThisWhenBroken;
                    equipment.Purchasable = bool.Parse(json.purchasable);
                    equipment.lootable = json.lootable;
                    equipment.SetCost(int.Parse(json.value));
                    equipment.RepairMat = json.repairMat;
                    equipment.RepairCoin = int.Parse(json.repairCoin);
                    equipment.RepairScrapCount = (json.repairScrapCount == "" ? 0 : int.Parse(json.repairScrapCount));
                    equipment.RepairMatCount = (json.repairMatCount == "" ? 0 : int.Parse(json.repairMatCount));
                    if (json.legendaryEffect != "")
                    {
                        equipment.LegendaryEffect = Utility.GetEnumFromString<LegendaryEffect>(json.legendaryEffect);
                    }

                    // Add resistances
                    if (json.resist != null)
                    {
                        foreach (string k in json.resist)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Resists.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.immune != null)
                    {
                        foreach (string k in json.immune)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Immunities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.vulnerabilities != null)
                    {
                        foreach (string k in json.vulnerabilities)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Vulnerabilities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }

                    ItemDatabase[equipment.uniqueID] = equipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the relics.json file");
            }
        }

        // Reported after both armor and relics are read.
        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ArmorLootTablesLoaded);
    }

    private IEnumerator _loadOffhand()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> offhandJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/offhand.json");
        for (int i = 0; i < offhandJsons.Count; i++)
        {
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(offhandJsons[i]);
                if (json != null)
                {
                    OffhandEquipment equipment = new OffhandEquipment(json.name, json.description, json.icon, new List<ItemAttribute>(), json.uniqueId, (RarityTier)json.rarity, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);
                    // Offhand items mirror armor: Def, durability, movement and speed stats, named
                    // variants and resistances.
                    equipment.OffhandType = Utility.GetEnumFromString<OffhandTypeEnum>(json.type);
                    equipment.Def = float.Parse(json.def);
                    equipment.Durability.SetBaseDurability(equipment, float.Parse(json.durability));
                    equipment.EvasionMod = float.Parse(json.eva);
                    equipment.MoveMod = float.Parse(json.move);
                    equipment.Speed = float.Parse(json.speed);
                    equipment.FittingCost = float.Parse(json.fittingCost);
                    equipment.ClassRequirement = new List<string>(json.classReq);
                    equipment.TurnIntoThisWhenBroken = json.turnIntoThisWhenBroken;
                    equipment.Purchasable = bool.Parse(json.purchasable);
                    equipment.lootable = json.lootable;
                    equipment.RepairMat = json.repairMat;
                    equipment.RepairCoin = int.Parse(json.repairCoin);
                    equipment.RepairScrapCount = (json.repairScrapCount == "" ? 0 : int.Parse(json.repairScrapCount));
                    equipment.RepairMatCount = (json.repairMatCount == "" ? 0 : int.Parse(json.repairMatCount));
                    equipment.SetCost(int.Parse(json.value));
                    if (json.legendaryEffect != "")
                    {
                        equipment.LegendaryEffect = Utility.GetEnumFromString<LegendaryEffect>(json.legendaryEffect);
                    }

                    for (int j = 0; j < json.namedVariantMods.Length; j++)
                    {
                        string stat = json.namedVariantStat[j];
                        GearStatModifiers variant = new GearStatModifiers();
                        variant.Stat = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(stat);
                        string[] ranges = json.namedVariantMods[j].Split(new char[] { ',' });
                        variant.LowRange = float.Parse(ranges[0]);
                        variant.HighRange = float.Parse(ranges[1]);
                        equipment.NamedVariant.StatsToModify.Add(variant);
                    }

                    // Add resistances
                    if (json.resist != null)
                    {
                        foreach (string k in json.resist)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Resists.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.immune != null)
                    {
                        foreach (string k in json.immune)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Immunities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }
                    if (json.vulnerabilities != null)
                    {
                        foreach (string k in json.vulnerabilities)
                        {
                            if (k == "")
                            {
                                continue;
                            }
                            equipment.Vulnerabilities.Add(Utility.GetEnumFromString<ResistType>(k.ToUpperInvariant()));
                        }
                    }

                    if (!Offhand.ContainsKey(equipment.OffhandType))
                    {
                        Offhand[equipment.OffhandType] = new List<OffhandEquipment>();
                    }
                    Offhand[equipment.OffhandType].Add(equipment);
                    ItemDatabase[equipment.uniqueID] = equipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the offhand.json file");


            }
        }

        // Pre-order offhand
        for (int i = 0; i < (int)OffhandTypeEnum.TOTAL; i++)
        {
            // As with weapons and armor, each OffhandTypeEnum value below TOTAL needs an entry
            // here.
            Offhand[(OffhandTypeEnum)i] = Offhand[(OffhandTypeEnum)i].OrderBy(e => e.GetCost()).ToList();
        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.OffhandLootTablesLoaded);
    }

    private IEnumerator _loadResources()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> resourcesJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/resources.json");

        // Seeds an empty list for every ResourceId below Count, then Other separately, before any
        // entry is read.
        for(int i = 0; i < ((int)ResourceId.Count); i++)
        {
            ResourcesByEnumId[(ResourceId)i] = new List<string>();
        }
        ResourcesByEnumId[ResourceId.Other] = new List<string>();

        for (int i = 0; i < resourcesJsons.Count; i++)
        {
            
            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(resourcesJsons[i]);
                if (json != null)
                {
                    // Resources are forced to Common rarity whatever the JSON says, and typed as
                    // ItemType.Resource.
                    TradeGoodItem equipment = new TradeGoodItem(json.name, json.description, json.icon, json.maxStack, ItemType.Resource, new List<ItemAttribute>(), json.uniqueId, RarityTier.Common, json.tags, json.chanceToLootFromSpecialEnemy, json.isGenericDrop, json.isStealable);

                    equipment.TradeGood = Utility.GetEnumFromString<ResourceId>(json.type);
                    equipment.SetCost(int.Parse(json.value));
                    // canDiscard is true unless the text is "false" in any letter case;
                    // purchasable is true only for exactly lower-case "true".
                    equipment.CanDiscard = json.canDiscard.ToLower() != "false" ? true : false;
                    equipment.Purchasable = json.purchasable == "true";

                    // TradeGoodType follows the tags in order, so with both "food" and "luxury"
                    // the later tag decides; every tag is indexed whether or not it sets a type.
                    foreach (string tag in equipment.tags)
                    {
                        if (tag == "rare")
                        {
                            equipment.TradeGoodType = TradeGoodTypeEnum.Rare;
                        }
                        else if (tag == "food")
                        {
                            equipment.TradeGoodType = TradeGoodTypeEnum.Food;
                        }
                        else if (tag == "luxury")
                        {
                            equipment.TradeGoodType = TradeGoodTypeEnum.Luxury;
                        }

                        if (!ResourcesIdsByTag.ContainsKey(tag))
                        {
                            ResourcesIdsByTag[tag] = new List<string>();
                        }
                        ResourcesIdsByTag[tag].Add(json.uniqueId);

                        // Purchasable resources are indexed a second time under the same tags for
                        // store lookups.
                        if (equipment.Purchasable)
                        {
                            if (!StoreResourcesIdsByTag.ContainsKey(tag))
                            {
                                StoreResourcesIdsByTag[tag] = new List<string>();
                            }
                            StoreResourcesIdsByTag[tag].Add(json.uniqueId);
                        }
                        
                    }

                    if (equipment.IsGenericDrop)
                    {
                        GenericDropResources.Add(equipment.uniqueID);
                    }

                    // TradeGood must be a seeded ResourceId value, or KeyNotFoundException is
                    // caught and logged for this entry.
                    ResourcesByEnumId[equipment.TradeGood].Add(equipment.uniqueID);
                    Resources[equipment.uniqueID] = equipment;
                    ItemDatabase[equipment.uniqueID] = equipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the resources.json file");
            }
        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ResourcesLootTablesLoaded);
    }

    private IEnumerator _loadReadables()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded))
        {
            yield return null;
        }

        List<string> readablesJsons = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Items/Loot/readables.json");
        for (int i = 0; i < readablesJsons.Count; i++)
        {

            try
            {
                LootObjectJson json = JsonConvert.DeserializeObject<LootObjectJson>(readablesJsons[i]);
                if (json != null)
                {

                    // Readables keep their extraText, get Common rarity and a cost, and carry no
                    // other stats.
                    ReadableItem equipment = new ReadableItem(json.name, json.description, json.icon, json.extraText, json.uniqueId, RarityTier.Common, json.tags, json.chanceToLootFromSpecialEnemy, json.isStealable);

                    equipment.SetCost(int.Parse(json.value));
                    ReadableItems[equipment.uniqueID] = equipment;
                    ItemDatabase[equipment.uniqueID] = equipment;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't parse the resources.json file");
            }

        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ReadableTextLootTablesLoaded);
    }
    #endregion

    #region GetEquipment
    /// <summary>
    /// Get an ArmorEquipment of selected type and rarity
    /// </summary>
    public ArmorEquipment GetArmorByType(ArmorTypeEnum type)
    {
        //get all armors of this type
        List<Item> fits = new List<Item>(Armor[type]);
        // Picks the best lootable armor of a type for the current dungeon; non-lootable items are
        // removed first.
        fits.RemoveAll(d => d.lootable == false);

        //max tier based on current dungeon level
        int maxTierToUse =Mathf.Max(0, Mathf.Min(4, PartyManager.Instance.CurrentDungeonDifficulty - 1));
        // Rarities above dungeon difficulty - 1, clamped to 0–4, are removed; difficulty 3 keeps
        // rarities 0 to 2.
        fits.RemoveAll(d => (int)d.rarity > maxTierToUse);

        //sort by max tier (double negative)
        fits.Sort((x, y) => string.Compare(((int)x.rarity).ToString(), ((int)y.rarity).ToString()));

        //make a weighted roll for any item here, using a quest if we have it to potentially bump up the roll

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.CurrentCachedQuest != null)
        {
            // In a dungeon with a cached quest, the list is narrowed to a rolled rarity window
            // from GetDungeonAppropriateItems; an empty window keeps the unfiltered list.
            List<Item> filteredItems = new List<Item>(GetDungeonAppropriateItems(new List<Item>(fits), false));
            if (filteredItems.Count > 0)
            {
                fits = filteredItems;
            }
        }

        // The last entry is the highest rarity left, since the sort orders by rarity (a string
        // compare of one-digit values matches numeric order) and the filter keeps that order.
        // Which item wins within one rarity isn't fixed, as List.Sort is not stable; an empty list
        // throws.
        return fits[fits.Count - 1].getCopy() as ArmorEquipment;
    }

    /// <summary>
    /// Get a list of enchantments in merchant order
    /// </summary>
    /// <param name="maxTierToUse"></param>
    /// <returns></returns>
    public List<string> GetEnchantments(int maxTierToUse, bool isMerchant = false)
    {
        // Returns the id of every loaded enchantment, lootable or not, in dictionary order.
        List<Item> allEnch = new List<Item>(Enchantments.Values.ToList());
        List<string> retVal = new List<string>();
        for(int i = 0; i < allEnch.Count; i++)
        {
            retVal.Add(allEnch[i].uniqueID);
        }
        return retVal;
    }

    /// <summary>
    /// Get a random enchantment
    /// </summary>
    /// <returns></returns>
    public EnchantmentEquipmentItem GetRandomEnchantment(bool forceMaxLevel=false)
    {
        // With no tier limit, this picks among all lootable enchantments; only in a dungeon with a
        // cached quest are they narrowed by GetDungeonAppropriateItems, where forceMaxLevel keeps
        // just the highest rarity present.
        List<Item> fits = new List<Item>(Enchantments.Values.ToList());
        fits.RemoveAll(d => d.lootable == false);

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.CurrentCachedQuest != null)
        {
            List<Item> filteredItems = new List<Item>(GetDungeonAppropriateItems(new List<Item>(fits), false, forceMaxLevel));
            if (filteredItems.Count > 0)
            {
                fits = filteredItems;
            }
        }

        // An empty list throws here.
        return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as EnchantmentEquipmentItem;
    }

    /// <summary>
    /// Get a random enchantment
    /// </summary>
    /// <returns></returns>
    public EnchantmentEquipmentItem GetRandomEnchantment(int tier)
    {
        // Tiers above 4 are clamped, so difficulty 5 allows rarities 0 to 4, and rarity 0 items
        // pass at every tier.
        if (tier > 4)
        {
            tier = 4;
        }
        List<EnchantmentEquipmentItem> fits = new List<EnchantmentEquipmentItem>(Enchantments.Values.ToList());
        fits.RemoveAll(d => d.lootable == false || (int)d.rarity > tier);

        return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as EnchantmentEquipmentItem;
    }

    /// <summary>
    /// Get a random enchantment
    /// </summary>
    /// <returns></returns>
    public EnchantmentEquipmentItem GetRandomEnchantment(int tier, List<EnchantmentEffect> notAllowed)
    {
        if (tier > 4)
        {
            tier = 4;
        }
        List<EnchantmentEquipmentItem> fits = new List<EnchantmentEquipmentItem>(Enchantments.Values.ToList());

        // Removes every enchantment with at least one effect in notAllowed; RemoveAt(i--) steps
        // the index back so the next item isn't skipped, and break stops checking the removed
        // item's other effects. Effect ids unknown to EnchantmentManager exclude nothing.
        for(int i = 0; i < fits.Count; i++)
        {
            for (int j = 0; j < fits[i].EnchantmentData.Effects.Count; j++)
            {
                GearEnchantmentEffect eff = EnchantmentManager.Instance.GetEnchantmentEffect(fits[i].EnchantmentData.Effects[j]);
                if(eff != null && notAllowed.Contains(eff.EffectType))
                {
                    fits.RemoveAt(i--);
                    break;
                }
            }
        }

        // At least one lootable enchantment at or below the tier must remain, or the final
        // indexing throws.
        fits.RemoveAll(d => d.lootable == false || (int)d.rarity > tier);

        return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as EnchantmentEquipmentItem;
    }

    /// <summary>
    /// Returns a random lootable copy of exactly the given rarity, clamped to 4, or null. An empty
    /// type pools weapons, armor and offhand; otherwise the string is tried as a weapon type name,
    /// then armor, then offhand, and a string matching none leaves the pool empty.
    /// </summary>
    public Equipment GetEquipmentAtTierLevel(int tier, string type)
    {
        if (tier > 4)
        {
            tier = 4;
        }
        List<Equipment> fits = new List<Equipment>();

        // Figure out what type we need, or any if it empty
        if(type == "")
        {
            foreach (List<WeaponEquipment> wl in Weapons.Values)
            {
                fits.AddRange(wl);
            }
             foreach (List<ArmorEquipment> wl in Armor.Values)
            {
                fits.AddRange(wl);
            }
            foreach (List<OffhandEquipment> wl in Offhand.Values)
            {
                fits.AddRange(wl);
            }             
        }
        else
        {
            WeaponTypeEnum wte;
            // Enum.TryParse also accepts numeric strings, so "1" is read as a WeaponTypeEnum value
            // and never reaches the armor or offhand branches. Each list's first element gives its
            // type, so each stored list is expected to hold at least one item.
            if (System.Enum.TryParse(type, out wte))
            {
                foreach (List<WeaponEquipment> wl in Weapons.Values)
                {
                    if (wl[0].WeaponType == wte)
                    {
                        fits.AddRange(wl);
                    }
                }
            }
            else
            {
                ArmorTypeEnum ate;
                if (System.Enum.TryParse(type, out ate))
                {
                    foreach (List<ArmorEquipment> wl in Armor.Values)
                    {
                        if (wl[0].ArmorType == ate)
                        {
                            fits.AddRange(wl);
                        }
                    }
                }
                else
                {
                    OffhandTypeEnum ote;
                    if (System.Enum.TryParse(type, out ote))
                    {
                        foreach (List<OffhandEquipment> wl in Offhand.Values)
                        {
                            if (wl[0].OffhandType == ote)
                            {
                                fits.AddRange(wl);
                            }
                        }
                    }
                }
            }
        }     
        

        fits.RemoveAll(d => d.lootable == false || ((int)d.rarity) != tier);
        if (fits.Count > 0)
        {
            return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as Equipment;
        }
        return null;
    }

    /// <summary>
    /// Like GetEquipmentAtTierLevel but keeps a rarity range from lowestTier to tier, clamped to 4.
    /// An empty type delegates to GetRandomEquipment, which ignores lowestTier.
    /// </summary>
    public Equipment GetEquipment(int tier, string type, int lowestTier = 0)
    {
        if(type == "")
        {
            return GetRandomEquipment(tier);
        }

        if (tier > 4)
        {
            tier = 4;
        }
        List<Equipment> fits = new List<Equipment>();

        // Figure out what type we need, or any if it empty
        WeaponTypeEnum wte;
        if (System.Enum.TryParse(type, out wte))
        {
            foreach (List<WeaponEquipment> wl in Weapons.Values)
            {
                if (wl[0].WeaponType == wte)
                {
                    fits.AddRange(wl);
                }
            }
        }
        else
        {
            ArmorTypeEnum ate;
            if (System.Enum.TryParse(type, out ate))
            {
                foreach (List<ArmorEquipment> wl in Armor.Values)
                {
                    if (wl[0].ArmorType == ate)
                    {
                        fits.AddRange(wl);
                    }
                }
            }
            else
            {
                OffhandTypeEnum ote;
                if (System.Enum.TryParse(type, out ote))
                {
                    foreach (List<OffhandEquipment> wl in Offhand.Values)
                    {
                        if (wl[0].OffhandType == ote)
                        {
                            fits.AddRange(wl);
                        }
                    }
                }
            }
        }

        // Example: tier 3 with lowestTier 1 keeps lootable items of rarity 1, 2 or 3.
        fits.RemoveAll(d => d.lootable == false || ((int)d.rarity) > tier || ((int)d.rarity) < lowestTier);

        if (fits.Count > 0)
        {
            return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as Equipment;
        }
        return null;

    }

    /// <summary>
    /// Pools armor and weapons, plus offhand items on 30% of calls, keeps lootable items at or
    /// below the clamped tier, and returns a random copy; forceMaxTier keeps only the exact tier.
    /// Example: tier 7 becomes 4, and with forceMaxTier only rarity-4 items remain. An empty pool
    /// throws.
    /// </summary>
    public Equipment GetRandomEquipment(int tier, bool forceMaxTier = false)
    {
        if (tier > 4)
        {
            tier = 4;
        }
        List<Equipment> fits = new List<Equipment>();

        foreach (List<ArmorEquipment> wl in Armor.Values)
        {
            fits.AddRange(wl);
        }
        foreach (List<WeaponEquipment> wl in Weapons.Values)
        {
            fits.AddRange(wl);
        }
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            foreach (List<OffhandEquipment> wl in Offhand.Values)
            {
                fits.AddRange(wl);
            }
        }

        fits.RemoveAll(d => d.lootable == false || ((int)d.rarity) > tier);
        if (forceMaxTier)
        {
            fits.RemoveAll(d => ((int)d.rarity) < tier);
        }
        return fits[UnityEngine.Random.Range(0, fits.Count)].getCopy() as Equipment;
    }

    /// <summary>
    /// Returns the highest-rarity lootable weapon of the type up to a tier. A tier of -1 is
    /// derived: on the world map from the current scripted scene's quest difficulty, or dungeon
    /// difficulty when it has no quest, and elsewhere from dungeon difficulty; each minus 1 and
    /// clamped to 0–4.
    /// </summary>
    public WeaponEquipment GetWeaponByType(WeaponTypeEnum type, int tier)
    {
        List<Item> fits = new List<Item>(Weapons[type]);
        fits.RemoveAll(d => d.lootable == false);

        if(tier == -1)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                // The scripted scene panel is read without a null test, so this path needs one to
                // be current.
                ScriptedSceneUiPanel qq = TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
                if(qq.AssociatedQuest != null)
                {
                    tier = Mathf.Max(0, Mathf.Min(4, qq.AssociatedQuest.Difficulty - 1));
                }
                else
                {
                    tier = Mathf.Max(0, Mathf.Min(4, PartyManager.Instance.CurrentDungeonDifficulty - 1));
                }
            }
            else
            {
                tier = Mathf.Max(0, Mathf.Min(4, PartyManager.Instance.CurrentDungeonDifficulty - 1));
            }
        }

        bool filteredForDungeon = false;
        // Since -1 was replaced above, only an explicit tier above 6 reaches this check, which
        // then narrows the list to a rolled window in a dungeon with a cached quest.
        if (tier == -1 || tier > 6)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.CurrentCachedQuest != null)
            {
                List<Item> filteredItems = new List<Item>(GetDungeonAppropriateItems(new List<Item>(fits), false));
                if (filteredItems.Count > 0)
                {
                    fits = filteredItems;
                }
                filteredForDungeon = true;
            }
        }

        if (!filteredForDungeon && fits.Count == 0)
        {
            fits = new List<Item>(Weapons[type]);
            fits.RemoveAll(d => d.lootable == false);
            fits.Shuffle();
        }

        // Rarities above the tier are removed, then the highest remaining rarity is taken from the
        // end of the sorted list; if nothing remains the indexing throws.
        fits.RemoveAll(d => ((int)d.rarity) > tier);

        fits.Sort((x, y) => string.Compare(((int)x.rarity).ToString(), ((int)y.rarity).ToString()));

        //make a weighted roll for any item here, using a quest if we have it to potentially bump up the roll

        return fits[fits.Count - 1].getCopy() as WeaponEquipment;
    }
    #endregion


    /// <summary>
    /// Writes the generic runtime items as a count followed by each item, then the readable ones
    /// the same way; LoadData reads in exactly this order, so both must change together.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        // Save dynamic items
        writer.Write(DynamicGenericItems.Values.Count);
        foreach (Item i in DynamicGenericItems.Values)
        {
            i.SaveData(writer);
        }

        writer.Write(DynamicReadableItems.Values.Count);
        foreach (Item i in DynamicReadableItems.Values)
        {
            ((ReadableItem)i).SaveData(writer);
        }
    }
    /// <summary>
    /// Rebuilds saved runtime items through AddItem and AddReadableItem, which puts them back in
    /// ItemDatabase and in the dynamic sets so the next save writes them again; an id already
    /// present is replaced with a log.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        int totalItems = reader.Read<int>();
        for(int i = 0; i < totalItems; i++)
        {
            // Generic entries are read into a new base Item rather than any subclass.
            Item a = new Item();
            a.LoadData(reader);
            AddItem(a);
        }

        totalItems = reader.Read<int>();
        for (int i = 0; i < totalItems; i++)
        {
            ReadableItem a = new ReadableItem();
            a.LoadData(reader);
            AddReadableItem(a);
        }
    }
}
