/*
 * Counts battle wins, kills per enemy class name (normal and elite kept apart), boss kills and
 * visited shrines, and unlocks platform achievements when those counts or other game state reach
 * set thresholds. Gameplay code calls the event methods (StartCombat, CombatWon, OnNewTurn,
 * KillEnemy, VisitShrine), which update the counters and pass the new totals to
 * DoAchievementCheck. DoAchievementCheck reads the passed value or queries the guild, quest and
 * codex singletons, then reports any unlock to Steam or to Galaxy, depending on the build.
 * SaveData and LoadData write and read the counters in one fixed order, and LoadData then rechecks
 * the achievements that depend on codex and shrine state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance; filled on first access to Instance.
    /// </summary>
    private static AchievementManager _instance;
    private int BossKills;
    private int BattlesWon;
    public bool WinTakeNoDmg;
    /// <summary>
    /// Keyed by BaseEnemy.ClassName, so every enemy sharing a class name adds to one counter; elite
    /// kills go to EliteEnemiesKilled instead.
    /// </summary>
    private Dictionary<string, int> EnemiesKilled = new Dictionary<string, int>();
    /// <summary>
    /// Reset to zero by OnNewTurn and raised by KillEnemy, so it holds the kills made since the
    /// last turn started.
    /// </summary>
    private int numKilledThisTurn;
    private Dictionary<string, int> EliteEnemiesKilled = new Dictionary<string, int>();
    private List<string> ShrinesVisited = new List<string>();
    /// <summary>
    /// Lets ACH_DAY_1000 report at most once while this object exists; SaveData does not write it.
    /// </summary>
    private bool passed1kDays;

    /// <summary>
    /// Looks the manager up in the scene on first use and caches it; if none exists it returns null
    /// and searches again on the next access.
    /// </summary>
    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof (AchievementManager)) as AchievementManager;
            return _instance;
        }
    }

    /// <summary>
    /// Arms the no-damage flag at the start of each fight; ACH_WIN_TAKE_NO_DMG unlocks only if the
    /// flag is still true when that check runs.
    /// </summary>
    public void StartCombat() => this.WinTakeNoDmg = true;

    public void CombatWon()
    {
        ++this.BattlesWon;
        this.DoAchievementCheck(TioAchievement.ACH_WIN_100, this.BattlesWon);
    }

    /// <summary>
    /// Resets the per-turn kill count that ACH_KILL_3_SING_TURN checks.
    /// </summary>
    public void OnNewTurn(BaseClass bc) => this.numKilledThisTurn = 0;

    /// <summary>
    /// Records one kill, then rechecks every kill-based achievement with freshly summed totals, so
    /// the counters must be updated before the checks below.
    /// </summary>
    public void KillEnemy(BaseEnemy enemy)
    {
        ++this.numKilledThisTurn;
        this.DoAchievementCheck(TioAchievement.ACH_KILL_3_SING_TURN, this.numKilledThisTurn);
        if (enemy.Variant == EnemyVariantType.Elite)
        {
            int count;
            // Seeds a missing class name with zero so the increment that follows has an entry to
            // raise.
            if (!this.EliteEnemiesKilled.TryGetValue(enemy.ClassName, out count))
                this.EliteEnemiesKilled[enemy.ClassName] = 0;
            this.EliteEnemiesKilled[enemy.ClassName]++;
        }
        else
        {
            int count;
            if (!this.EnemiesKilled.TryGetValue(enemy.ClassName, out count))
                this.EnemiesKilled[enemy.ClassName] = 0;
            this.EnemiesKilled[enemy.ClassName]++;
        }
        if (enemy.IsBoss)
            ++this.BossKills;
        // Totals are summed over all classes on every kill; with 3 normal and 2 elite kills
        // recorded, eliteKills is 2 and killed is 5, which is the value the 500 and 1000 kill
        // checks compare.
        int normalKills = this.EnemiesKilled.Sum(x => x.Value);
        int eliteKills = this.EliteEnemiesKilled.Sum(x => x.Value);
        int killed = normalKills + eliteKills;
        this.DoAchievementCheck(TioAchievement.ACH_KILL_ELITE, eliteKills);
        this.DoAchievementCheck(TioAchievement.ACH_KILL_50_ELITES, eliteKills);
        this.DoAchievementCheck(TioAchievement.ACH_KILL_BOSS, this.BossKills);
        this.DoAchievementCheck(TioAchievement.ACH_KILL_20_BOSS, this.BossKills);
        this.DoAchievementCheck(TioAchievement.ACH_KILL_500, killed);
        this.DoAchievementCheck(TioAchievement.ACH_KILL_1000, killed);
    }

    /// <summary>
    /// Asks the store for the user's stats as soon as the component wakes; on Steam builds that
    /// call does nothing.
    /// </summary>
    private void Awake()
    {
        this.RequestUserStatsAndAchievements();
    }

    /// <summary>
    /// Records each shrine name once, so repeated visits leave the count unchanged, then rechecks
    /// the shrine achievement.
    /// </summary>
    public void VisitShrine(string shrine)
    {
        if (!ShrinesVisited.Contains(shrine))
        {
            this.ShrinesVisited.Add(shrine);
        }
        this.DoAchievementCheck(TioAchievement.ACH_ALL_SHRINES);
    }

    /// <summary>
    /// Decides whether one achievement is earned, and unlocks it if so. The meaning of value
    /// depends on the achievement (a count, a level, coins or a day number), and text is read only
    /// by the city-travel case; several cases ignore both and read game state directly.
    /// </summary>
    public void DoAchievementCheck(TioAchievement ach, float value = 0.0f, string text = "")
    {
        bool unlocked = false;
        switch (ach)
        {
            // Needs 10 distinct shrine names recorded by VisitShrine.
            case TioAchievement.ACH_ALL_SHRINES:
                if (ShrinesVisited.Count >= 10)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_ALL_JOBS:
                if (GuildManager.Instance.UnlockedJobs.Count >= 9)
                {
                    unlocked = true;
                    break;
                }
                break;
            // These cases unlock whenever they are called, so the caller alone decides when the
            // condition is met.
            case TioAchievement.ACH_FULLY_EXPLORE:
                unlocked = true;
                break;
            case TioAchievement.ACH_RETAKE_WEALDEN:
                unlocked = true;
                break;
            case TioAchievement.ACH_LOTS_OF_COIN:
                if (value >= 15000.0)
                {
                    unlocked = true;
                    break;
                }
                break;                
            // Stops at the first item that is Equipment of Unique rarity; one such item is enough.
            case TioAchievement.ACH_LEGENDARY:
                for (int index = 0; index < GuildManager.Instance.GuildInventoryItems.Count; ++index)
                {
                    if (GuildManager.Instance.GuildInventoryItems[index] is Equipment && (GuildManager.Instance.GuildInventoryItems[index] as Equipment).rarity == RarityTier.Unique)
                    {
                        unlocked = true;
                        break;
                    }
                }
                break;
            // Unlocks only when the passed city name equals the literal below.
            case TioAchievement.ACH_TRAVEL_TO_EVERY_CITY:
                if (text == "korunhal")
                {
                    unlocked = true;
                    break;
                }
                break;
            // Counts Unique items of any item type, not only Equipment; five or more unlocks.
            case TioAchievement.ACH_5_LEGENDARY:
                int uniqueCount = 0;
                for (int index = 0; index < GuildManager.Instance.GuildInventoryItems.Count; ++index)
                {
                    if (GuildManager.Instance.GuildInventoryItems[index].rarity == RarityTier.Unique)
                        ++uniqueCount;
                }
                if (uniqueCount >= 5)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_NAMED_ITEM:
                unlocked = true;
                break;
            case TioAchievement.ACH_TRAVEL_TO_DRAGATE:
                unlocked = true;
                break;
            // Scans every finished quest for a successful scourge defense; a failed copy does not
            // stop later entries from counting.
            case TioAchievement.ACH_SCOURGE_ENDED:
                IEnumerable<CachedQuest> finishedQuests = GuildManager.Instance.GetAllFinishedQuests();
                foreach (CachedQuest cachedQuest in finishedQuests)
                {
                    if (cachedQuest != null && cachedQuest.Quest.NodeName == "Quest.ScourgeCrisisCityDefense" && !cachedQuest.DidWeFailQuest)
                    {
                        unlocked = true;
                        break;
                    }
                }
                break;
            case TioAchievement.ACH_PROLOGUE:
                // FirstOrDefault looks only at the first finished entry with this node name, so it
                // unlocks only if that entry did not fail; the next three campaign cases work the
                // same way.
                CachedQuest prologueQuest = GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignPrologue");
                if (prologueQuest != null && !prologueQuest.DidWeFailQuest)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_CAMPAIGN_SAVE_ANDILON:
                CachedQuest saveAndilonQuest = GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignBackOnYourFeetHorde");
                if (saveAndilonQuest != null && !saveAndilonQuest.DidWeFailQuest)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_CAMPAIGN_STRENGTH:
                CachedQuest strengthQuest = GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignStrengthInNumbers");
                if (strengthQuest != null && !strengthQuest.DidWeFailQuest)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_CAMPAIGN_FINISHED:
                CachedQuest finalQuest = GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignKillTorin");
                if (finalQuest != null && !finalQuest.DidWeFailQuest)
                {
                    unlocked = true;
                    break;
                }
                break;
            // The flag keeps this from reporting again once day 1000 has been passed.
            case TioAchievement.ACH_DAY_1000:
                if (value >= 1000.0 && !passed1kDays)
                {
                    passed1kDays = true;
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_RENOWN_LV_5:
                if (value >= 5.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_RENOWN_LV_10:
                if (value >= 10.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_RENOWN_LV_20:
                if (value >= 20.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_3_SING_TURN:
                if (value >= 3.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_ELITE:
                if (value >= 1.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_50_ELITES:
                if (value >= 50.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_BOSS:
                if (value >= 1.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_20_BOSS:
                if (value >= 20.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_500:
                if (value >= 500.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_KILL_1000:
                if (value >= 1000.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            // Reads the flag, not value; StartCombat sets it to true.
            case TioAchievement.ACH_WIN_TAKE_NO_DMG:
                if (WinTakeNoDmg)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_HIRE_10:
                if (value >= 10.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_LV_20_ONE_CLASS:
                if (value >= 20.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_UNLOCK_ALL_CODEX:
                int visibleEnemyEntries = 0;
                int totalEnemyEntries = 0;
                // Adds up entries across the enemy subcategories, counting only those with at
                // least one entry, and unlocks when every entry is visible.
                CodexCategory codexCategory = CodexDatabase.Instance.Tree.CodexRoot.Categories.Find(d => d.ID == "enemies");
                for (int index = 0; index < codexCategory.Categories.Count; ++index)
                {
                    if (codexCategory.Categories[index].Entries.Count > 0)
                    {
                        totalEnemyEntries += codexCategory.Categories[index].Entries.Count;
                        visibleEnemyEntries += codexCategory.Categories[index].Entries.FindAll(d => d.Visible).Count;
                    }
                }
                // With no entries at all both counts are 0, so 0 >= 0 unlocks.
                if (visibleEnemyEntries >= totalEnemyEntries)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_ALL_JOURNALS:
                int visibleJournalEntries = 0;
                int totalJournalEntries = 0;
                CodexCategory journalCategory = CodexDatabase.Instance.Tree.CodexRoot.Categories.Find(d => d.ID == "journals");
                for (int index = 0; index < journalCategory.Categories.Count; ++index)
                {
                    // Same tally as the enemy codex, except that the subcategory with ID "Dragate"
                    // is left out of both counts.
                    if (!(journalCategory.Categories[index].ID == "Dragate") && journalCategory.Categories[index].Entries.Count > 0)
                    {
                        totalJournalEntries += journalCategory.Categories[index].Entries.Count;
                        visibleJournalEntries += journalCategory.Categories[index].Entries.FindAll(d => d.Visible).Count;
                    }
                }
                if (visibleJournalEntries >= totalJournalEntries)
                {
                    unlocked = true;
                    break;
                }
                break;
            case TioAchievement.ACH_WIN_100:
                if (value >= 100.0)
                {
                    unlocked = true;
                    break;
                }
                break;
            // Needs, for each of the eight listed class names, at least one roster member at level
            // 10 or higher; one Pyrolancer at level 10 and another at level 4 still sets
            // hasPyrolancer.
            case TioAchievement.ACH_LV_10_ALL_CLASSES:
                bool hasPyrolancer = false;
                bool hasGuardian = false;
                bool hasStormcaller = false;
                bool hasPugilist = false;
                bool hasValkyrie = false;
                bool hasIcebinder = false;
                bool hasBalladeer = false;
                bool hasHuntress = false;
                foreach (BaseClass baseClass in GuildManager.Instance.GetRoster())
                {
                    switch (baseClass.ClassName)
                    {
                        case "Pyrolancer":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasPyrolancer = true;
                            break;
                        case "Guardian":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasGuardian = true;
                            break;
                        case "Stormcaller":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasStormcaller = true;
                            break;
                        case "Pugilist":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasPugilist = true;
                            break;
                        case "Valkyrie":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasValkyrie = true;
                            break;
                        case "Icebinder":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasIcebinder = true;
                            break;
                        case "Balladeer":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasBalladeer = true;
                            break;
                        case "Huntress":
                            if (baseClass.CurrentCharacterLevel < 10)
                                break;
                            hasHuntress = true;
                            break;
                        // Other class names in the roster do not affect the result.
                        default:
                            continue;
                    }
                }
                if (hasPyrolancer & hasGuardian & hasStormcaller & hasPugilist & hasValkyrie & hasIcebinder & hasBalladeer & hasHuntress)
                {
                    unlocked = true;
                    break;
                }
                break;
        
        }
        // The achievement is named by the enum member's name, so enum names must match the IDs set
        // up on the platform. Steam builds use Steamworks; all other builds use Galaxy. Failures
        // are logged as warnings and not thrown.
        if (unlocked)
        {
            if (Loader.Instance.IsSteamBuild)
            {
                try
                {
                    Steamworks.SteamUserStats.SetAchievement(ach.ToString());
                    Steamworks.SteamUserStats.StoreStats();
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex.Message);
                }
            }
            else
            {
                try
                {
                    // Only Galaxy's own error type is caught here; any other exception reaches the
                    // caller.
                    Galaxy.Api.GalaxyInstance.Stats().SetAchievement(ach.ToString());
                    Galaxy.Api.GalaxyInstance.Stats().StoreStatsAndAchievements();
                }
                catch (Galaxy.Api.GalaxyInstance.Error ex)
                {
                    Debug.LogWarning("Achievement " + ach + " could not be unlocked for reason: " + ex);
                }
            }
        }
    }

    /// <summary>
    /// Only Galaxy builds make a request here; Steam builds skip it.
    /// </summary>
    public void RequestUserStatsAndAchievements()
    {
        if (!Loader.Instance.IsSteamBuild)
        {
            try
            {
                Galaxy.Api.GalaxyInstance.Stats().RequestUserStatsAndAchievements();
            }
            catch (Galaxy.Api.GalaxyInstance.Error ex)
            {
                Debug.LogWarning("Achievements definitions could not be retrieved for reason: " + ex);
            }
        }
    }

    /// <summary>
    /// Writes, in order: normal kill count then name and count pairs, elite kill count then pairs,
    /// boss kills, battles won, and the shrine list; LoadData must read in the same order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write<int>(this.EnemiesKilled.Count);
        foreach (KeyValuePair<string, int> keyValuePair in this.EnemiesKilled)
        {
            writer.Write<string>(keyValuePair.Key);
            writer.Write<int>(keyValuePair.Value);
        }
        writer.Write<int>(this.EliteEnemiesKilled.Count);
        foreach (KeyValuePair<string, int> keyValuePair in this.EliteEnemiesKilled)
        {
            writer.Write<string>(keyValuePair.Key);
            writer.Write<int>(keyValuePair.Value);
        }
        writer.Write<int>(this.BossKills);
        writer.Write<int>(this.BattlesWon);
        writer.Write<string>(this.ShrinesVisited);
    }

    public void LoadData(ES2Reader reader)
    {
        // Saves older than this build number hold no achievement data, so loading stops here and
        // the counters keep their current values, with no rechecks run.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.Update10001BuildNumber)
            return;
        int enemyCount = reader.Read<int>();
        for (int index = 0; index < enemyCount; ++index)
            this.EnemiesKilled[reader.Read<string>()] = reader.Read<int>();
        int eliteCount = reader.Read<int>();
        for (int index = 0; index < eliteCount; ++index)
            this.EliteEnemiesKilled[reader.Read<string>()] = reader.Read<int>();
        
        this.BossKills = reader.Read<int>();
        this.BattlesWon = reader.Read<int>();
        // The shrine list is read only from saves at or above this build; for older saves the list
        // stays as it was.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9004BuildNumber)
            ShrinesVisited = reader.ReadList<string>();
        
        // Rechecks the achievements that depend on codex visibility and shrine state now that
        // loaded data is in place.
        Instance.DoAchievementCheck(TioAchievement.ACH_UNLOCK_ALL_CODEX, 0f, "");
        Instance.DoAchievementCheck(TioAchievement.ACH_ALL_JOURNALS, 0f, "");
        Instance.DoAchievementCheck(TioAchievement.ACH_ALL_SHRINES);
    }
}
