/*
 * Registers the debug console commands and holds the static switches those commands flip. Awake
 * passes Boot.ALLOW_DEBUG to OnEnableDebug, which shows or hides the console input child and, when
 * debugging is on, registers each handler by name with ConsoleCommandsRepository. Every handler
 * takes the console arguments as a string array and returns a string reply. Most handlers reach
 * straight into game singletons such as GuildManager, PartyManager, CombatEngineTIO, TioDungeons
 * and QuestAndDialogueLoader. Three handlers start endless or long coroutines that step through
 * events, combats or tilesets by closing popups and queuing synthetic keyboard input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TIO.Quests;
using TIO;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

/// <summary>
/// Initialize the console commands in Awake
/// </summary>
public class ConsoleInitializer : MonoBehaviour  {

    /// <summary>
    /// Written only by the combatEnabled command, which accepts "0"/"false" and "1"/"true"; it
    /// starts enabled.
    /// </summary>
    public static bool mIsCombatEnabled = true;
    /// <summary>
    /// Nothing in this class writes this flag, so it keeps its default of true unless other code
    /// changes it.
    /// </summary>
    public static bool mShowHitChanceDetails = true;
    /// <summary>
    /// Set by SetMusicEnabled together with the music volume, so the flag and the volume change
    /// together.
    /// </summary>
    public static bool mMusicEnabled = true;
    /// <summary>
    /// Only ever set to true here, inside OnEnableDebug; nothing in this class sets it back to
    /// false. Because it is static, a true value stays for the rest of the session.
    /// </summary>
    public static bool mDebugEnabled = false;
    /// <summary>
    /// Controls whether the "Input" child is active; like mDebugEnabled it is only ever raised to
    /// true in this class.
    /// </summary>
    public static bool mAllowDebuggerConsole = false;
    /// <summary>
    /// Mirrors the last valid objectivesShown command: true only when the argument was exactly 1.
    /// </summary>
    public static bool mShowQuestObjective = true;
    
    
    /// <summary>
    /// Used to build the multi-line replies of DebugCombat and MaaTeachTrait.
    /// </summary>
    private static string NEWLINE = "\n";

    /// <summary>
    /// Instantiated under the scene object named "Canvas" by the modifyHouseOwnerships command.
    /// </summary>
    [SerializeField] public GameObject HouseOwnershipPopupPrefab;
    /// <summary>
    /// Only the exact string "1" turns injuries on through enableInjuries; "true" or any other text
    /// turns them off.
    /// </summary>
    public static bool InjuriesEnabled = true;
    
    /// <summary>
    /// Each of these flags is toggled by its own command below with the same rule: only the exact
    /// argument "1" gives true.
    /// </summary>
    public static bool CameraPanFocusEnabled = true;
    public static bool CameraPanFocusJustOnEnemy = false;
    public static bool AllowPlayerKnockdowns = true;
    /// <summary>
    /// No command in this class changes this flag.
    /// </summary>
    public static bool DebugAllowedDeployment = true;
    public static bool AmbushedInCombatEnabled = true;
    public static bool WorldmapCameraEnabled = true;
    public static bool AreWarsEnabled = true;
    public static bool AreBountiesEnabled = false;
    /// <summary>
    /// _runCombatLoop sets this to false when it starts, and nothing here sets it back, so quick
    /// save stays off after a combat loop has begun.
    /// </summary>
    public static bool ALLOW_QUICK_SAVE = true;
    /// <summary>
    /// Holds the raw layout name given to useLevel; an empty string is the default.
    /// </summary>
    public static string FORCE_LEVEL_LAYOUT = "";
    /// <summary>
    /// Parsed with float.Parse by additionalViolentDeathChance, so text that isn't a number throws
    /// instead of leaving the value unchanged.
    /// </summary>
    public static float AdditionalViolentDeathChanceVar = 0;

    /// <summary>
    /// Set by ShowUI; true after a nonzero argument and false after "0".
    /// </summary>
    public static bool IS_DEBUG_UI_VISIBLE = true;
    
    /// <summary>
    /// Cached by ObjectivesShown. GameObject.FindGameObjectWithTag only returns active objects, so
    /// without this reference the tracker could not be found again to reactivate it once it had
    /// been hidden.
    /// </summary>
    GameObject ObjectiveTracker;
    
    /// <summary>
    /// Set only when startBattle runs on the world map, where the battle is staged through a region
    /// tileset rather than created directly.
    /// </summary>
    public static string DebugBattleEncounter = "";

    /// <summary>
    /// The argument can only switch debugging on. A false argument leaves both static flags as they
    /// already are, so an earlier true value still causes the commands to be registered.
    /// </summary>
    public void OnEnableDebug(bool enabled)
    {
        if(enabled)
        {
            mAllowDebuggerConsole = true; 
            mDebugEnabled = true;
        }
    
        // transform.Find returns null when the child path is missing, so this line and the next
        // need "Input" and "GUI/ConsoleGUI" under this object. Otherwise they throw
        // NullReferenceException.
        transform.Find("Input").gameObject.SetActive(mAllowDebuggerConsole);
        // The console window always starts hidden, even when input is allowed.
        transform.Find("GUI/ConsoleGUI").gameObject.SetActive(false);

        // Registration depends on the static flag, not on the argument, so it also runs when
        // debugging was enabled by an earlier call.
        if (mDebugEnabled)
        {
            // The first argument of each RegisterCommand call is the name typed in the console.
            // Several names differ from their handler names, for example "addPlayer" runs
            // AddRandomPartyMember and "newDun" runs GenerateNewDungeonFloor.
            ConsoleCommandsRepository consoleCommandsRepository = ConsoleCommandsRepository.Instance;
            consoleCommandsRepository.RegisterCommand("testDialogue", TestDialogue);
            consoleCommandsRepository.RegisterCommand("giveAchievement", giveAchievement);
            consoleCommandsRepository.RegisterCommand("resetAchievements", resetAchievements);
            consoleCommandsRepository.RegisterCommand("combatEnabled", CombatEnabled);
            consoleCommandsRepository.RegisterCommand("debugCombat", DebugCombat);
            consoleCommandsRepository.RegisterCommand("addPlayer", AddRandomPartyMember);
            consoleCommandsRepository.RegisterCommand("AddCharacterAtLevel", AddCharacterAtLevel);
            consoleCommandsRepository.RegisterCommand("newDun", GenerateNewDungeonFloor);
           consoleCommandsRepository.RegisterCommand("cameraPanEnabled", CameraPanEnabled);
            consoleCommandsRepository.RegisterCommand("setPartyHp", SetPartyMemberHealth);
            consoleCommandsRepository.RegisterCommand("setPartyFocus", SetPartyMemberFocus);
            consoleCommandsRepository.RegisterCommand("addPartyDebuff", SetPartyDebuf);
            consoleCommandsRepository.RegisterCommand("setFPS", SetFPS);
            consoleCommandsRepository.RegisterCommand("showUI", ShowUI);
            consoleCommandsRepository.RegisterCommand("setTurnOrder", SetCombatTurnOrder);
            consoleCommandsRepository.RegisterCommand("musicEnabled", SetMusicEnabled);
            consoleCommandsRepository.RegisterCommand("applyInjury", ApplyInjury);
            // The console name "BattlemasterTeachTrait" runs MaaTeachTrait.
            consoleCommandsRepository.RegisterCommand("BattlemasterTeachTrait", MaaTeachTrait);
            consoleCommandsRepository.RegisterCommand("SendEmissaryToCity", SendEmissaryToCity);
            consoleCommandsRepository.RegisterCommand("SendEmissaryToHouse", SendEmissaryToHouse);
            consoleCommandsRepository.RegisterCommand("PrintBackstory", PrintBackstory);
            consoleCommandsRepository.RegisterCommand("ManualEnemyAi", ManualEnemyAi);
            consoleCommandsRepository.RegisterCommand("objectivesShown", ObjectivesShown);
            consoleCommandsRepository.RegisterCommand("addEnemy", AddEnemy);
            consoleCommandsRepository.RegisterCommand("additionalViolentDeathChance", AdditionalViolentDeathChance);
            consoleCommandsRepository.RegisterCommand("enableInjuries", EnableInjuries);
            consoleCommandsRepository.RegisterCommand("cameraPanFocusEnabled", cameraPanFocusEnabled);
            consoleCommandsRepository.RegisterCommand("cameraPanFocusJustOnEnemy", cameraPanFocusJustOnEnemy);
            consoleCommandsRepository.RegisterCommand("allowPlayerKnockdowns", allowPlayerKnockdowns);
            consoleCommandsRepository.RegisterCommand("DungeonComplete", DungeonComplete);
            consoleCommandsRepository.RegisterCommand("PostWorldEvent", PostWorldEvent);
            
            // This command depends on HouseOwnershipPopupPrefab being assigned in the inspector.
            consoleCommandsRepository.RegisterCommand("modifyHouseOwnerships", ModifyHouseOwnerships);
            
            consoleCommandsRepository.RegisterCommand("changeTileset", ModifyTileset);
            consoleCommandsRepository.RegisterCommand("addQuestToCurrentCity", AddQuestToCurrentCity);
            consoleCommandsRepository.RegisterCommand("giveTimeMod", GiveTimeMod);
            consoleCommandsRepository.RegisterCommand("giveCoin", GiveCoin);
            consoleCommandsRepository.RegisterCommand("giveItem", GiveItem);
            consoleCommandsRepository.RegisterCommand("addTrait", AddTrait);
            consoleCommandsRepository.RegisterCommand("runEvent", RunEvent);
            consoleCommandsRepository.RegisterCommand("giveFatigue", GiveFatigue);
            consoleCommandsRepository.RegisterCommand("addRepToLocalCity", AddRepToLocalCity);
            consoleCommandsRepository.RegisterCommand("addRepToLocalHouse", AddRepToLocalHouse);
            consoleCommandsRepository.RegisterCommand("giveRenown", GiveRenown);
            consoleCommandsRepository.RegisterCommand("forceLevelUp", ForceLevelUp);
            consoleCommandsRepository.RegisterCommand("showQuestPop", ShowQuestPop);
            consoleCommandsRepository.RegisterCommand("breakGear", BreakGear);
            consoleCommandsRepository.RegisterCommand("damageGear", DamageGear);
            consoleCommandsRepository.RegisterCommand("giveAllGear", GiveAllGear);
            consoleCommandsRepository.RegisterCommand("giveAllEnchantments", GiveAllEnchantments);
            consoleCommandsRepository.RegisterCommand("startBattle", StartBattle);
            consoleCommandsRepository.RegisterCommand("skipTutorial", SkipTutorial);
            consoleCommandsRepository.RegisterCommand("travelTo", TravelTo);
            consoleCommandsRepository.RegisterCommand("setBleedOutPips", SetBleedOutPips);
            consoleCommandsRepository.RegisterCommand("setMinCharacterLevel", SetMinCharacterLevel);
            consoleCommandsRepository.RegisterCommand("useLevel", UseLevel);
            consoleCommandsRepository.RegisterCommand("doTilesetTour", DoTilesetTour);
            consoleCommandsRepository.RegisterCommand("forceToRetirement", ForceToRetirement);
            consoleCommandsRepository.RegisterCommand("randomizeRelationships", RandomizeRelationships);
            consoleCommandsRepository.RegisterCommand("playDialogue", playDialogue);
            consoleCommandsRepository.RegisterCommand("doWorldEventsTour", DoWorldEventsTour);
            consoleCommandsRepository.RegisterCommand("setEnemyBrokenState", setEnemyBrokenState);
            consoleCommandsRepository.RegisterCommand("tauntPlayer", tauntPlayer);
            consoleCommandsRepository.RegisterCommand("tauntEnemy", tauntEnemy);
            consoleCommandsRepository.RegisterCommand("charmPlayer", charmPlayer);
            consoleCommandsRepository.RegisterCommand("charmEnemy", charmEnemy);
            consoleCommandsRepository.RegisterCommand("fearPlayer", fearPlayer);
            consoleCommandsRepository.RegisterCommand("givePlayerConditionalImmunity", givePlayerConditionalImmunity);
            consoleCommandsRepository.RegisterCommand("givePlayerTempImmunity", givePlayerTempImmunity);
            consoleCommandsRepository.RegisterCommand("giveEnemyTempImmunity", giveEnemyTempImmunity);
            consoleCommandsRepository.RegisterCommand("giveDamageShield", giveDamageShield);
            consoleCommandsRepository.RegisterCommand("refreshShields", refreshShields);
            consoleCommandsRepository.RegisterCommand("failQuest", failQuest);
            consoleCommandsRepository.RegisterCommand("giveWounds", giveWounds);
            consoleCommandsRepository.RegisterCommand("restrainUnits", restrainUnits);
            consoleCommandsRepository.RegisterCommand("giveShieldsToEnemies", giveShieldsToEnemies);
            consoleCommandsRepository.RegisterCommand("freezeEnemy", freezeEnemy);
            consoleCommandsRepository.RegisterCommand("stunEnemy", stunEnemy);
            consoleCommandsRepository.RegisterCommand("combatLoop", combatLoop);
            consoleCommandsRepository.RegisterCommand("knockbackPlayer", knockbackPlayer);
            consoleCommandsRepository.RegisterCommand("revealAll", revealAll);
            consoleCommandsRepository.RegisterCommand("revealShrines", revealShrines);
            consoleCommandsRepository.RegisterCommand("setDungeonMods", setDungeonMods);
            consoleCommandsRepository.RegisterCommand("rerollDungeonMods", rerollDungeonMods);
            consoleCommandsRepository.RegisterCommand("setMorale", SetMorale);
            consoleCommandsRepository.RegisterCommand("enableExtraDebug", enableExtraDebug);
            consoleCommandsRepository.RegisterCommand("agingEnabled", agingEnabled);
            consoleCommandsRepository.RegisterCommand("giveNamedItem", giveNamedItem);
            consoleCommandsRepository.RegisterCommand("giveAllJobs", giveAllJobs);
            consoleCommandsRepository.RegisterCommand("giveRandomLoot", giveRandomLoot);
            consoleCommandsRepository.RegisterCommand("extraTraces", extraTraces);
            consoleCommandsRepository.RegisterCommand("SeparateUnits", SeparateUnits);
            consoleCommandsRepository.RegisterCommand("addWarlord", addWarlord);
            consoleCommandsRepository.RegisterCommand("lootLockedChest", lootLockedChest);
            consoleCommandsRepository.RegisterCommand("revealDragate", revealDragate);
            consoleCommandsRepository.RegisterCommand("giveJournal", giveJournal);
            consoleCommandsRepository.RegisterCommand("modifySabotageScore", modifySabotageScore);
            consoleCommandsRepository.RegisterCommand("playCredits", playCredits);
            consoleCommandsRepository.RegisterCommand("checkSabotageScore", checkSabotageScore);
            consoleCommandsRepository.RegisterCommand("forceExpirationTo", forceExpirationTo);
            consoleCommandsRepository.RegisterCommand("setVariable", setVariable);

            consoleCommandsRepository.RegisterCommand("GiveNamedGear", GiveNamedGear);
            consoleCommandsRepository.RegisterCommand("LootBoss", LootBoss);
            consoleCommandsRepository.RegisterCommand("GivePerkPoint", GivePerkPoint);
            // The console name "RemoveAllTraits" runs RemoveTraits.
            consoleCommandsRepository.RegisterCommand("RemoveAllTraits", RemoveTraits);
            consoleCommandsRepository.RegisterCommand("RepairWithScrap", RepairWithScrap);
            consoleCommandsRepository.RegisterCommand("GiveWeaponByType", GiveWeaponByType);
            consoleCommandsRepository.RegisterCommand("GiveWeaponOrArmor", GiveWeaponOrArmor);
            consoleCommandsRepository.RegisterCommand("AddWayPointBetweenCities", AddWaypointBetweenCities);
        }
    }

    /// <summary>
    /// Runs when the component wakes, so the commands exist before any Start method or player input
    /// could use them.
    /// </summary>
    private void Awake()
    {
        OnEnableDebug(Boot.ALLOW_DEBUG);



    }
    /// <summary>
    /// Forwards five positional arguments unchanged. Fewer than five throws
    /// IndexOutOfRangeException before the loader is called.
    /// </summary>
    private string AddWaypointBetweenCities(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.AddWorldEventsBetweenCities(args[0], args[1], args[2],args[3],args[4]);
        return "";
    }
    
    /// <summary>
    /// Passes the first argument through as the weapon type string; this method does no validation
    /// of it.
    /// </summary>
    private string GiveWeaponByType(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.GiveWeaponByType(args[0]);
        return "";
    }
    
    /// <summary>
    /// Ignores its arguments and lets the loader choose what to give.
    /// </summary>
    private string GiveWeaponOrArmor(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.GiveWeaponOrArmor();
        return "";
    }
    
    /// <summary>
    /// Calls the guild's scrap-repair routine directly with true and returns an empty reply.
    /// </summary>
    private string RepairWithScrap(params string[] args)
    {
        GuildManager.Instance.OnRepairGearWithScrap(true);
        return "";
    }
    
    /// <summary>
    /// Only the number 1 turns extra logging on; any other integer turns it off. Text that isn't a
    /// number makes int.Parse throw FormatException.
    /// </summary>
    private string extraTraces(params string[] args)
    {
        Boot.EnableExtraLogging = (int.Parse(args[0]) == 1);
        return "";
    }
    
    /// <summary>
    /// Ignores the console arguments and always passes the same fixed string to GiveNamedGear.
    /// </summary>
    private string GiveNamedGear(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.GiveNamedGear("4");
        return "";
    }
    
    /// <summary>
    /// Requests random equipment from the loot manager at the current dungeon's difficulty, with
    /// false as the second argument.
    /// </summary>
    private string LootBoss(params string[] args)
    {
        DynamicDataManager.Instance.LootManager.GetRandomEquipment(TioDungeons.Instance.DungeonDifficulty, false);
        return "";
    }
    
    /// <summary>
    /// SetAchievement only marks the achievement in the local Steam client cache. StoreStats then
    /// commits it, and its boolean result is returned as "True" or "False".
    /// </summary>
    private string giveAchievement(params string[] args)
    {
        Steamworks.SteamUserStats.SetAchievement(args[0]);
        return Steamworks.SteamUserStats.StoreStats().ToString();
    }
    

    
    private string resetAchievements(params string[] args)
    {
        // Passing true to ResetAllStats clears achievements as well as stats. The following
        // StoreStats commits the reset.
        Steamworks.SteamUserStats.ResetAllStats(true);
        Steamworks.SteamUserStats.StoreStats();
        return "";
    }
    
    /// <summary>
    /// Concatenating with "" turns the argument into a string, and a null argument becomes an empty
    /// string instead of null.
    /// </summary>
    private string modifySabotageScore(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.ModifyCampaignSabotagePhaseScore("" + args[0]);
        return "";
    }
    /// <summary>
    /// Reads the Yarn variable as a number, so the reply shows its numeric value whatever type it
    /// was stored as.
    /// </summary>
    private string checkSabotageScore(params string[] args)
    {
        return "$CampaignSabotagePhaseScore = " + TIO.Quests.QuestAndDialogueLoader.Instance.VariableStorage
                .GetValue("$CampaignSabotagePhaseScore").AsNumber;
    }
    
    /// <summary>
    /// Asks the quest loader to start the credits and replies with an empty string.
    /// </summary>
    private string playCredits(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.PlayCredits();
        return "";
    }
    
    /// <summary>
    /// Spawns an Elite warlord with no extra traits on a random combat cell. Random.Range with int
    /// arguments excludes its upper bound, so with 20 cells the index is drawn from 0 to 18.
    /// </summary>
    private string addWarlord(params string[] args)
    {
        CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(EnemyIds.Warlord, CombatEngineTIO.Instance.CellGrid.Cells[Random.Range(0, CombatEngineTIO.Instance.CellGrid.Cells.Count-1)], true, new List<CharacterTrait>(), EnemyVariantType.Elite);
        return "";
    }
    
    private string revealDragate(params string[] args)
    {
        // Hands the reveal to the world map and replies with an empty string.
        WorldInfo.Instance.WorldMap.RevealDragate();
        return "";
    }
    
    private string giveJournal(params string[] args)
    {
        // The loader chooses which journal to give.
        TIO.Quests.QuestAndDialogueLoader.Instance.GiveRandomJournal();
        return "";
    }
    
    private string lootLockedChest(params string[] args)
    {
        // Delegates the whole chest loot step to the quest loader.
        TIO.Quests.QuestAndDialogueLoader.Instance.LootLockedChest();
        return "";
    }
    
    /// <summary>
    /// Counts down from the parsed number, so "giveRandomLoot 3" makes three GiveItem calls, while
    /// 0 or a negative number makes none. The reply is "gave loot" either way.
    /// </summary>
    private string giveRandomLoot(params string[] args)
    {
        for (int i = int.Parse(args[0]); i > 0; i--)
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.GiveItem();
        }

        return "gave loot";
    }
    
    
    /// <summary>
    /// Passes the first argument unchanged to the loader's SeparateUnits.
    /// </summary>
    private string SeparateUnits(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.SeparateUnits(args[0]);
        return "";
    }
    
    /// <summary>
    /// Steps through the enum by its underlying integer, from Tracker up to but not including MAX.
    /// Every value in that range is added to the guild's unlocked jobs.
    /// </summary>
    private string giveAllJobs(params string[] args)
    {
        for (var jobId = CharacterJobEnum.Tracker; jobId < CharacterJobEnum.MAX; jobId++)
        {
            GuildManager.Instance.UnlockedJobs.Add(jobId);
            
        }

        return "Unlocked all jobs";
    }
    
    /// <summary>
    /// Every living party member receives a grievous wounds debuff built with the value 5.
    /// </summary>
    private string giveWounds(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (var character in roster)
        {
             character.AddDebuff(new DebuffGreviousWounds(character, 5));
        }

        return "";
    }
    
    /// <summary>
    /// Each living party member is restrained with a null source and the value 5.
    /// </summary>
    private string restrainUnits(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (var character in roster)
        {
            character.AddDebuff(new DebuffRestrain(character, null,5));
        }
        
        return "";
    }
    
    /// <summary>
    /// With no arguments one item is given. The item name defaults to an empty string unless a
    /// second argument is present. Example: "giveNamedItem 3 X" makes three GetNamedGear(null, "X")
    /// calls and adds each result to the guild inventory.
    /// </summary>
    private string giveNamedItem(params string[] args)
    {
        int numItems = args.Length == 0 ? 1 : int.Parse(args[0]);
        string itemName = args.Length < 2 ? "" : args[1];
        for (int i = 0; i < numItems; i++)
        {
            GuildManager.Instance.AddNewItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetNamedGear(null, itemName));
        }
        
        return "";
    }
    
    /// <summary>
    /// Each living party member is knocked toward the first entry of its cell's valid neighbours. A
    /// member with no valid neighbour makes the [0] index throw ArgumentOutOfRangeException.
    /// </summary>
    private string knockbackPlayer(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            
            character.StageObject.KnockbackCharacter(character.StageObject.Cell.GetValidCellNeighbours()[0]);
        }
        return "";
    }
    
    /// <summary>
    /// Marks every occupied dungeon tile as scouted and forces its event icon to show, looking up
    /// the map tile separately for each of the two steps.
    /// </summary>
    private string revealAll(params string[] args)
    {
        foreach (TileObject aTile in TioDungeons.Instance.OccupiedTiles)
        {
            TioDungeons.Instance.MapManager.GetMapTile(aTile).BeenScouted = true;
            TioDungeons.Instance.MapManager.GetMapTile(aTile).EventIcon.ShowIcon(aTile, true);
        }
        return "";
    }
    
    /// <summary>
    /// Delegates to the dungeon, which decides which shrines to reveal.
    /// </summary>
    private string revealShrines(params string[] args)
    {
        TioDungeons.Instance.RevealShrines();
        return "";
    }
    
    /// <summary>
    /// Works only while a quest is cached. It re-rolls the quest's mods, then copies them into
    /// PartyManager so the party's list is a separate List from the quest's own list.
    /// </summary>
    private string rerollDungeonMods(params string[] args)
    {
        if (PartyManager.Instance.CurrentCachedQuest != null)
        {
            DynamicDataManager.Instance.AssignDungeonModsForQuest(PartyManager.Instance.CurrentCachedQuest);
            PartyManager.Instance.DungeonMods = new List<DungeonModsEnum>(PartyManager.Instance.CurrentCachedQuest.DungeonMods);
            return "DONE";
        }
        else
        {
            return "Make sure you are trying to do this on the Pre-Dungeon Screens or inside a dungeon as it will only work there";
        }
    }
    
    /// <summary>
    /// Takes exactly two mod names, from the first and second arguments. Fewer than two arguments
    /// throws before the quest check is reached.
    /// </summary>
    private string setDungeonMods(params string[] args)
    {
        DungeonModsEnum mod1 =  Utility.GetEnumFromString<DungeonModsEnum>(args[0]);
        DungeonModsEnum mod2=  Utility.GetEnumFromString<DungeonModsEnum>(args[1]);

        var mods = new List<DungeonModsEnum>() { mod1,mod2 };

        if (PartyManager.Instance.CurrentCachedQuest != null)
        {
            // The quest keeps this list object while the party gets a copy, so a later change to
            // one list does not show in the other.
            PartyManager.Instance.CurrentCachedQuest.DungeonMods = mods;
            PartyManager.Instance.DungeonMods = new List<DungeonModsEnum>(mods);

            return "DONE";
        }
        else
        {
            return "Make sure you are trying to do this on the Pre-Dungeon Screens or inside a dungeon as it will only work there";
        }
    }
    
    /// <summary>
    /// The first argument is parsed as an int and passed as the second value of ApplyOvershield.
    /// Each character is passed as its own shield source.
    /// </summary>
    private string giveDamageShield(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            character.ApplyOvershield(5,int.Parse(args[0]),character);
        }
        return "";
    }
    
    /// <summary>
    /// Calls RefreshShields on every living party member.
    /// </summary>
    private string refreshShields(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            character.RefreshShields();
        }
        return "";
    }
    
    /// <summary>
    /// Passes the quest name straight to the loader's FailQuest.
    /// </summary>
    private string failQuest(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.FailQuest(args[0]);
        return "";
    }
    
    /// <summary>
    /// Each living party member gets a conditional immunity buff built with the value 3.
    /// </summary>
    private string givePlayerConditionalImmunity(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            character.AddBuff(new BuffConditionalImmunity(character, 3));
            
        }
        return "";
    }
    /// <summary>
    /// The first argument is turned into a ResistType by name and applied as a temporary immunity
    /// with the value 5 to each living party member.
    /// </summary>
    private string givePlayerTempImmunity(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            character.AddTempImmunity(Utility.GetEnumFromString<ResistType>(args[0]),5);           
        }
        return "";
    }
    
    /// <summary>
    /// Same as givePlayerTempImmunity, but applied to every enemy in the current combat.
    /// </summary>
    private string giveEnemyTempImmunity(params string[] args)
    {
        var enemies = CombatEngineTIO.Instance.GetEnemies();
        foreach (BaseClass character in enemies)
        {
            character.AddTempImmunity(Utility.GetEnumFromString<ResistType>(args[0]),5);
        }
        return "";
    }
    
    /// <summary>
    /// Every enemy gets an overshield buff with a null source and the fixed values 3 and 500.
    /// </summary>
    private string giveShieldsToEnemies(params string[] args)
    {
        var enemies = CombatEngineTIO.Instance.GetEnemies();
        foreach (BaseClass character in enemies)
        {
            character.AddBuff(new BuffOvershield(character,null,3, 500));
        }
        return "";
    }
    /// <summary>
    /// The Yarn value is built from the raw argument string, so "setVariable $x 5" stores the text
    /// "5" rather than a number.
    /// </summary>
    private string setVariable(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.VariableStorage.SetValue(args[0], new Yarn.Value(args[1]));
        return "";
    }
    
    /// <summary>
    /// Returns the variable's string form.
    /// </summary>
    private string printVariable(params string[] args)
    {
        return TIO.Quests.QuestAndDialogueLoader.Instance.VariableStorage.GetValue(args[0]).AsString;
    }
    
    
    /// <summary>
    /// Every active quest gets the same day count. For example, "forceExpirationTo 1" sets
    /// DaysUntilExpiring to 1 on all of them.
    /// </summary>
    private string forceExpirationTo(params string[] args)
    {
        foreach (CachedQuest quest in GuildManager.Instance.GetAllActiveQuests())
        {
            quest.DaysUntilExpiring = int.Parse(args[0]);
        }
        return "";
    }
    /// <summary>
    /// Freezes at most one enemy: the first one without a FREEZE debuff. Example: with enemies A
    /// (already frozen), B and C, only B is frozen and the loop stops there.
    /// </summary>
    private string freezeEnemy(params string[] args)
    {
        var enemies = CombatEngineTIO.Instance.GetEnemies();
        foreach (BaseClass character in enemies)
        {
            if(!character.HasDebuff(ResistType.FREEZE))
            {
                character.AddDebuff(new DebuffFrozen(character, null, 3));
                break;
            }
        }
        return "";
    }
    
    /// <summary>
    /// Works like freezeEnemy: only the first enemy without a STUN debuff gets a DebuffDisabled for
    /// 3, and then the loop stops.
    /// </summary>
    private string stunEnemy(params string[] args)
    {
        var enemies = CombatEngineTIO.Instance.GetEnemies();
        foreach (BaseClass character in enemies)
        {
            if(!character.HasDebuff(ResistType.STUN))
            {
                character.AddDebuff(new DebuffDisabled(character, null,3));
                break;
            }
        }
        return "";
    }
    
    /// <summary>
    /// Each living party member is charmed toward the first adjacent opponent, if there is one. A
    /// member with no neighbouring opponent is skipped because the inner loop never runs.
    /// </summary>
    private string charmPlayer(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            var unitsNearby = character.StageObject.Cell.GetNeighbourOpponents();
            foreach (Unit u in unitsNearby)
            {
                character.AddDebuff(new DebuffCharm(character, u.CharacterClass, 3, 1));
                break;
            }
        }
        return "";
    }
    
    /// <summary>
    /// Passes true to GetNeighbourOpponents, so the opponents are looked up from the enemy side.
    /// Each enemy is charmed toward the first adjacent one found.
    /// </summary>
    private string charmEnemy(params string[] args)
    {
        var roster = CombatEngineTIO.Instance.GetEnemies();
        foreach (BaseClass character in roster)
        {
            var unitsNearby = character.StageObject.Cell.GetNeighbourOpponents(true);
            foreach (Unit u in unitsNearby)
            {
                character.AddDebuff(new DebuffCharm(character, u.CharacterClass, 3, 1));
                break;
            }
        }
        return "";
    }
    
    
    /// <summary>
    /// Same pattern as charmPlayer: each party member gets a fear debuff tied to its first adjacent
    /// opponent.
    /// </summary>
    private string fearPlayer(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            var unitsNearby = character.StageObject.Cell.GetNeighbourOpponents();
            foreach (Unit u in unitsNearby)
            {
                var debuff = new DebuffFear(character, u.CharacterClass, 3);
                character.AddDebuff(debuff);
                break;
            }
        }
        return "";
    }
    
    
    /// <summary>
    /// Each party member is taunted toward its first neighbouring opponent for 3.
    /// </summary>
    private string tauntPlayer(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            var unitsNearby = character.StageObject.Cell.GetNeighbourOpponents();
            foreach (Unit u in unitsNearby)
            {
                character.AddDebuff(new DebuffTaunt(character,u.CharacterClass, 3));
                break;
            }
        }
        return "";
    }
    
    /// <summary>
    /// The direction is reversed from tauntPlayer: for each party member, its first adjacent enemy
    /// is taunted toward that party member. An enemy next to two party members is therefore given
    /// two taunts.
    /// </summary>
    private string tauntEnemy(params string[] args)
    {
        var roster = PartyManager.Instance.GetCurrentAliveParty();
        foreach (BaseClass character in roster)
        {
            var unitsNearby = character.StageObject.Cell.GetNeighbourOpponents();
            foreach (var u in unitsNearby)
            {
                u.CharacterClass.AddDebuff(new DebuffTaunt(u.CharacterClass,character, 3));
                break;
            }
        }
        return "";
    }

    /// <summary>
    /// Moves the first enemy onto the first cell that is not a valid combat hex. The old cell is
    /// saved before the reassignment so it can still be cleared afterwards. If no such cell exists,
    /// Find returns null and the SetOccupiedObject call throws.
    /// </summary>
    private string setEnemyBrokenState(params string[] args)
    {
        var tempCell = CombatEngineTIO.Instance.GetEnemies()[0].StageObject.Cell;
        CombatEngineTIO.Instance.GetEnemies()[0].StageObject.Cell = CombatEngineTIO.Instance.CellGrid
        .Cells.Find(d => !d.ValidHexInCombat);
        tempCell.SetOccupiedObject(null);
        CombatEngineTIO.Instance.GetEnemies()[0].StageObject.Cell.SetOccupiedObject(CombatEngineTIO.Instance.GetEnemies()[0].StageObject);
        // Snaps the enemy's transform to the new cell, because changing Cell does not move the
        // object on screen by itself.
        CombatEngineTIO.Instance.GetEnemies()[0].StageObject.transform.position = CombatEngineTIO.Instance.GetEnemies()[0].StageObject.Cell.transform.position;
        return "";
    }


    /// <summary>
    /// Starts the coroutine and returns at once, so the console reply comes before the tour does
    /// anything.
    /// </summary>
    private string DoWorldEventsTour(params string[] args)
    {
        StartCoroutine(_runWorldEvents());
        return "";
    }

    /// <summary>
    /// Runs until the coroutine is stopped or this object is disabled or destroyed. Each pass shows
    /// every traveling world event in turn and then tries to clear whatever screen the event left
    /// behind.
    /// </summary>
    private IEnumerator _runWorldEvents()
    {
        yield return null; // wait a frame
        // Copies the debug event list once, so the tour walks a fixed snapshot for every loop.
        var worldEvents = new List<string>(ScriptedDialogueSceneManager.Instance.DEBUG_ALL_TRAVELING_EVENTS());
        for(int numLoops = 0; ;  ++numLoops)
        {
            for (int i = 0; i < worldEvents.Count; i++)
            {

                ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(worldEvents[i]);
                yield return new WaitForSeconds(1);

                // Polls every 0.1 seconds. It waits while a scripted scene panel is open on the
                // world map, or while a PrepareForDungeonScreen exists outside the guild. It goes
                // on once neither condition holds.
                while ((GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP &&
                        TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null) // HACK - Scripted scene manager doesn't know when it is closed when doing traveling events bc no quest is active to it doesn't send a callback close so this is hacky
                    || (GameSceneManager.Instance.CurrentWorldState != WorldState.GUILD && FindObjectOfType<PrepareForDungeonScreen>() != null))
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // After the wait above, a deploy screen can still be present only in the guild
                // state or if one appeared since the check.
                var deployScreen = FindObjectOfType<PrepareForDungeonScreen>();
                if (deployScreen != null)
                {
                    // Fills the formation with roster entries 0 to 3. A roster with fewer than
                    // four members throws ArgumentOutOfRangeException here.
                    deployScreen.SelectPartyScreen.AddPersonToFormation(GuildManager.Instance.GetRoster()[0], true);
                    deployScreen.SelectPartyScreen.AddPersonToFormation(GuildManager.Instance.GetRoster()[1], true);
                    deployScreen.SelectPartyScreen.AddPersonToFormation(GuildManager.Instance.GetRoster()[2], true);
                    deployScreen.SelectPartyScreen.AddPersonToFormation(GuildManager.Instance.GetRoster()[3], true);
                    yield return new WaitForSeconds(0.5f);
                }
                
                // Each leftover popup is given one second before it is destroyed or closed, so it
                // is visible while the tour runs.
                var levelUpScreen = FindObjectOfType<LevelUpScreen>();
                if (levelUpScreen != null)
                {
                    yield return new WaitForSeconds(1);
                    Destroy(levelUpScreen.gameObject);
                }
                var npcAdviceScreen = FindObjectOfType<AdvisorMessage>();
                if (npcAdviceScreen != null)
                {
                    yield return new WaitForSeconds(1);
                    Destroy(npcAdviceScreen.gameObject);
                }
                var tutorialTooltip = FindObjectOfType<TutorialTooltip>();
                if (tutorialTooltip != null)
                {
                    yield return new WaitForSeconds(1);
                    tutorialTooltip.CloseTutorial();
                }

                var scriptedSceneUiPanel = FindObjectOfType<ScriptedSceneUiPanel>();
                if (scriptedSceneUiPanel != null)
                {
                    // The scripted panel is not destroyed, only told to display as chunks.
                    scriptedSceneUiPanel.OnDisplayAsChunks();
                }

                // Presses continue twice, one second apart, and then allows 3.5 seconds for what
                // follows.
                var expeditionSummary = FindObjectOfType<ExpeditionSummary>();
                if (expeditionSummary != null)
                {
                    yield return new WaitForSeconds(0.2f);
                    expeditionSummary.OnContinueButton();
                    yield return new WaitForSeconds(1);
                    expeditionSummary.OnContinueButton();
                    yield return new WaitForSeconds(3.5f);
                }

                // Keyboard.current is null when no keyboard is attached, which makes this line
                // throw. Each block below builds a state event for one key, writes 0 (released)
                // into it, queues it, and disposes the temporary event buffer when the using block
                // ends.
                var device = Keyboard.current.device;
                using (StateEvent.From(device, out var eventPtr))
                {
                    ((KeyControl)device["1"]).WriteValueIntoEvent(0f, eventPtr);
                    InputSystem.QueueEvent(eventPtr);
                }

                using (StateEvent.From(device, out var eventPtr))
                {
                    ((KeyControl)device["space"]).WriteValueIntoEvent(0f, eventPtr);
                    InputSystem.QueueEvent(eventPtr);
                }

                using (StateEvent.From(device, out var eventPtr))
                {
                    ((KeyControl)device["e"]).WriteValueIntoEvent(0f, eventPtr);
                    InputSystem.QueueEvent(eventPtr);
                }
                yield return new WaitForSeconds(0.1f);//  need to clear the space key from the last keep going

                // need to check for leveling up in combat here
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON &&
                    CombatEngineTIO.Instance != null && ReferenceEquals(CombatEngineTIO.Instance.CellGrid,null) == false && 
                    CombatEngineTIO.Instance.CellGrid.CellGridState != null)
                {
                    // Enemies are killed only while the grid is waiting for a unit or ability
                    // choice, which is the point where the player would act.
                    if (CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateUnitSelected ||
                        CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateAbilitySelected)
                    {
                        // Copied first so the loop runs over a fixed snapshot even if a death
                        // changes the combat engine's enemy list.
                        var enemies = new List<BaseEnemy>(CombatEngineTIO.Instance.GetEnemies());
                        for (var j = 0; j < enemies.Count; j++)
                        {
                            // HP is set to -99999 before the debug death call and again after it,
                            // so the base value ends at -99999 whatever the call did to it.
                            enemies[j].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                            enemies[j].DEBUG_ON_DEATH();
                            enemies[j].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                            // Waits 0.15 seconds between kills, so five enemies take 0.75 seconds.
                            yield return new WaitForSeconds(0.15f);
                        }
                    }
                }
            }

            // Logs once per full pass, counting from 1.
            Debug.Log("WE FINISHED A LOOP OF ALL THE WORLD TRAVELING EVENTS YAY! numLoops = " + (numLoops + 1));
        }
    }
    
    /// <summary>
    /// Starts the endless combat coroutine and replies at once.
    /// </summary>
    private string combatLoop(params string[] args)
    {
        StartCoroutine(_runCombatLoop());
        return "";
    }
    
    
    /// <summary>
    /// Repeats without end: continue from the save, clear popups, wait for the dungeon to settle,
    /// heal the party and kill all enemies, then clear popups again and queue key presses.
    /// </summary>
    private IEnumerator _runCombatLoop()
    {
        yield return null; // wait a frame
        yield return new WaitForSeconds(0.1f);

        // Quick save is switched off before the first continue.
        ALLOW_QUICK_SAVE = false;
        
        while(true)
        {
            // Each iteration starts with the save-continue flow, followed by a fixed two-second
            // wait.
            SaveLoadManager.Instance.StartContinueFlow();
        
            yield return new WaitForSeconds(2);
        
            var npcAdviceScreen = FindObjectOfType<AdvisorMessage>();
            if (npcAdviceScreen != null)
            {
                yield return new WaitForSeconds(1);
                Destroy(npcAdviceScreen.gameObject);
            }
            var tutorialTooltip = FindObjectOfType<TutorialTooltip>();
            if (tutorialTooltip != null)
            {
                yield return new WaitForSeconds(1);
                tutorialTooltip.CloseTutorial();
            }

            var scriptedSceneUiPanel = FindObjectOfType<ScriptedSceneUiPanel>();
            if (scriptedSceneUiPanel != null)
            {
                scriptedSceneUiPanel.OnDisplayAsChunks();
            }
        
            yield return new WaitForSeconds(1);
        
            // Leaves the wait as soon as combat is active or the map manager is idle, checking
            // every 0.1 seconds.
            while (!CombatEngineTIO.Instance.IsCombatActive && TioDungeons.Instance.MapManager.IsIdle == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
        
            // ReferenceEquals tests the plain C# reference and skips UnityEngine.Object's
            // overloaded null comparison. Because of that, an instance that has been destroyed but
            // is still referenced passes this first check.
            if(ReferenceEquals(CombatEngineTIO.Instance, null) == false && 
                CombatEngineTIO.Instance.CellGrid != null && CombatEngineTIO.Instance.CellGrid.CellGridState != null)
            {
                if (CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateUnitSelected ||
                    CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateAbilitySelected)
                {
                    // Before the enemies die, every living party member is healed by 9999, given
                    // 10 bleed-out pips and cleared of injuries.
                    foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty())
                    {
                        character.HealSelf(9999);
                        character.CurrentBleedOutPips = 10;
                        character.RemoveAllInjuries();
                    }
                    var enemies = new List<BaseEnemy>(CombatEngineTIO.Instance.GetEnemies());
                    for (var i = 0; i < enemies.Count; i++)
                    {
                        enemies[i].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                        enemies[i].DEBUG_ON_DEATH();
                        enemies[i].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                        yield return new WaitForSeconds(0.15f);
                    }
                }
            }
            
            // Each of these waits polls once per frame until an object of that type exists. If one
            // never appears, the coroutine stays here.
            while (npcAdviceScreen == null)
            {
                npcAdviceScreen = FindObjectOfType<AdvisorMessage>();
                yield return null;
            }
            Destroy(npcAdviceScreen.gameObject);
            while (tutorialTooltip == null)
            {
                tutorialTooltip = FindObjectOfType<TutorialTooltip>();
                yield return null;
            }
            tutorialTooltip.CloseTutorial();
            while (scriptedSceneUiPanel == null)
            {
                scriptedSceneUiPanel = FindObjectOfType<ScriptedSceneUiPanel>();
                yield return null;
            }
            scriptedSceneUiPanel.OnDisplayAsChunks();
            // Key presses are queued only once the map manager reports idle.
            while (TioDungeons.Instance.MapManager.IsIdle == false)
            {
                yield return null;
            }

            // Unlike the world events tour, these events write 1 (pressed) for the keys 1, space
            // and e.
            var device = Keyboard.current.device;
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["1"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["space"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["e"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            yield return new WaitForSeconds(0.1f);// need to clear the space key from the last keep going
        }
    }

    /// <summary>
    /// The first argument names the theme. It is applied to the dungeon before the coroutine reads
    /// that theme's stage prefab names.
    /// </summary>
    private string DoTilesetTour(params string[] args)
    {
        string theme = args[0];
        
        TioDungeons.Instance.SetTheme(theme);
        StartCoroutine(_runTilesets(theme));
        
        return "";
    }

    /// <summary>
    /// Wraps the given dialogue node name, as the only entry, in a catalyst labelled
    /// "testingDialogue". The other arguments are fixed, and the result is forced to play at once
    /// through the dialogue manager.
    /// </summary>
    private string playDialogue(params string[] args)
    {
        var dial = new DynamicDialogueObjectCatalyst(new string[] { args[0]}, -1,-1, 
            DialogueTriggerEnum.NONE, DialogueTriggerEnum.NONE, 100000, true, "", 
            true, -1,
            new List<string>(), true, "", 
            new List<RandomDialogueRequirementTags>(), new List<RandomDialogueRequirementTags>(),
            PartyMakeupEnum.ANY, 1, 4, new string[]{}, false, "testingDialogue");
        DynamicDialogueManager.Instance.ForceDialogueToPlayNow(new DynamicDialogueObjectPrepared(dial));
        return "";
    }

    
    /// <summary>
    /// Visits each stage prefab name of the theme once and then ends, so unlike the other tours it
    /// is not endless.
    /// </summary>
    private IEnumerator _runTilesets(string theme)
    {
        yield return null; // wait a frame
        yield return new WaitForSeconds(0.1f);
        
        var tilesets = TioDungeons.Instance.GetCurrentTileSettingsDetails().Themes[theme].StagePrefabNames;
        foreach (var tileSetName in tilesets)
        {
            // Clears the tile's own prefab name and puts the tileset name in the static debug
            // override for the stage that is loaded next.
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.tilePrefabName = "";
            TileEngineHelper.PREFAB_DEBUG_OVERRIDE = tileSetName;
           
            
            // Each tileset is tested against the same fixed four-enemy encounter, which replaces
            // the current tile's encounter list.
            var encounter = new BattleEncounter();
            
            encounter.AddEnemyId(EnemyIds.Dreadknight, EnemyVariantType.Normal);
            encounter.AddEnemyId(EnemyIds.Anguished, EnemyVariantType.Normal);
            encounter.AddEnemyId(EnemyIds.SpectralSoulpiercer, EnemyVariantType.Normal);
            encounter.AddEnemyId(EnemyIds.Temptress, EnemyVariantType.Normal);
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.battleEncounter = new List<BattleEncounter>();
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.battleEncounter.Add(encounter);
            TioDungeons.Instance.ShowParty(); // junk enemies from before
            
            // Waits a fixed five seconds, then polls once a second until combat has ended and the
            // map manager is idle.
            yield return new WaitForSeconds(5); // give time to load
                        
            while (CombatEngineTIO.Instance.IsCombatActive || TioDungeons.Instance.MapManager.IsIdle == false)
            {
                yield return new WaitForSeconds(1);
            }
            yield return new WaitForSeconds(1);
            
            var levelUpScreen = FindObjectOfType<LevelUpScreen>();
            if (levelUpScreen != null)
            {
                yield return new WaitForSeconds(1);
                Destroy(levelUpScreen.gameObject);
            }
            var npcAdviceScreen = FindObjectOfType<AdvisorMessage>();
            if (npcAdviceScreen != null)
            {
                yield return new WaitForSeconds(1);
                Destroy(npcAdviceScreen.gameObject);
            }
            var tutorialTooltip = FindObjectOfType<TutorialTooltip>();
            if (tutorialTooltip != null)
            {
                yield return new WaitForSeconds(1);
                tutorialTooltip.CloseTutorial();
            }

            var scriptedSceneUiPanel = FindObjectOfType<ScriptedSceneUiPanel>();
            if (scriptedSceneUiPanel != null)
            {
                scriptedSceneUiPanel.OnDisplayAsChunks();
            }

            // Queues pressed states for the keys 1, space and e, in that order, on the current
            // keyboard.
            var device = Keyboard.current.device;
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["1"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["space"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            using (StateEvent.From(device, out var eventPtr))
            {
                ((KeyControl)device["e"]).WriteValueIntoEvent(1f, eventPtr);
                InputSystem.QueueEvent(eventPtr);
            }
            yield return new WaitForSeconds(0.1f);//  need to clear the space key from the last keep going
            
            // need to check for leveling up in combat here
            if (ReferenceEquals(CombatEngineTIO.Instance, null) == false && 
                                CombatEngineTIO.Instance.CellGrid != null && CombatEngineTIO.Instance.CellGrid.CellGridState != null)
            {
                if (CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateUnitSelected ||
                    CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateAbilitySelected)
                {
                    // As in the combat loop, the party is healed and cleared of injuries before
                    // every enemy is killed 0.15 seconds apart.
                    foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty())
                    {
                        character.HealSelf(9999);
                        character.CurrentBleedOutPips = 10;
                        character.RemoveAllInjuries();
                    }
                    var enemies = new List<BaseEnemy>(CombatEngineTIO.Instance.GetEnemies());
                    for (var i = 0; i < enemies.Count; i++)
                    {
                        enemies[i].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                        enemies[i].DEBUG_ON_DEATH();
                        enemies[i].GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
                        yield return new WaitForSeconds(0.15f);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Works only while an object named "Mainmenu" with a MainMenu component exists; otherwise Find
    /// returns null and the call throws.
    /// </summary>
    private string SkipTutorial(params string[] args)
    {
        GameObject.Find("Mainmenu").GetComponent<MainMenu>().SkipPrologueButton();
        
        
        return "";
    }
    
    private string SetFPS(params string[] args)
    {
        // Sets Unity's target frame rate. A value of -1 asks for the platform default.
        Application.targetFrameRate = int.Parse(args[0]);

        return "";
    }


    /// <summary>
    /// Looks the quest up by its node name and appends it to the current city's citizen quest list.
    /// </summary>
    private string AddQuestToCurrentCity(params string[] args)
    {
        GuildManager.Instance.GetCurrentCity().QuestByLoc[QuestGiverLoc.Citizen].Add(QuestEngine.
            Instance.GetQuestByNodeName(args[0]));
        return "";
    }

    private string GiveTimeMod(params string[] args)
    {
        // The integer is cast straight to the enum. Any number is accepted by the cast even if no
        // enum member has that value.
        TioDungeons.Instance.MapManager.DungeonTime.ForceSpecificTimeMod((TimePartyModEnum)int.Parse(args[0]));

        return "";
    }

    private string GiveCoin(params string[] args)
    {
        // The amount is passed as misc income without a sign check, so a negative number goes to
        // ModifyGold as it is.
        GuildManager.Instance.ModifyGold(int.Parse(args[0]), GuildManager.GoldOriginType.MiscIncome);
        
        return "";
    }
    
    /// <summary>
    /// Only exactly "1" or "true" enables extra debug; "True" or any other text disables it.
    /// </summary>
    public string enableExtraDebug(params string[] args)
    {
        Boot.EnableExtraDebug = args[0] == "1" || args[0] == "true";
        
        return "";
    }

    /// <summary>
    /// Same rule as enableExtraDebug, applied to the aging difficulty option.
    /// </summary>
    public string agingEnabled(params string[] args)
    {
        SystemsManager.Instance.DifficultyOptions.AgingEnabled = args[0] == "1" || args[0] == "true";

        return "";
    }
    
    
    /// <summary>
    /// Sets the SPIRIT sub-stat's base value on each living party member and refreshes that
    /// member's combat UI. The argument is parsed again on every iteration.
    /// </summary>
    private string SetMorale(params string[] args)
    {
        var units = PartyManager.Instance.GetCurrentAliveParty();
        foreach (var unit in units)
        {

            unit.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue = int.Parse(args[0]);
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(unit);
        }

        return "";
    }
    
    /// <summary>
    /// Every living member gets the same pip count, and the reply repeats the raw argument.
    /// </summary>
    private string SetBleedOutPips(params string[] args)
    {
        var units = PartyManager.Instance.GetCurrentAliveParty();
        foreach (var unit in units)
        {
            unit.CurrentBleedOutPips = int.Parse(args[0]);
        }

        return "set bleedout pips to " + args[0];
    }
        
    /// <summary>
    /// The first argument is the item id and the optional second argument is the count. If the
    /// count is not a number, TryParse sets it to 0 and nothing is given. For example, "giveItem X
    /// two" adds no items.
    /// </summary>
    private string GiveItem(params string[] args)
    {
        int numToAdd = 1;
        if (args.Length > 1)
        {
            int.TryParse(args[1], out numToAdd);
        }
        
        // Each pass asks the loot manager for a fresh copy, so every added item is its own object.
        for(int i = 0; i < numToAdd; ++i)
            GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem(args[0]));
        
        return "";
    }
    
    /// <summary>
    /// The first argument is not read; a target index must come second. If that index is not a
    /// number, TryParse sets it to 0, so only the first character is affected rather than everyone.
    /// </summary>
    private string RemoveTraits(params string[] args)
    {
        int person = -1; // defaults to all people
        if (args.Length > 1)
        {
            int.TryParse(args[1], out person);
        }
        
        int index = 0;
        // In a dungeon the living party is used; anywhere else the guild roster is. In both cases
        // the index counts positions in that list.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            var dungeonRoster = PartyManager.Instance.GetCurrentAliveParty();
            foreach (var character in dungeonRoster)
            {

                if (index == person || person == -1)
                {
                    var allTraits = character.GetTraits();
                    for (int i = 0; i < allTraits.Count; ++i)
                    {
                        character.RemoveTrait(allTraits[i].TraitEnum);
                    }
                }
                index++;
            }
        }
        else
        {
            var roster = GuildManager.Instance.GetRoster();
            foreach (var character in roster)
            {
                if (index == person || person == -1)
                {
                    var allTraits = character.GetTraits();
                    for (int i = 0; i < allTraits.Count; ++i)
                    {
                        character.RemoveTrait(allTraits[i].TraitEnum);
                    }
                }

                index++;
            }
        }
        return "";
    }
    /// <summary>
    /// The trait name comes first and the optional character index second, with the same TryParse
    /// rule as RemoveTraits. Example: "addTrait X 2" changes only the third character, while
    /// "addTrait X" changes all of them.
    /// </summary>
    private string AddTrait(params string[] args)
    {
        int person = -1; // defaults to all people
        if (args.Length > 1)
        {
            int.TryParse(args[1], out person);
        }
        
        int index = 0;
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            var dungeonRoster = PartyManager.Instance.GetCurrentAliveParty();
            foreach (var character in dungeonRoster)
            {
                
                if(index == person || person == -1)
                    character.AddTrait(Utility.GetEnumFromString<CharacterTrait>(args[0]));
                
                index++;
            }
        }
        else
        {
            var roster = GuildManager.Instance.GetRoster();
            foreach (var character in roster)
            {
                if(index == person || person == -1)
                    character.AddTrait(Utility.GetEnumFromString<CharacterTrait>(args[0]));
                
                index++;
            }
        }
        return "";
    }
    
    private string RunEvent(params string[] args)
    {
        // In a dungeon the event runs as an NPC event of the active quest; elsewhere it is shown
        // as a scripted dialogue scene.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, args[0]);
       }
        else
        {
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(args[0]);
        }
        
        return "";
    }


    /// <summary>
    /// Turn the music on or off
    /// </summary>
    private string SetMusicEnabled(params string[] args)
    {
        string inEnabled = args[0];
        int enabled = -1;
        // Text that is not a number changes nothing. Any nonzero number sets the volume to 100 and
        // zero sets it to 0.
        if (int.TryParse(inEnabled, out enabled))
        {
            mMusicEnabled = enabled != 0;
            FModSounds.Instance.SetMusicVolume(mMusicEnabled == true ? 100 : 0);
        }
        return "\n";
    }
    
    private string UseLevel(params string[] args)
    {
        // Stores the layout name in the static field for later level building and replies "done".
        FORCE_LEVEL_LAYOUT = args[0];

        return "done";
    }

    /// <summary>
    /// Only a numeric index does anything. It indexes GetRoster(true), so an out-of-range index
    /// throws. The chosen character then gets a retirement check day of 0, a very large injury
    /// point total and forced old age.
    /// </summary>
    private string ForceToRetirement(params string[] args)
    {
        string personString = args[0];
        int person = -1;
        if (int.TryParse(personString, out person))
        {
            var character = GuildManager.Instance.GetRoster(true)[person];
            character.NextCheckForRetirementDay = 0;
            character.InjuryPoints = 999999;
            character.CharacterInfo.DEBUG_FORCE_TO_OLD_AGE();
        }
        return "";
    }
    
/// <summary>
/// Teleports the party to any city
/// </summary>
    private string TravelTo(params string[] args)
    {
        // Only x and y come from the city's stage object; the guild keeps its current z. The
        // player map icon is then moved to the new location. An unknown city id makes
        // GetCityDetails' result null and the next line throw.
        var targetCity = RealmSimManager.Instance.GetCityDetails(args[0]);
        var stageObject = targetCity.stageObject;
        var targetPos = stageObject.transform.position;
        GuildManager.Instance.GuildWorldMapLocation = new Vector3(targetPos.x, targetPos.y,
            GuildManager.Instance.GuildWorldMapLocation.z);
        WorldInfo.Instance.PlayerMapIconTransform.position = GuildManager.Instance.GuildWorldMapLocation;
        
        return $"teleported to {args[0]}\n";
    }


    /// <summary>
    /// (debug) Adds an enemy to the battle by enemy id string
    /// </summary>
    private string AddEnemy(params string[] args)
    {
        // Always adds the NPC on the left side, passing the enum name as a string.
        TIO.Quests.QuestAndDialogueLoader.Instance.AddNpcDuringCombat(args[0], EnemyOffsetSide.left.ToString());
        return "\n";
    }

    /// <summary>
    /// The two branches break gear differently. In a dungeon, each equipped Equipment's damage
    /// tracker is set equal to its durability. Elsewhere, each non-null equipped item takes 50
    /// damage through TakeDamage.
    /// </summary>
    private string BreakGear(params string[] args)
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            foreach (var pc in PartyManager.Instance.GetCurrentAliveParty())
            {
                foreach (var gear in pc.GetEquippedItems())
                {
                    if (gear != null)
                    {
                        if (gear as Equipment != null)
                            (gear as Equipment).Durability.DurabilityDmgTracker = (gear as Equipment).Durability.Durability;
                    }
                }
            }
        }
        else
        {
            foreach (var pc in GuildManager.Instance.GetRoster())
            {
                foreach (var gear in pc.GetEquippedItems())
                {
                    if (gear != null)
                    {
                        (gear as Equipment).TakeDamage(50);
                    }
                }
            }
        }

        return "\nAll gear is broken! Oh no!";
    }
    
    /// <summary>
    /// Works on the guild inventory, not on equipped gear. Each Equipment is left one short of its
    /// durability, so an item with durability 20 gets a tracker of 19.
    /// </summary>
    private string DamageGear(params string[] args)
    {

        foreach (var item in GuildManager.Instance.GuildInventoryItems)
        {
            if (item is Equipment)
            {
                var eq = item as Equipment;
                eq.Durability.DurabilityDmgTracker = eq.Durability.Durability - 1;
            }
            
        }


        return "\nAll gear is broken! Oh no!";
    }
    
    
    /// <summary>
    /// Asks the loot manager for enchantments with 999 as the argument and adds a fresh copy of
    /// each one, passing true to the inventory call.
    /// </summary>
    private string GiveAllEnchantments(params string[] args)
    {

        var enchants = DynamicDataManager.Instance.LootManager.GetEnchantments(999);
        foreach (var e in enchants)
        {
            GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem(e), true);
        }

        return "\nAll enchantments given";
    }

    /// <summary>
    /// Gives the player all possible items the guild can get their hands on / generate
    /// </summary>
    private string GiveAllGear(params string[] args)
    {

        // Armor and offhand ids are added without a check. Weapons are added only if a copy has
        // current durability above zero.
        var armor = DynamicDataManager.Instance.LootManager.GetArmorIds(999, false, new List<string>());
        foreach (var a in armor)
        {
            GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem(a), true);
        }
        var offhand = DynamicDataManager.Instance.LootManager.GetOffhand(999, false, new List<string>());
        foreach (var o in offhand)
        {
            GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem(o), true);
        }
        var weapons = DynamicDataManager.Instance.LootManager.GetWeaponIds(999, false, new List<string>());
        foreach (var w in weapons)
        {
            // The durability check is made on one copy and a second, separate copy is added to the
            // inventory.
            if ((DynamicDataManager.Instance.LootManager.GetCopyOfItem(w) as WeaponEquipment).Durability.CurrentDurability >
                0)
            {
                GuildManager.Instance.AddItemToGuildInventory(
                    DynamicDataManager.Instance.LootManager.GetCopyOfItem(w), true);
            }
        }

        return "\nAll equipment received!";
    }

    private string ManualEnemyAi(params string[] args)
    {
        string inOn = args[0];
       

        return $"\n";
    }

    private string AdditionalViolentDeathChance(params string[] args)
    {
        // float.Parse follows the current culture, so whether a decimal like "0.5" parses depends
        // on the machine's settings.
        AdditionalViolentDeathChanceVar = float.Parse(args[0]);

        return $"\n";
    }
    
    /// <summary>
    /// The class names each add one member of that class. The final numeric string takes the count
    /// branch of AddRandomPartyMember and adds that many random members.
    /// </summary>
    private void SetupFakePartyMembers()
    {
        AddRandomPartyMember("pyrolancer");
        AddRandomPartyMember("guardian");
        AddRandomPartyMember("stormcaller");
        AddRandomPartyMember("pugilist");
        AddRandomPartyMember("valkyrie");
        AddRandomPartyMember("14");
    }

    /// <summary>
    /// Generates parameters for entering a help string in the console
    /// </summary>
    public string Help(params string[] args)
    {
        return "addPlayer [0-n] or [nameOfClass] -- add a random party member to your guild\n" +
               "setPartyHp [0-3] [0-MaxHP] set a party member's HP (by index)\n" +
               "addPartyDebuff [0-3] add random debuff to party member\n" + 
               "musicEnabled [0-1] turn on/off the music\n" +
               "applyInjury give the leader of the party 1 random injury\n" +
               "showUI [0-1] show or hide the UI\n" +
               " +advanceRank [0-n] advance the rank of a guild member\n";
    }

    /// <summary>
    /// Toggle whether or not the UI is visible
    /// Done by disabling all UI children duplicating on WorldSpaceCanvas, only WorldSpaceCanvas that isnt named worldspacecanvas
    /// </summary>
    public string ShowUI(params string[] args)
    {
        string inEnabled = args[0];
        int enabled = -1;
        if (int.TryParse(inEnabled, out enabled))
        {
            IS_DEBUG_UI_VISIBLE = enabled != 0;

            // get all canvases
            var canvases = FindObjectsOfType(typeof(Canvas));
            foreach (Canvas c in canvases)
            {
                if (c.gameObject.name != "WorldSpaceCanvas")
                {
                    if (!c.TryGetComponent(out CanvasGroup cg))
                    {
                        // add canvas group to ui if not already present
                        cg = c.gameObject.AddComponent<CanvasGroup>();
                    }

                    if (cg != null)
                    {
                        cg.alpha = enabled == 0 ? .001f : 1f;
                    }
                }
            }
            
            // find renderers of type image by name containing fader (i dont care about performance on this it is not game code)
            var images = FindObjectsOfType(typeof(Image));
            // Images whose object names contain "fader" (in any case) and that carry a CanvasGroup
            // stop inheriting parent group alpha. This is applied on both hide and show.
            foreach (Image image in images)
            {
                if (image.gameObject.name.ToLower().Contains("fader"))
                {
                    if(image.TryGetComponent(out CanvasGroup cg))
                        cg.ignoreParentGroups = true;
                }
            }
            
            
        }
        return "\n";
    }
    
     /// <summary>
    /// Enables / disables the objective drawer
    /// </summary>
    
    public string ObjectivesShown(params string[] args)
    {
        string inEnabled = args[0];
        int enabled = -1;
        if (int.TryParse(inEnabled, out enabled))
        {
            if (ObjectiveTracker == null)
            {
                ObjectiveTracker = GameObject.FindGameObjectWithTag("ObjectiveTracker");
            }
            ObjectiveTracker.SetActive(enabled == 1);

            mShowQuestObjective = enabled == 1;
            if (enabled == 1)
            {
                // The tracker is searched for again by tag here. That works because
                // SetActive(true) has just made it active, so the tag search can find it.
                GameObject.FindGameObjectWithTag("ObjectiveTracker").GetComponent<ObjectiveTrackerUi>().InitObjectiveTracker();
            }
        }
        return "\n";
    }

    /// <summary>
    /// The argument is split on commas only, so "2,0,1" becomes ["2","0","1"], while "2, 0" keeps a
    /// leading space on the second entry.
    /// </summary>
    public string SetCombatTurnOrder(params string[] args)
    {
        var order = args[0];
        string[] orderAssign = order.Split(',');

        CombatEngineTIO.Instance.DebugForceTurnOrder(orderAssign);
        return "new combat turn order set";
    }
    
    /// <summary>
    /// Always generates a fort-tileset floor with fixed labels and moves to it, whatever the
    /// arguments.
    /// </summary>
    public string GenerateNewDungeonFloor(params string[] args)
    {
        TioDungeons.Instance.GenerateNewFloorAndGoToIt(TileSetType.fort, "", "New Floor", "");
        return "generating new dungeon floor....\nentering new dungeon floor";
    }
    
    /// <summary>
    /// The combat state and turn order come from the component on the "Systems"-tagged object,
    /// while the grid state comes from CombatEngineTIO.Instance. Each turn order line is numbered
    /// from 0, as in "0 FirstName LastName".
    /// </summary>
    public string DebugCombat(params string[] args)
    {
        var combat = GameObject.FindGameObjectWithTag("Systems").GetComponent<CombatEngineTIO>();
        string ret = "Current Combat State : "+(combat.CurrentCombatState)+NEWLINE+NEWLINE;
        ret += "GridState = " + CombatEngineTIO.Instance.CellGrid.GetNameOfCellGridState() + NEWLINE+NEWLINE;
        ret += "TurnOrder" + NEWLINE;

        int count = 0;
        foreach (var t in combat.GetTurnOrder())
        {
            ret +=  count +" " +t.character.CharacterInfo.FirstLastName + NEWLINE;
            count++;
        }
        
        return ret;
    }
    
    /// <summary>
    /// Uses GetCurrentParty rather than the alive party. It charms the chosen member toward the
    /// first enemy with the values 4 and 1, then refreshes that member's stats UI. An index that is
    /// not a number returns "error".
    /// </summary>
    public string SetPartyDebuf(params string[] args)
    {
        string personString = args[0];
        BaseClass person = null;
        int index = -1;
        if (int.TryParse(personString, out index))
        {
            person = PartyManager.Instance.GetCurrentParty()[index];
            person.AddDebuff(new DebuffCharm(person, CombatEngineTIO.Instance.GetEnemies()[0], 4, 1));
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(person);
            return $"successfully added debuff";
        }
        else
        {
            return $"error\n";
        }
        
    }
    
    /// <summary>
    /// Both the index and the amount must parse, otherwise the reply is "error". For example,
    /// "setPartyFocus 1 30" sets the second current party member's FOCUS base value to 30 and
    /// refreshes the UI.
    /// </summary>
    public string SetPartyMemberFocus(params string[] args)
    {
        string personString = args[0];
        string value = args[1];
        
        
        int amount = 0;
        
        BaseClass person = null;
        int index = -1;
        
        if (int.TryParse(personString, out index))
        {
            person = PartyManager.Instance.GetCurrentParty()[index];
        
        
            if (int.TryParse(value, out amount))
            {
                person.GetSubStat(CharacterEnums.CharacterSubStats.FOCUS).BaseValue = amount;
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(person);
            
                return $"{person.CharacterInfo.FirstLastName} FOCUS set to {amount}\n";
            }
            else
            {
                return $"error\n";
            }
        }
        else
        {
            return $"error\n";
        }
    }
    
    
    /// <summary>
    /// Same flow as SetPartyMemberFocus but for the HP base value. The amount is written as given,
    /// so 0 or a negative number goes straight in.
    /// </summary>
    public string SetPartyMemberHealth(params string[] args)
    {
        string personString = args[0];
        string value = args[1];
        
        
        int amount = 0;
        
        BaseClass person = null;
        int index = -1;
        
        if (int.TryParse(personString, out index))
        {
            person = PartyManager.Instance.GetCurrentParty()[index];
        
        
            if (int.TryParse(value, out amount))
            {
                person.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = amount;
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(person);
            
                return $"{person.CharacterInfo.FirstLastName} HP set to {amount}\n";
            }
            else
            {
                return $"error\n";
            }
        }
        else
        {
            return $"error\n";
        }
    }
    
    public string SendEmissaryToCity(params string[] args)
    {
        string cityId = args[0];
        

        // The city is checked first and the emissary second, so an unknown city reports the city
        // error even when there is no emissary.
        var citiesInRealm = RealmSimManager.Instance.GetCityDetails(cityId);
        if (citiesInRealm != null) // valid city
        {
            var emsisary = GuildManager.Instance.GuildCouncil.Emissary;
            if (emsisary == null)
            {
                return "error : requires emissary\n";
            }

            emsisary.AddCityWorkWith(citiesInRealm);
            return "sent emissary to " + cityId;
        }
        else
        {
            return $"error : couldn't find details for that city\n";
        }
    }

    /// <summary>
    /// Reads only the first roster member. It joins the text of each backstory element with a
    /// space, which leaves a trailing space at the end.
    /// </summary>
    public string PrintBackstory(params string[] args)
    {
        var roster = GuildManager.Instance.GetRoster();
        var character = roster[0];
        string log = "";
        foreach (var stuff in character.CharacterInfo.BackstoryElements)
        {
            log += stuff.Text + " ";
        }

        return log;
    }
    
    /// <summary>
    /// Sends an emissary to a specific house, can only send one a week, will need to wait until the shortcut button goes away
    /// </summary>
    public string SendEmissaryToHouse(params string[] args)
    {
        string houseId = args[0];

        
        
        var houses = SimHouseDataManager.Instance.GetActiveHouses();
        SimRulingHouse house = null;
        for (int i = 0; i < houses.Count; ++i)
        {
            if (houses[i].UniqueHouseId == houseId)
            {
                house = houses[i];
                break;
            }
        }
        
        if (house != null) // valid city
        {
            var emsisary = GuildManager.Instance.GuildCouncil.Emissary;
            if (emsisary == null)
            {
                return "error : requires emissary\n";
            }

            emsisary.AddHouseWorkWith(house);
            return "sent emissary to " + houseId;
        }
        else
        {
            return $"error : couldn't find details for that House\n";
        }
    }
    /// <summary>
    /// Add a character randomly balances and choose a trait type for them to learn!
    /// also sets their next check to 0, so they will learn it pretty quickly!
    /// </summary>
    public string MaaTeachTrait(params string[] args)
    {
        string personString = args[0];
        BaseClass character = null;
        int index = -1;
        var type = args[1];
        
        
        if (int.TryParse(personString, out index))
        {
            character = GuildManager.Instance.GetRoster()[index];

            try
            {
                var enumType = Utility.GetEnumFromString<CharacterTraitCategory>(type);
                var emsisary = GuildManager.Instance.GuildCouncil.Battlemaster;
                if (emsisary != null)
                {
                    emsisary.AddCharacterLearningTrait(character, enumType);
                    return character.CharacterInfo.FirstLastName + " is set to learn a " + type + " trait" +NEWLINE;
                }
                else
                {
                    return "a Battlemaster is required to do this" +NEWLINE;
                }
            }
            catch (System.Exception e)
            {
                return "couldn't parse trait category" +NEWLINE;
            }
        }
        else
        {
            return "" + NEWLINE;
        }
    }
    

    
    /// <summary>
    /// Toggle whether or not the camera pans to the current row
    /// </summary>
    public string CameraPanEnabled(params string[] args)
    {
        string inEnabled = args[0];
        int enabled = -1;
        if (int.TryParse(inEnabled, out enabled))
        {
            CameraAnimManager.FOLLOW_ENABLE = enabled == 1;
        }
        return "\n";
    }
    
    /// <summary>
    /// (debug) Starts a battle against the designated battleencounter string
    /// </summary>
    public string StartBattle(params string[] args)
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            DebugBattleEncounter = args[0];
            TIO.Quests.QuestAndDialogueLoader.Instance.ShowPartyOnRegionTileset("SE.DEBUG_BATTLE");
        }
        else
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.ShowParty();
            TIO.Quests.QuestAndDialogueLoader.Instance.CreateBattleEncounter(args[0]);
        }
        
        return "\n";
    }


    /// <summary>
    /// Adds 6 level N party members, one of each class of level parameter
    /// </summary>
    public string AddCharacterAtLevel(params string[] args)
    {
        string numAbilCount = args[0];
        int numCount = -1;
        if (int.TryParse(numAbilCount, out numCount))
        {
            PlayerBaseClass player = new Guardian();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            // The contract start day is the current day minus 360 minus a random 30 to 499. On day
            // 2000 with a roll of 100 this gives day 1540.
            var contract = new CharacterContract(12,
                        CharacterContract.CalculateBaseSalary(player),
                        WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                        0);
            GuildManager.Instance.AddNewRecruit(player, contract);


            player = new Pyrolancer();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            contract = new CharacterContract(12,
                        CharacterContract.CalculateBaseSalary(player),
                        WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                        0);
            GuildManager.Instance.AddNewRecruit(player, contract);

            player = new Stormcaller();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            contract = new CharacterContract(12,
                      CharacterContract.CalculateBaseSalary(player),
                      WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                      0);
            GuildManager.Instance.AddNewRecruit(player, contract);


            player = new Valkyrie();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            contract = new CharacterContract(12,
                      CharacterContract.CalculateBaseSalary(player),
                      WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                    0);
            GuildManager.Instance.AddNewRecruit(player, contract);


            player = new Pugilist();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            contract = new CharacterContract(12,
                       CharacterContract.CalculateBaseSalary(player),
                      WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                       0);
            GuildManager.Instance.AddNewRecruit(player, contract);


            player = new Huntress();
            player.Init(false, "", "", -1);
            for (int j = 0; j < numCount; ++j)
            {
                player.ForceLevelUp(true);
            }

            contract = new CharacterContract(12,
                        CharacterContract.CalculateBaseSalary(player),
                        WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                         0);
            GuildManager.Instance.AddNewRecruit(player, contract);

            return "Added character at level " + numCount;
        }
        return "Failed Adding character";
    }
    
    /// <summary>
    /// Adds the given number of random new members to the guild
    /// (guardian, pyrolancer, stormcaller, valkyrie, pugilist or huntress),
    /// or a single member of the class named by the argument
    /// </summary>
    public string AddRandomPartyMember(params string[] args)
    {
        string numAbilCount = args[0];
        int numCount = -1;
        if (int.TryParse(numAbilCount, out numCount))
        {
            for (int i = 0; i < numCount; ++i)
            {
                // Random.Range with int arguments excludes 6, so the roll is 0 to 5 and each case
                // below is reachable; the default case is not. Example: "addPlayer 3" makes three
                // independent rolls.
                var rando = UnityEngine.Random.Range(0, (int)6);
                switch (rando)
                {
                    case 0:
                    {
                        PlayerBaseClass player = new Guardian();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                            0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                    }
                        break;
                    case 1:
                    {
                        PlayerBaseClass player = new Pyrolancer();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                            0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                    }
                        break;
                    case 2:
                    {
                        PlayerBaseClass player = new Stormcaller();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                            0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                    }
                        break;
                    case 3:
                    {
                        PlayerBaseClass player = new Valkyrie();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                            0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                    }
                        break;
                    case 4:
                    {
                        PlayerBaseClass player = new Pugilist();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500), 0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                    }
                        break;

                    case 5:
                    {
                        PlayerBaseClass player = new Huntress();
                        player.Init(false, "", "", -1);
                        var contract = new CharacterContract(4,
                            CharacterContract.CalculateBaseSalary(player),
                            WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
                             0);
                        GuildManager.Instance.AddNewRecruit(player, contract);
                        break;
                    }
                    default:
                        break;
                }
            }

                // Reports the requested count even when it is 0 or negative, in which case nothing
                // was added.
                return "added " + numCount + " + party member(s)";
        }
        else if(args[0].ToLowerInvariant()=="balladeer")
        {
            PlayerBaseClass player = new Balladeer();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Balladeer to the guild";
        }
        else if(args[0].ToLowerInvariant()=="guardian")
        {
            PlayerBaseClass player = new Guardian();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Guardian to the guild";
        }
        else if(args[0].ToLowerInvariant()=="pyrolancer")
        {
            PlayerBaseClass player = new Pyrolancer();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Pyrolancer to the guild";
        }
        else if(args[0].ToLowerInvariant()=="stormcaller")
        {
            PlayerBaseClass player = new Stormcaller();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Stormcaller to the guild";
        }
        else if(args[0].ToLowerInvariant()=="valkyrie")
        {
            PlayerBaseClass player = new Valkyrie();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Valkyrie to the guild";

        }
        else if(args[0].ToLowerInvariant()=="huntress")
        {
            PlayerBaseClass player = new Huntress();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Huntress to the guild";
        }
        else if(args[0].ToLowerInvariant()=="icebinder")
        {
            PlayerBaseClass player = new Icebinder();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added an Icebinder to the guild";
        }
        else if(args[0].ToLowerInvariant()=="pugilist")
        {
            PlayerBaseClass player = new Pugilist();
            player.Init(false, "", "", -1);
            var contract = new CharacterContract(4,
                CharacterContract.CalculateBaseSalary(player),
                WorldInfo.Instance.CurrentDaySinceStartOfTime - (360) - UnityEngine.Random.Range(30, 500),
               0);
            GuildManager.Instance.AddNewRecruit(player, contract);
            return "added a Pugilist to the guild";
        }
        else
        {
            return "unable to parse args";
        }
    }
    
    /// <summary>
    /// Starts the first found dialogue instances in the current room definition
    /// </summary>
    public string TestDialogue(params string[] args)
    {
        ConversationManager.Instance.StartDialogueByID();

        return $"starting dialogue sequence if one exists by that name";
    }

    /// <summary>
    /// Turn combat on or off
    /// </summary>
    public string CombatEnabled(params string[] args)
    {
        string enabled = args[0];
        if (enabled == "0" || enabled == "false")
        {
            mIsCombatEnabled = false;
        }
        else if (enabled == "1" || enabled == "true")
        {
            mIsCombatEnabled = true;
        }
        return $"Combat is now {(mIsCombatEnabled ? "enabled" : "disabled")}";
    }
    
    public string GiveFatigue(params string[] args)
    {
        // Each character in GetRoster(true) gets its own random amount from 1 to 9, because the
        // int overload of Random.Range excludes 10.
        foreach (var character in GuildManager.Instance.GetRoster(true))
        {
            character.AddFatigue((int)Random.Range(1, 10));
        }
        return $"Fatigue added \n";
    }
    
    public string AddRepToLocalCity(params string[] args)
    {
        // Changes the current city's citizen reputation, raises the city reputation event and
        // reports the new value.
        float rep = float.Parse(args[0]);
        GuildManager.Instance.GetCurrentCity().CitizenReputationOfGuild.ModifyReputation(rep);
        EventManager.Instance.TriggerCityRepModiedEvent(GuildManager.Instance.GetCurrentCity());

        return $"Rep now = {GuildManager.Instance.GetCurrentCity().CitizenReputationOfGuild.Reputation}";
    }
    
    public string AddRepToLocalHouse(params string[] args)
    {
        float rep = float.Parse(args[0]);
        // Changes the reputation held by the current city's ruler. Unlike AddRepToLocalCity, no
        // event is raised here.
        GuildManager.Instance.GetCurrentCity().Ruler.GuildReputation.ModifyReputation(rep);

        return $"Rep now = {GuildManager.Instance.GetCurrentCity().Ruler.GuildReputation.Reputation}";
    }
    
    public string GiveRenown(params string[] args)
    {
        // Parses the argument as an int and passes it to the guild upgrades' AddRenown.
        GuildManager.Instance.Upgrades.AddRenown(int.Parse(args[0]));
        return "done\n";
    }
    
    public string GivePerkPoint(params string[] args)
    {
        // Added straight to the perk point total, so a negative number lowers it.
        GuildManager.Instance.Upgrades.PerkPoints += int.Parse(args[0]);
        return "done\n";
    }

    /// <summary>
    /// Visits every ordered pair of distinct roster members, so A toward B and B toward A are
    /// randomized separately. Five members mean 20 randomizations.
    /// </summary>
    public string RandomizeRelationships(params string[] args)
    {
        var roster = GuildManager.Instance.GetRoster();
        foreach(var person in roster)
        {
            foreach (var person2 in roster)
            {
                if (person != person2)
                {
                    person.GetRelationShip(person2.UNIQUE_ID).DEBUG_RANDOMIZE_RELATIONSHIP();
                    
                }
                
            }
        }
        return "done\n";
    }
    
    /// <summary>
    /// In a dungeon the first entry of the alive party list gets the injury; elsewhere a random
    /// guild member does.
    /// </summary>
    public string ApplyInjury(params string[] args)
    {
        BaseClass character;
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            character = PartyManager.Instance.GetCurrentAliveParty(true, true)[0];
            character.ApplyRandomInjuryToBodyPart();
        }
        else
        {
            character = GuildManager.Instance.GetRandomPerson(true);
            character.ApplyRandomInjuryToBodyPart();
        }
        character.GetInjuries();



        return "Injury applied\n";
    }
    

    
    /// <summary>
    /// Turn injuries on or off : 1 = on, anything else = off
    /// </summary>
    public string EnableInjuries(params string[] args)
    {
        InjuriesEnabled = (args[0] == "1") ? true : false;
        return "\n";
    }
    
    /// <summary>
    /// Only "1" enables; "true" or any other text disables.
    /// </summary>
    public string cameraPanFocusEnabled(params string[] args)
    {
        CameraPanFocusEnabled = (args[0] == "1") ? true : false;
        return "\n";
    }
    
    public string cameraPanFocusJustOnEnemy(params string[] args)
    {
        CameraPanFocusJustOnEnemy = (args[0] == "1") ? true : false;
        return "\n";
    }
    
    public string allowPlayerKnockdowns(params string[] args)
    {
        AllowPlayerKnockdowns = (args[0] == "1") ? true : false;
        return "\n";
    }
    
    /// <summary>
    /// The primary objective is marked complete before the dungeon-complete trigger runs, with
    /// "true" passed as a string.
    /// </summary>
    public string DungeonComplete(params string[] args)
    {
        TIO.Quests.QuestAndDialogueLoader.Instance.SetPrimaryQuestObjectiveComplete();
        TIO.Quests.QuestAndDialogueLoader.Instance.TriggerDungeonComplete("true");
        
        return "\n";
    }
    
    public string ModifyTileset(params string[] args)
    {
        // The tileset name is turned into a TileSetType by name and forced on the dungeon.
        TileSetType type = Utility.GetEnumFromString<TileSetType>(args[0]); 
        TioDungeons.Instance.DebugForceTilsetChange(type);
        
        return "\n";
    }

    /// <summary>
    /// Indexes GetRoster(true) with the parsed argument and forces one level-up with false. A
    /// roster entry that is not a PlayerBaseClass becomes null through the as cast.
    /// </summary>
    public string ForceLevelUp(params string[] args)
    {
        PlayerBaseClass playerBase = GuildManager.Instance.GetRoster(true)[int.Parse(args[0])] as PlayerBaseClass;
        playerBase.ForceLevelUp(false);
        return "\n";
    }

    /// <summary>
    /// Levels every roster member until it reaches the given level. For example, a level 2
    /// character with count 5 gets three level-ups. The flag passed to ForceLevelUp is true
    /// whenever a second argument is present, whatever it says.
    /// </summary>
    public string SetMinCharacterLevel(params string[] args)
    {
        int count = int.Parse(args[0]);
        var players = GuildManager.Instance.GetRoster(false);
        foreach (PlayerBaseClass player in players)
        {
            while (player.CurrentCharacterLevel < count)
            {
                player.ForceLevelUp(args.Length == 2);
            }
        }

        return "\n";
    }
    /// <summary>
    /// Forwards to the guild manager's debug popup and ignores its arguments.
    /// </summary>
    public string ShowQuestPop(params string[] args)
    {
        GuildManager.Instance.DEBUG_ShowAddQuestPopup();
        return "\n";
    }

    /// <summary>
    /// Uses a fixed sample banner unless a non-null first argument is given. The notification is
    /// stamped with the current world day.
    /// </summary>
    public string PostWorldEvent(params string[] args)
    {
        string eventBanner = "Some test event test goes here. This is enough text to at least make a few lines so I can see what it looks like.";
        if (args != null && args.Length > 0 && args[0] != null)
        {
            eventBanner = args[0];
        }
        var notification = new NotificationEvent(NotificationType.WorldEvent, WorldInfo.Instance.CurrentDaySinceStartOfTime, eventBanner);
        NotificationManager.Instance.AddNotification(notification);
        
        return "\n";
    }

    /// <summary>
    /// Creates the ownership popup as a child of the object named "Canvas"; if no such object
    /// exists, Find returns null and the call throws.
    /// </summary>
    public string ModifyHouseOwnerships(params string[] args)
    {
        var inst = Instantiate(HouseOwnershipPopupPrefab, GameObject.Find("Canvas").transform);
        
        return "\n";
    }
}
