/*
 * Loads perk tiers from perks.json into lookups by id, by type and by category. It also tracks
 * renown and perk points and turns unlocked tiers into gameplay modifiers. LoadUpgradeData must
 * run first: it creates the category lists and starts a coroutine that waits for other data,
 * parses each entry and then flags GuildPerksLoaded. AddRenown raises a level derived from
 * RenownNeededPerLevel and grants perk points, which SpendPerkPoints exchanges for the next tier
 * of a GuildPerkData. The getters read modifier values of current tiers and substitute defaults
 * when nothing applies, while SaveData and LoadData persist unlock flags and point totals in a
 * fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using TIO.Quests;
using I2.Loc;
using Newtonsoft.Json;

/// <summary>
/// Mirrors one perks.json entry with numbers kept as strings. An empty string means 0 for the
/// renown level and the three values, while tier and cost are parsed without that check.
/// </summary>
internal class PerkDataJson
{
    public string uniqueId = "";
    public string type = "";
    public string prerequisiteId = "";
    public string requiredRenownLevel = "";
    public string valueA = "";
    public string valueB = "";
    public string valueC = "";
    public string label = "";
    public string description = "";
    public string category = "";
    public string tier = "";
    public string cost = "";
    public bool active = true;
}


public class GuildUpgrades
{
    public static int UNLOCK_NOBLE_QUEST_LV = 4;
    public static float BASE_HORSE_SPEED = 2400.0f;

    /// <summary>
    /// PerksById refers to the same GuildPerkUpgrade objects held in the GuildPerkData lists, so
    /// setting IsUnlocked through either view changes both.
    /// </summary>
    public Dictionary<string, GuildPerkUpgrade> PerksById = new Dictionary<string, GuildPerkUpgrade>();
    public Dictionary<PerkUpgradeType, GuildPerkData> Perks = new Dictionary<PerkUpgradeType, GuildPerkData>(); 
    public Dictionary<PerkCategory, List<GuildPerkData>> PerksByCategory = new Dictionary<PerkCategory, List<GuildPerkData>>();
    /// <summary>
    /// Renown needed to leave each level, indexed by level: leaving level 0 takes 100, level 1 a
    /// further 125, and so on. _loadPerks may append entries of 500.
    /// </summary>
    public List<int> RenownNeededPerLevel = new List<int>() { 100, 125, 150, 200, 250, 250, 250, 300, 300, 300, 300, 300, 300, 300, 300,
        300, 300, 350, 350, 350, 350, 350, 350, 350, 400, 400, 400, 400, 400, 500, 500 };

    int mRenownPoints = 0;
    public int RenownPoints
    {
        get
        {
            return mRenownPoints;
        }
    }

    public int PerkPoints = 0;

    /// <summary>
    /// Walks the cumulative thresholds and counts how many are strictly exceeded. With 100 points
    /// the first threshold of 100 is not exceeded, so the level is 0; with 230 points it passes 100
    /// and 225 but not 375, giving level 2. Points beyond the whole table give a level equal to the
    /// table's count.
    /// </summary>
    public int RenownLevel
    {
        get
        {
            int renownChecked = 0;
            int level = 0;

            for (int i = 0; i < RenownNeededPerLevel.Count; i++)
            {
                renownChecked += RenownNeededPerLevel[i];

                if (RenownPoints <= renownChecked)
                {
                    break;
                }

                level += 1;
            }

            return level;
        }
    }

    public void AddRenown(int amount)
    {
        // Captured before adding so that the number of levels crossed can be worked out
        // afterwards.
        int level = RenownLevel;
        // The raw amount is scaled by the difficulty's renown gain rate before RoundToInt turns it
        // into points.
        float renownMod = amount * SystemsManager.Instance.DifficultyOptions.RenownGainRates;

        mRenownPoints += renownMod.RoundToInt();

        if (RenownLevel > level)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_RENOWN_GAINED,
                                                              GuildManager.Instance.GetRandomPerson());

            DynamicDialogueManager.Instance.PlayDialogue();

            int totalLevelGain = RenownLevel - level;

            // Each crossed level grants 2 points while the level being left is below 15, and 1
            // after that. Going from level 14 to 16 gives 2 for leaving 14 and 1 for leaving 15, 3
            // in all.
            for(int i = 0; i < totalLevelGain; i++)
            {

                PerkPoints += level < 15 ? 2 : 1;
                level += 1;
            }

            FModSounds.Instance.PlayOneShot(FModEvents.GainedRenownPoint);

            // The sub-header carries the new perk point total; the two buttons pass the action
            // names close and companyUpgrades.
            QuestAndDialogueLoader.Instance.ShowAdvisorMessage(
                LocalizationManager.GetTranslation("tio_PerkPointsAdvisorHeader"),
                LocalizationManager.GetTranslation("tio_PerkPointsAdvisorSubHeader", PerkPoints.ToString()),
                LocalizationManager.GetTranslation("tio_PerkPointsAdvisorMessage"),
                LocalizationManager.GetTranslation("tio_PerkPointsAdvisorButtonConfimation"),
                "close",
                LocalizationManager.GetTranslation("tio_PerkPointsAdvisorButtonUpgrades"),
                "companyUpgrades");

            GuildManager.Instance.CheckForCampaignProgressTier();

            int newLevel = RenownLevel;
            // Each achievement check receives the level after the gain.
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_RENOWN_LV_5, newLevel, "");
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_RENOWN_LV_10, newLevel, "");
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_RENOWN_LV_20, newLevel, "");
        }

        // The UI refresh runs on every call, whether or not a level was gained.
        WorldInfo.Instance.RefreshUiInfo();
    }

    /// <summary>
    /// Size of the current level's bracket, not what remains of it; 0 once the level is past the
    /// end of the table.
    /// </summary>
    public int NextLevelRenown
    {
        get
        {
            int curLevelIndex = RenownLevel; // Seems counter intuitive, but i have the first level as 0 index, so the current level and the index for the array is the same
            if (curLevelIndex >= RenownNeededPerLevel.Count)
            {
                return 0;
            }

            return RenownNeededPerLevel[curLevelIndex];
        }
    }

    /// <summary>
    /// Sums the brackets below the current level and subtracts the progress made inside the current
    /// one. At 230 points, which is level 2, the sum is 225, so the result is 150 minus 5, which is
    /// 145.
    /// </summary>
    public int RenownToNextLevel
    {
        get
        {
            int curLevelIndex = RenownLevel; // Seems counter intuitive, but i have the first level as 0 index, so the current level and the index for the array is the same
            int curTotal = 0;
            for(int i = 0; i < RenownNeededPerLevel.Count; i++)
            {
                if(i >= curLevelIndex)
                {
                    break;
                }

                curTotal += RenownNeededPerLevel[i];
            }

            if (curLevelIndex >= RenownNeededPerLevel.Count)
            {
                return 0;
            }

            return RenownNeededPerLevel[curLevelIndex] - (RenownPoints - curTotal);
        }
    }

    public bool SpendPerkPoints(GuildPerkData perk)
    {
        if(perk.UnlockNextTier())
        {
            // CurUpgrade is read after the unlock, so it is the newly unlocked tier and its cost
            // is what gets deducted.
            PerkPoints -= perk.CurUpgrade.Cost;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The category lists exist as soon as this returns, but they stay empty until the coroutine
    /// finishes.
    /// </summary>
    public void LoadUpgradeData()
    {
        // Every category up to COUNT gets a list.
        for (PerkCategory i = PerkCategory.General; i < PerkCategory.COUNT; i++) // Set up the dictionary of perks for our categories
        {
            PerksByCategory[i] = new List<GuildPerkData>(); // Create list for each category
        }

        SystemsManager.Instance.StartChildCoroutine(_loadPerks()); // Start the proces of loading the perks from the json file because we can't operate until the json file data is loaded.  
    }

    /// <summary>
    /// Scales the GroupEffort value by how many cells GetNeighbourOpponents(true) returns for the
    /// unit's cell. The neighbour lookup is skipped when the perk gives nothing.
    /// </summary>
    public float GetAdjacentAllyAccBonus(BaseClass bc)
    {
        float val = GetModifierValue_A_ForPerk(PerkUpgradeType.GroupEffort);
        if(val != 0)
        {
            val *= bc.StageObject.Cell.GetNeighbourOpponents(true).Count;
        }
        return val;
    }

    /// <summary>
    /// A null, empty or unknown id counts as met, so tiers without a prerequisite pass the check in
    /// UnlockNextTier.
    /// </summary>
    public bool HasPerkById(string id)
    {
        if(id == null ||id == "" || !PerksById.ContainsKey(id))
        {
            return true;
        }

        return PerksById[id].IsUnlocked;
    }

    IEnumerator _loadPerks()
    {
        // Polls once per frame until the item art segment reports loaded.
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ItemArtLoaded)) // Waiting until the item art data is loaded just so we know everything else is too
        {
            yield return null;
        }

        List<string> dataFromFiles = DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Guild/perks.json"); // Get all the perk data
        int totalLoading = 0;
        for (int i = 0; i < dataFromFiles.Count; i++) // Go through all the data files
        {
            try
            {
                // Each string from the data files is parsed as a single entry. Any exception, such
                // as a bad number, skips that entry with a logged error, and the loop carries on
                // with the next one.
                PerkDataJson perkData = JsonConvert.DeserializeObject<PerkDataJson>(dataFromFiles[i]); // Grab the data out of the file
                if (perkData != null)
                {
                    GuildPerkUpgrade upgrade = new GuildPerkUpgrade();
                    upgrade.UniqueId = perkData.uniqueId;
                    upgrade.Type = Utility.GetEnumFromString<PerkUpgradeType>(perkData.type);
                    upgrade.PrerequisiteId = perkData.prerequisiteId;
                    upgrade.RequiredRenownLevel = (perkData.requiredRenownLevel == "" ? 0 : int.Parse(perkData.requiredRenownLevel));
                    upgrade.ModifierValueA = (perkData.valueA == "" ? 0 : float.Parse(perkData.valueA));
                    upgrade.ModifierValueB = (perkData.valueB == "" ? 0 : float.Parse(perkData.valueB));
                    upgrade.ModifierValueC = (perkData.valueC == "" ? 0 : float.Parse(perkData.valueC));
                    upgrade.Label = perkData.label;
                    upgrade.Description = perkData.description;
                    upgrade.Active = perkData.active;
                    // Tier and cost are parsed before the entry is added anywhere, so an entry
                    // that fails here leaves no partial state.
                    upgrade.Tier = int.Parse(perkData.tier);
                    upgrade.Cost = int.Parse(perkData.cost);

                    GuildPerkData targetData = null;

                    // The first entry seen for a type creates its GuildPerkData and fixes its
                    // category; later entries of that type only add tiers. A tier's list position
                    // comes from file order, not from its Tier field, and CurUpgradeNum relies on
                    // that position.
                    if (Perks.ContainsKey(upgrade.Type))
                    {
                        targetData = Perks[upgrade.Type];
                    }
                    else
                    {
                        targetData = new GuildPerkData()
                        {
                            Type = upgrade.Type,
                            Category = Utility.GetEnumFromString<PerkCategory>(perkData.category)
                        };
                        Perks[upgrade.Type] = targetData;
                        PerksByCategory[targetData.Category].Add(targetData);
                    }
                    totalLoading++;
                    // A repeated UniqueId replaces the earlier entry in PerksById, while both
                    // remain in the type's tier list.
                    PerksById[upgrade.UniqueId] = upgrade;
                    targetData.AddUpgrade(upgrade);


                }
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't parse the perks.json file");
            }
        }

        // Pads the table with 500 entries until it is as long as the number of entries parsed;
        // when fewer entries were parsed, nothing is added.
        for (int i = RenownNeededPerLevel.Count; i < totalLoading; i++)
        {
            RenownNeededPerLevel.Add(500);
        }

        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.GuildPerksLoaded); // Flag that we are loaded so we can continue on
    }

    /// <summary>
    /// Returns -1 when no tier is unlocked. The type must have been loaded, since the dictionary
    /// indexer throws for a missing key, and the same holds for the other direct Perks lookups
    /// below.
    /// </summary>
    public int WhatTierPerkUnlocked(PerkUpgradeType perk)
    {
        return Perks[perk].CurUpgradeNum;
    }

    /// <summary>
    /// Returns 0 when the type was never loaded or has no unlocked tier; the B and C variants
    /// follow the same rule.
    /// </summary>
    float GetModifierValue_A_ForPerk(PerkUpgradeType type) // Searching through the perk list to find the correct set and then grabbing the modifier value and returning it
    {
        GuildPerkData perk = null;
        Perks.TryGetValue(type, out perk);

        if(perk == null || perk.CurUpgrade == null)
        {
            return 0;
        }

        return perk.CurUpgrade.ModifierValueA;
    }

    float GetModifierValue_B_ForPerk(PerkUpgradeType type) // Searching through the perk list to find the correct set and then grabbing the modifier value and returning it
    {
        GuildPerkData perk = null;
        Perks.TryGetValue(type, out perk);

        if (perk == null || perk.CurUpgrade == null)
        {
            return 0;
        }

        return perk.CurUpgrade.ModifierValueB;
    }

    float GetModifierValue_C_ForPerk(PerkUpgradeType type) // Searching through the perk list to find the correct set and then grabbing the modifier value and returning it
    {
        GuildPerkData perk = null;
        Perks.TryGetValue(type, out perk);

        if (perk == null || perk.CurUpgrade == null)
        {
            return 0;
        }

        return perk.CurUpgrade.ModifierValueC;
    }

    public float GetOverworldDangerDetectionChance()
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.Outriders);
    }

    public float GetHorseSpeed()
    {
        float modifier = GuildManager.Instance.AreWeOverencumbered() ? 0.5f : 1.0f;

        // For example, a base of 2400 with a regional multiplier of 1 and a HorseTraining value of
        // 0.2 gives 2880, which drops to 1440 when overencumbered.
        float baseSpeed = BASE_HORSE_SPEED * GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.TravelSpeedChange);
        return (baseSpeed + baseSpeed * GetModifierValue_A_ForPerk(PerkUpgradeType.HorseTraining)) * modifier;
    }

    public float GetDistanceWeCanTravelInDay() // Estimated 35, 47 (Deluxe Estimate), 54 (Extended Estimate), 62 (Distance Estimate)
    {
        
        // Chooses by tier index, not by modifier value. No tier gives 35, tier 0 gives 47, tier 1
        // gives 54, and tier 2 or higher gives 62, each halved when overencumbered.
        switch (WhatTierPerkUnlocked(PerkUpgradeType.HorseTraining))
        {
            case -1:
                return 35f * (GuildManager.Instance.AreWeOverencumbered() ? 0.5f : 1f);
            case 0:
                return 47f * (GuildManager.Instance.AreWeOverencumbered() ? 0.5f : 1f);
            case 1:
                return 54f * (GuildManager.Instance.AreWeOverencumbered() ? 0.5f : 1f);
            case 2:
            default:
                return 62f * (GuildManager.Instance.AreWeOverencumbered() ? 0.5f : 1f);
        }
    }

    public float GetFatigueReductionAmount()
    {
        // A value of 0, whether from no unlocked tier or from a tier whose value is 0, is replaced
        // by the neutral multiplier 1. Several getters below use the same fallback with their own
        // default.
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.Recovery);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }

    public float GetAilmentReductionAmount()
    {
        float value = GetModifierValue_B_ForPerk(PerkUpgradeType.Recovery);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }

    public int GetRosterCapacity()// Starting capacity is 8, First tent is 8, Second is 10, XL is 11, Deluxe is 12
    {
        // Never returns less than 8, even if an unlocked tier holds a smaller value.
        return Mathf.Max(8, GetModifierValue_A_ForPerk(PerkUpgradeType.Tents).RoundToInt());
    }

    public float GetDurabilityIncrease() // Starting durability = 1, Level1 = 1.25, Level2 = 1.5, Level3 = 1.75, Level4 = 2
    {
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.Forging);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }
    public int GetInnRestFatigueReuductionAmount()
    {
        // Falls back to 3 when the rounded value is 0.
        int val = GetModifierValue_A_ForPerk(PerkUpgradeType.Respite).RoundToInt();

        if (val == 0)
        {
            return 3;
        }
        else
        {
            return val;
        }
    }

    public int GetTotalContractsWeCanTakeOn() // Starting available is 3, Each perk up is +1
    {
        int val = GetModifierValue_A_ForPerk(PerkUpgradeType.Multitasking).RoundToInt();

        // Three contracts plus the rounded Multitasking value.
        return 3 + val;
    }

    public float GetSalaryCosts()
    {
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.Bookkeeping);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }

    public float GetBribeReduction()
    {
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.Bribery);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }

    public float GetChanceToBribeIntimidatePursuadeSomeone()
    {
        // Base chance of 0.5 plus the Speechcraft value, with no upper clamp.
        return 0.5f + GetModifierValue_A_ForPerk(PerkUpgradeType.Speechcraft);
    }

    public float GetLoyaltyBonusToNewRecruits()
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.Recruiting);
    }

    public float GetLoyaltyModifier()
    {
        // Clamped to at least 1, so a tier value below 1 has no effect. The affinity and spirit
        // modifiers apply the same clamp to values B and C.
        return Mathf.Max(1f, GetModifierValue_A_ForPerk(PerkUpgradeType.TeamBuilding));
    }

    public float GetAffinityModifier()
    {
        return Mathf.Max(1f, GetModifierValue_B_ForPerk(PerkUpgradeType.TeamBuilding));
    }

    public float GetSpiritModifier()
    {
        return Mathf.Max(1f, GetModifierValue_C_ForPerk(PerkUpgradeType.TeamBuilding));
    }

    public int GetMerchantUnlockLevel()
    {
        // This is a tier index, so -1 means no Warehouse tier is unlocked.
        return WhatTierPerkUnlocked(PerkUpgradeType.Warehouse);
    }

    public int GetSatchelSize()
    {
        int value = GetModifierValue_A_ForPerk(PerkUpgradeType.SatchelSize).RoundToInt();

        return value;
    }

    public int GetSupplyLineLevel()
    {
        return Perks[PerkUpgradeType.SupplyLines].CurUpgradeNum;
    }

    public float GetProvisionReimbursementValue()
    {
        // Default reimbursement is 0.75 when no tier applies.
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.Reimbursement);
        if (value == 0)
        {
            return 0.75f;
        }
        else
        {
            return value;
        }
    }

    public float GetMerchantProvisionDiscount() // Base = 0;
    {
        // Turns the Discount value into a price multiplier: 0.2 gives 0.8, and no tier gives 1.
        return 1f - GetModifierValue_A_ForPerk(PerkUpgradeType.Discount);
    }

    public int ExtendedCampAmount()
    {
        // Short dungeons use value A; every other length, or no cached quest at all, uses value B.
        // The cast truncates, so 1.9 becomes 1.
        if(PartyManager.Instance.CurrentCachedQuest != null && PartyManager.Instance.CurrentCachedQuest.DungeonLength == DungeonLength.Short)
        {
            return (int)GetModifierValue_A_ForPerk(PerkUpgradeType.ExtendedCamp);
        }
        else
        {
            return (int)GetModifierValue_B_ForPerk(PerkUpgradeType.ExtendedCamp);
        }
    }

    public int CampingInjuryStabilizationLevel()
    {
        return Perks[PerkUpgradeType.InjuryStabilization].CurUpgradeNum;
    }

    public float GetCampFortificationValue() // Starting base = 1, lvl 2 = 1.25, lvl 3 = 1.5
    {
        float value = GetModifierValue_A_ForPerk(PerkUpgradeType.CampFortification);
        if (value == 0)
        {
            return 1;
        }
        else
        {
            return value;
        }
    }

    public float GetCombatPreparationsValue() // Base = 0;
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.CombatPreparations);
    }

    public float GetAmbushChanceIncrease() // Base = 0;
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.AmbushTactics);
    }

    public float GetRetrainingCostMultiplier()
    {
        return 1f - GetModifierValue_A_ForPerk(PerkUpgradeType.Retraining);
    }

    public float GetXpIncrease() // Base = 0;
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.TrainingDummies);
    }

    public float GetCompanyXpBonus()
    {
        return GetModifierValue_B_ForPerk(PerkUpgradeType.TrainingDummies);
    }

    public float GetScoutingPerceptionBonus() // 0 for intial with no bonus
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.ScoutingAccuracy);
    }

    public int GetScoutingDistance() // 1 initially with no bonus
    {
        return 1 + GetModifierValue_A_ForPerk(PerkUpgradeType.ScoutingDistance).RoundToInt();
    }

    public float GetDetectAmbushBonus() // 0 initially with no bonus
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.AmbushAvoidance);
    }

    public float GetBonusCarryingCapacity() // 0 initially
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.DraftHorse);
    }

    public bool IsBattlemasterTeachUnlocked()
    {
        // This and the similar checks below are true as soon as the first tier of the type is
        // unlocked.
        return Perks[PerkUpgradeType.Teach].CurUpgrade != null;
    }

    public bool IsBattlemasterDisciplineUnlocked()
    {
        return Perks[PerkUpgradeType.Discipline].CurUpgrade != null;
    }

    public bool IsBattlemasterRespecUnlocked()
    {
        return Perks[PerkUpgradeType.Respec].CurUpgrade != null;
    }

    public int GetBonusTraitsUnlockedFromNewRecruits() // 0 initially
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.Assessment).RoundToInt();
    }

    public int GetNumAdditionalRecruitsFromHubs()
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.EyeForTalent).RoundToInt();
    }

    public float GetXpEarnedModifier()
    {
        // Values of this kind become multipliers by adding 1, so 0.1 gives 1.1 and no tier gives
        // 1.
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.Battlemaster);
    }

    public float GetBattlemasterTaskTimeModifier()
    {
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.TrainingGrounds);
    }

    public bool IsEmissaryFactionRelationsUnlocked()
    {
        return Perks[PerkUpgradeType.FactionRelations].CurUpgrade != null;
    }

    public bool IsEmissaryCityRelationsUnlocked()
    {
        return Perks[PerkUpgradeType.CityRelations].CurUpgrade != null;
    }

    public float GetBonusRenownEarned()
    {
        return GetModifierValue_A_ForPerk(PerkUpgradeType.Renowned);
    }

    public bool IsEmissaryNobleMissionsUnlocked()
    {
        return Perks[PerkUpgradeType.NobleMissions].CurUpgrade != null;
    }

    public float GetFactionRepEarnedModifier()
    {
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.Emissary);
    }

    public float GetEmissaryTaskTimeModifier()
    {
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.CarrierPigeons);
    }

    public bool IsSpymasterUncoverPlotsUnlocked() // Quest Mania Rumors
    {
        return Perks[PerkUpgradeType.UncoverPlots].CurUpgrade != null;
    }

    public bool IsSpymasterDisruptRelationsUnlocked() // Disrupt DBC
    {
        return Perks[PerkUpgradeType.DisruptRelations].CurUpgrade != null;
    }

    public bool IsSpymasterNefariousPlottingUnlocked() 
    {
        return Perks[PerkUpgradeType.NefariousPlotting].CurUpgrade != null;
    }

    public bool IsSpymasterMinorPlottingUnlocked()
    {
        return Perks[PerkUpgradeType.MinorPlotting].CurUpgrade != null;
    }

    public float GetSpymasterTaskTimeModifier()
    {
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.SpyNetworks);
    }

    public float GetRumorFoundChanceModifier() 
    {
        return 1f + GetModifierValue_A_ForPerk(PerkUpgradeType.Spymaster);
    }

    public BountySeverity GetBountyPayoffLevel()
    {
        if (Perks.ContainsKey(PerkUpgradeType.BountyPayoffLevel))
        {
            // Tier 0 maps to MEDIUM and tier 1 to HIGH. No unlocked tier, a higher tier or a
            // missing type all give LIGHT.
            switch (Perks[PerkUpgradeType.BountyPayoffLevel].CurUpgradeNum)
            {

                case 0:
                    return BountySeverity.MEDIUM;

                case 1:
                    return BountySeverity.HIGH;

                default:
                    return BountySeverity.LIGHT;
            }
        }
        return BountySeverity.LIGHT;
    }

    public void SaveData(ES2Writer writer)
    {
        // Writes the entry count, then an id and an unlocked flag for each perk, then renown and
        // perk points. LoadData must read in exactly this order.
        writer.Write<int>(PerksById.Keys.Count);
        foreach (GuildPerkUpgrade perk in PerksById.Values)
        {
            writer.Write<string>(perk.UniqueId);
            writer.Write<bool>(perk.IsUnlocked);
        }

        writer.Write<int>(RenownPoints);
        writer.Write<int>(PerkPoints);
    }

    public void LoadData(ES2Reader reader)
    {
        int leftTrainingGroundAmount = 0; // If the save file is loaded below 700.7 and contains improved training grounds (Clairvoyance/Hexed) need to refund those points
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            string uid = reader.Read<string>();
            bool isUnlocked = reader.Read<bool>();
            GuildPerkUpgrade perk;
            // Ids that are no longer loaded are skipped, apart from the older-version refund
            // below.
            if (PerksById.TryGetValue(uid, out perk))
            {
                perk.IsUnlocked = isUnlocked;
            }
            else
            {
                if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.DungeonUpdate7007BuildNumber)
                {
                    if (uid == "Clairvoyance" || uid == "Hexed")
                    {
                        leftTrainingGroundAmount += 1;
                    }
                }
            }
        }

        // Every Alchemy perk whose Tier field is 0 ends up unlocked after loading, whatever the
        // save said.
        foreach(GuildPerkData data in PerksByCategory[PerkCategory.Alchemy])
        {
            foreach(GuildPerkUpgrade upgrade in data.Upgrades)
            {
                if(upgrade.Tier == 0)
                {
                    upgrade.IsUnlocked = true;
                }
            }
        }

        // Renown is assigned directly, bypassing AddRenown, so loading triggers no level-up
        // rewards or messages.
        mRenownPoints = reader.Read<int>();
        PerkPoints = reader.Read<int>();
        PerkPoints += leftTrainingGroundAmount;

        // For saves older than this build, every perk is reset except first-tier Alchemy. Perk
        // points are then rebuilt from the renown level with the same 2-then-1 rule as AddRenown,
        // which replaces the loaded total and any refund added above. At level 3 that gives 6
        // points.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.Update9014BuildNumber)
        {
            foreach (List<GuildPerkData> categoryPerks in PerksByCategory.Values)
            {
                foreach (GuildPerkData data in categoryPerks)
                {
                    foreach (GuildPerkUpgrade upgrade in data.Upgrades)
                    {
                        if (upgrade.Tier == 0 && data.Category == PerkCategory.Alchemy)
                        {
                            upgrade.IsUnlocked = true;
                        }
                        else
                        {
                            upgrade.IsUnlocked = false;
                        }
                    }
                }
            }
            PerkPoints = 0;
            for(int i = 0; i < RenownLevel; i++)
            {
                PerkPoints += i < 15 ? 2 : 1;
            }
        }

        WorldInfo.Instance.RefreshUiInfo();
    }
}
