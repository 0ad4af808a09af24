/*
 * Loads the game's data files and images at startup into lookup tables that the rest of the game
 * reads through the shared Instance. Awake starts one coroutine per group of content and runs a
 * few synchronous loaders. Each coroutine records a DynamicDataIsLoadedEnum segment when it ends,
 * and FinishedLoading turns true once 24 distinct segments are recorded. Most JSON files are split
 * into top-level objects by GetDataFromFiles and parsed one object at a time, so a bad entry is
 * logged and skipped while the rest still load. At run time the class serves random picks, records
 * story triggers, advances active plots and writes or reads their state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Text;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Every loaded table is a public field or a read-only view over a private collection, so the
/// loaders below write straight into the same collections that callers later read from Instance.
/// </summary>
internal class DynamicDataManager : MonoBehaviour {
    public RecruitmentJsonObject RecruitmentLogic;
    public StoryBuilderEngine CharacterStoryGenerator;
    private List<MerchantJsonObject> _merchantData = new List<MerchantJsonObject>();
    /// <summary>
    /// Returns the same list the loader appends to. Entries keep the order they were read and have
    /// no key, so repeated merchants stay as separate entries.
    /// </summary>
    public IList<MerchantJsonObject> MerchantData {
        get { return _merchantData; }
    }
    public Dictionary<string, CultureDetails> Cultures = new Dictionary<string, CultureDetails>();
    private Dictionary<SimPlotCategory, SimPlotData> _SimPlots = new Dictionary<SimPlotCategory, SimPlotData>();
    public IDictionary<SimPlotCategory, SimPlotData> SimPlots {
        get { return _SimPlots; }
    }
    /// <summary>
    /// LoadInitialdata prefills this with empty lists for KIDNAP, MURDER, STEAL and
    /// REBELLION_TO_DEPOSE. SaveData and LoadData walk this dictionary, so the number of categories
    /// it holds sets how many blocks LoadData reads back.
    /// </summary>
    public Dictionary<SimPlotCategory, List<SimPlot>> ActivePlots = new Dictionary<SimPlotCategory, List<SimPlot>>();
    public Dictionary<OpinionModifierEnum, OpinionModifierData> OpinionModifiers = new Dictionary<OpinionModifierEnum, OpinionModifierData>();
    public Dictionary<string, ShrineData> ShrineData = new Dictionary<string, ShrineData>();
    /// <summary>
    /// Keyed by level 0 through 10, prefilled by LoadGuildData. An entry is added under every level
    /// in its Levels array, so one entry can appear at several levels.
    /// </summary>
    public Dictionary<int, List<GuildCouncilBattlemasterJson>> BattlemasterData = new Dictionary<int, List<GuildCouncilBattlemasterJson>>();
    public Dictionary<int, List<GuildCouncilEmissaryJson>> EmissaryData = new Dictionary<int, List<GuildCouncilEmissaryJson>>();
    public Dictionary<int, List<GuildCouncilSpymasterJson>> SpymasterData = new Dictionary<int, List<GuildCouncilSpymasterJson>>();
    /// <summary>
    /// Prefilled with an empty list for each GuildReportStatus value 0 through 29 before
    /// LoadGuildData adds suggestions by their Type.
    /// </summary>
    public Dictionary<GuildReportStatus, List<CouncilSuggestion>> CouncilSuggestions = new Dictionary<GuildReportStatus, List<CouncilSuggestion>>();
    public Dictionary<string, CharacterConfigJson> CharacterConfig = new Dictionary<string, CharacterConfigJson>();
    public Dictionary<string, CharacterAbilityConfig> CharacterAbilityConfig = new Dictionary<string, CharacterAbilityConfig>();
    public Dictionary<string, DynamicArt> ItemArt = new Dictionary<string, DynamicArt>();
    public Dictionary<string, DynamicArt> AbilityArt = new Dictionary<string, DynamicArt>();
    public Dictionary<string, DynamicArt> HouseFlag = new Dictionary<string, DynamicArt>();
    /// <summary>
    /// Holds the same DynamicArt objects as HouseFlag, in the order the files were found, for
    /// callers that need an index or the whole set.
    /// </summary>
    public List<DynamicArt> HouseFlagList = new List<DynamicArt>();
    public Dictionary<string, DynamicArt> CityArt = new Dictionary<string, DynamicArt>();
    public List<DynamicArt> CityArtList = new List<DynamicArt>();
    public Dictionary<IncenseEffectEnum, IncenseEffect> IncenseEffects = new Dictionary<IncenseEffectEnum, IncenseEffect>();
    /// <summary>
    /// Private lookup behind GetTimeMod and GetTimeModCached. It holds only enabled modifiers,
    /// keyed by the enum parsed from their Mod string; a later entry with the same enum replaces an
    /// earlier one here but is still appended to the list below.
    /// </summary>
    private Dictionary<TimePartyModEnum, TimePartyModifier> DungeonTimePartyMods = new Dictionary<TimePartyModEnum, TimePartyModifier>();
    public List<TimePartyModifier> DungeonTimePartyModList = new List<TimePartyModifier>();
    public Dictionary<string, MissionLocationArt> MissionLocationArt = new Dictionary<string, MissionLocationArt>();
    /// <summary>
    /// Indexed by terrain, then by location type. One MissionLocationArt object is listed under
    /// every terrain it names, so the same object can be reached through several terrains.
    /// </summary>
    public Dictionary<WorldMapTerrainType, Dictionary<MissionLocationEnum, List<MissionLocationArt>>> MissionLocationArtByTerrainType = new Dictionary<WorldMapTerrainType, Dictionary<MissionLocationEnum, List<MissionLocationArt>>>();
    public Dictionary<string, WorldFactionDetails> WorldFactions = new Dictionary<string, WorldFactionDetails>();
    
    public Dictionary<string, CitiesJson> CityData = new Dictionary<string, CitiesJson>();
    public InnNamesCollection InnNames = new InnNamesCollection();
    public Dictionary<RegionalWorldEventEnum, WorldEventData> RegionalWorldEventData = new Dictionary<RegionalWorldEventEnum, WorldEventData>();
    public MiscConfigData MiscConfigData = new MiscConfigData();
    public Dictionary<DungeonModsEnum, DungeonModData> DungeonMods = new Dictionary<DungeonModsEnum, DungeonModData>();
    /// <summary>
    /// LoadDungeonMods splits every mod into exactly one of these two lists by IsPositive;
    /// AssignDungeonModsForQuest draws one from each.
    /// </summary>
    public List<DungeonModData> DungeonModsPositive = new List<DungeonModData>();
    public List<DungeonModData> DungeonModsNegative = new List<DungeonModData>();

    public Dictionary<CharacterJobEnum, CharacterJobs> CharacterJobs = new Dictionary<CharacterJobEnum, CharacterJobs>();
    
    /// <summary>
    /// Replaces the quest's mods with at most one positive and at most one negative mod. From each
    /// list it takes the first enabled mod, in the order left by Shuffle, whose required tilesets
    /// are empty or include the quest's TileSet. If no mod on a side fits, that side adds nothing,
    /// so the quest ends up with zero, one or two mods, positive first.
    /// </summary>
    public void AssignDungeonModsForQuest(CachedQuest q) {
        q.DungeonMods = new List<DungeonModsEnum>();
        // Copies are made so that removing disabled mods and reordering never change the shared
        // lists.
        List<DungeonModData> temp = new List<DungeonModData>(DungeonModsPositive);
        List<DungeonModData> temp2 = new List<DungeonModData>(DungeonModsNegative);
        temp.RemoveAll(d => !d.IsEnabled);
        temp2.RemoveAll(d => !d.IsEnabled);

        temp.Shuffle();
        temp2.Shuffle();
        foreach (DungeonModData m in temp) {
            // An empty required list means the mod fits any tileset. Example: a mod whose list
            // names only the quest's tileset fits; one whose list names only other tilesets is
            // passed over and the next mod is tried.
            if (m.GetRequiredTilesets().Count == 0 || m.GetRequiredTilesets().Contains(q.TileSet)) {
                q.DungeonMods.Add(m.ModType);
                break;
            }
        }
        foreach (DungeonModData m in temp2) {
            if (m.GetRequiredTilesets().Count == 0 || m.GetRequiredTilesets().Contains(q.TileSet)) {
                q.DungeonMods.Add(m.ModType);
                break;
            }
        }
    }

    /// <summary>
    /// Segments reported so far; distinct by construction, since LoadingSegmentComplete refuses
    /// repeats.
    /// </summary>
    private List<DynamicDataIsLoadedEnum> LoadedSegments = new List<DynamicDataIsLoadedEnum>();
    public bool FinishedLoading {
        get {
            // Compares against 24 distinct segments. Because repeats are rejected, reporting the
            // same segment twice never moves this closer to true.
            return LoadedSegments.Count == 24;
        }
    }
    public void LoadingSegmentComplete(DynamicDataIsLoadedEnum type) {
        // A second report of a segment is logged as an error and otherwise ignored.
        if (LoadedSegments.Contains(type)) {
            Debug.LogError("how did we load the same segment twice?!?!?!");
            return;
        }
        LoadedSegments.Add(type);
    }
    public bool IsSigmentLoaded(DynamicDataIsLoadedEnum segment) {
        return LoadedSegments.Contains(segment);
    }
   

    private static DynamicDataManager _instance;
    public static DynamicDataManager Instance {
        // Finds the component with FindObjectOfType on first use and caches it. While no
        // DynamicDataManager exists in the scene, each access searches again and yields null.
        get => _instance == null ? _instance = FindObjectOfType(typeof(DynamicDataManager)) as DynamicDataManager : _instance;
    }

    /// <summary>
    /// Created with the manager; its tables are filled in Awake by InitLootTables, and its state is
    /// written and read after the active plots in SaveData and LoadData.
    /// </summary>
    public LootManager LootManager = new LootManager();

    /// <summary>
    /// StartCoroutine runs each loader at once up to its first yield, so the code before that yield
    /// runs inside Awake and the rest continues over later frames. LoadMiscData, the loot tables
    /// and the guild upgrades then load synchronously, after every coroutine has started.
    /// </summary>
    public void Awake() {
        IronOathNameGenerator.Instance.LoadNames();
        
        StartCoroutine(LoadInitialdata());
        StartCoroutine(LoadCityInfo());
        StartCoroutine(LoadCodex());
        StartCoroutine(LoadPortraitData());
        StartCoroutine(LoadOtherPortraitData());
        StartCoroutine(LoadItemArt());
        StartCoroutine(LoadHouseFlagArt());
        StartCoroutine(LoadCityArt());
        StartCoroutine(LoadAbilityArt());
        StartCoroutine(LoadWorldFactions());
        StartCoroutine(LoadWorldEventData());
        StartCoroutine(LoadDungeonMods());
        LoadMiscData();
        LootManager.InitLootTables();
        GuildManager.Instance.Upgrades.LoadUpgradeData();
    }

    /// <summary>
    /// Keyed by the Id in each set's portrait.xml, or by file name for custom portraits; a custom
    /// portrait whose name equals an XML set's Id replaces that set, because custom portraits are
    /// stored after the XML sets.
    /// </summary>
    public Dictionary<string, PortraitDataObject> PortraitCustomizationImages = new Dictionary<string, PortraitDataObject>();
    /// <summary>
    /// Keyed by file name without extension; holds bare sprites rather than DynamicArt objects.
    /// </summary>
    public Dictionary<string, Sprite> NpcPortraits = new Dictionary<string, Sprite>();

    /// <summary>
    /// Parses each object in DungeonModData.json, keys it by ModType and sorts it into the positive
    /// or negative list. A repeated ModType replaces the dictionary entry but is appended to a list
    /// again, so the lists can then hold both copies.
    /// </summary>
    private IEnumerator LoadDungeonMods() {
        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Systems/DungeonModData.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                DungeonModData datum = JsonConvert.DeserializeObject<DungeonModData>(data[i]);
                if (datum != null) {
                    DungeonMods[datum.ModType] = datum;
                    if (datum.IsPositive) {
                        DungeonModsPositive.Add(datum);
                    } else {
                        DungeonModsNegative.Add(datum);
                    }
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the DungeonMods.json file " + e.Message);
            }
        }
        // This coroutine has no yield before this line, so the segment is recorded during Awake.
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.DungeonMods);
        yield return null;
    }
    /// <summary>
    /// Runs synchronously and records no segment. misc.json is read whole and deserialized as a
    /// single object, unlike the other files here, which are first split into objects. PlayerJobs
    /// and IncenseEffects entries get their enum key from a string field, and a later entry with
    /// the same key replaces the earlier one.
    /// </summary>
    public void LoadMiscData() {
        string data = File.ReadAllText(GlobalPrefabs.Instance.DATA_FOLDER + "Systems/misc.json");
        MiscConfigData = JsonConvert.DeserializeObject<MiscConfigData>(data);

        List<string> jobData = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Systems/PlayerJobs.json");
        for (int i = 0; i < jobData.Count; i++) {
            try {
                CharacterJobs datum = JsonConvert.DeserializeObject<CharacterJobs>(jobData[i]);
                if (datum != null) {
                    // The Job string is turned into the enum that serves as the key; anything
                    // thrown while parsing or converting is logged by the catch and only this
                    // entry is lost.
                    datum.JobEnum = datum.Job.GetEnumFromString<CharacterJobEnum>();
                    CharacterJobs[datum.JobEnum] = datum;
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the PlayerJobs.json file " + e.Message);
            }
        }

        jobData = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Systems/IncenseEffects.json");
        for (int i = 0; i < jobData.Count; i++) {
            try {
                IncenseEffect datum = JsonConvert.DeserializeObject<IncenseEffect>(jobData[i]);
                if (datum != null) {
                    datum.TypeEnum = datum.Type.GetEnumFromString<IncenseEffectEnum>();
                    IncenseEffects[datum.TypeEnum] = datum;
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the IncenseEffects.json file " + e.Message);
            }
        }
    }
    /// <summary>
    /// Loads character, ability, merchant, shrine, guild, opinion, recruitment, plot, dialogue and
    /// dungeon time tables, yielding between groups so the work spreads over several frames. Order
    /// matters inside it: the story trigger and council suggestion lists are prefilled before
    /// LoadGuildData adds suggestions, and the battle groupings and mission locations load last.
    /// InitialData is recorded only at the very end.
    /// </summary>
    public IEnumerator LoadInitialdata() {

        List<string> data = new List<string>();

        // Each TIOcharacterConfig.json found is one whole object, so it is read in full and
        // deserialized directly instead of going through GetDataFromFiles.
        string[] files = FileLoadingManager.Instance.GetAllFilesWithName("", "TIOcharacterConfig.json", SearchOption.AllDirectories);
        foreach (string file in files) {
            try {
                CharacterConfigJson datum = JsonConvert.DeserializeObject<CharacterConfigJson>(new StreamReader(file).ReadToEnd());
                if (datum != null) {
                    // The key is the name of the folder holding the file. Example: a config at
                    // Foo/TIOcharacterConfig.json is stored under "Foo"; two configs in folders
                    // with the same name share one key and the one found later wins.
                    string name = Directory.GetParent(file).Name;
                    CharacterConfig[name] = datum;
                    // Each string list that is present is turned into a matching list of
                    // ResistType values. The config is already stored at this point, so if a
                    // conversion throws, the config stays in the table with the lists converted up
                    // to that point, and the error is logged.
                    if (datum.Resists != null) {
                        for (int j = 0; j < datum.Resists.Length; j++) {
                            datum.ResistEnums.Add(datum.Resists[j].GetEnumFromString<ResistType>());
                        }
                    }
                    if (datum.Immunities != null) {
                        for (int j = 0; j < datum.Immunities.Length; j++) {
                            datum.ImmunitieEnums.Add(datum.Immunities[j].GetEnumFromString<ResistType>());
                        }
                    }
                    if (datum.Vulnerabilities != null) {
                        for (int j = 0; j < datum.Vulnerabilities.Length; j++) {
                            datum.VulnerabilitiesEnums.Add(datum.Vulnerabilities[j].GetEnumFromString<ResistType>());
                        }
                    }
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the TIOcharacterConfig.json file for " + file + " : " + e.Message);
            }
        }

        yield return null;

        // Every Abilities.json found is split into objects; each is wrapped in a
        // CharacterAbilityConfig and keyed by its UniqueId, so an id repeated across files keeps
        // the one read last.
        files = FileLoadingManager.Instance.GetAllFilesWithName("", "Abilities.json", SearchOption.AllDirectories);
        foreach (string file in files) {
            data = GetDataFromFiles(file);
            for (int i = 0; i < data.Count; i++) {
                try {
                    CharacterAbilityConfigJson datum = JsonConvert.DeserializeObject<CharacterAbilityConfigJson>(data[i]);
                    if (datum != null) {
                        CharacterAbilityConfig newDatum = new CharacterAbilityConfig(datum);
                        CharacterAbilityConfig[newDatum.UniqueId] = newDatum;
                    }
                }
                catch (Exception) {
                    Debug.LogError("Couldn't parse the Abilities.json file for " + file);
                }
            }
        }

        yield return null;


        // Creates an empty list for each StoryTriggerEnum value 0 through 16, so FireStoryTrigger
        // can add without checking the key; a trigger with any other id has no list to go into.
        for (int i = 0; i < 17; i++) {
            _StoryTriggers[(StoryTriggerEnum)i] = new List<StoryTrigger>();
        }

        // Same for GuildReportStatus 0 through 29. This must happen before LoadGuildData below,
        // which adds each suggestion to the list for its Type.
        for (int i = 0; i < 30; i++) {
            CouncilSuggestions[(GuildReportStatus)i] = new List<CouncilSuggestion>();
        }

        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/storeLoadouts.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                MerchantJsonObject datum = JsonConvert.DeserializeObject<MerchantJsonObject>(data[i]);
                if (datum != null) {
                    _merchantData.Add(datum);
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the storeLoadouts.json file");
            }
        }

        // Keyed by Type; a later shrine with the same Type replaces the earlier one.
        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Systems/Shrines.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                ShrineData datum = JsonConvert.DeserializeObject<ShrineData>(data[i]);
                if (datum != null) {
                    ShrineData[datum.Type] = datum;
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the shrines.json file : " + e.Message);
            }
        }

        // Called only after the council suggestion lists above exist, since it adds to them.
        LoadGuildData();

        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/opinionModifiers.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                OpinionModifierData datum = JsonConvert.DeserializeObject<OpinionModifierData>(data[i]);
                if (datum != null) {
                    // The enum name is the display Name with whitespace, colons and parentheses
                    // removed. Example: "Some Name (Extra)" becomes "SomeNameExtra", which must
                    // then match an OpinionModifierEnum name.
                    datum.Type = Regex.Replace(datum.Name, @"\s+|:|\(|\)", "").GetEnumFromString<OpinionModifierEnum>();
                    foreach (string trait in datum.TraitsToAdjust) {

                        // Each trait string has the form name:value. Example: "Name:-3" gives the
                        // trait parsed from "Name" with value -3. A string without a colon makes
                        // temp[1] throw, and the catch drops the whole modifier.
                        string[] temp = trait.Split(':');
                        TraitMod tMod = new TraitMod();
                        tMod.Trait = temp[0].GetEnumFromString<RulerTraitsEnum>();
                        tMod.Value = int.Parse(temp[1]);
                        datum.TraitMods.Add(tMod);
                    }
                    OpinionModifiers[datum.Type] = datum;
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the opinionModifiers.json file");
            }
        }

        yield return null;
      

        try {
            // The file is one object read whole. If reading or parsing fails, the message is
            // logged and RecruitmentLogic keeps the value it had.
            RecruitmentLogic = JsonConvert.DeserializeObject<RecruitmentJsonObject>(File.ReadAllText(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/recruitmentLogic.json"));
        }
        catch (Exception e) {
            Debug.LogError(e.Message);
        }
       
        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/simPlotData.json");
        
        // These four categories are created here whatever simPlotData.json holds; they are the
        // categories UpdateActivePlots, SaveData and LoadData walk.
        ActivePlots[SimPlotCategory.KIDNAP] = new List<SimPlot>();
        ActivePlots[SimPlotCategory.MURDER] = new List<SimPlot>();
        ActivePlots[SimPlotCategory.STEAL] = new List<SimPlot>();
        ActivePlots[SimPlotCategory.REBELLION_TO_DEPOSE] = new List<SimPlot>();

        for (int i = 0; i < data.Count; i++) {
            try {
                SimPlotDataJsonObject datum = JsonConvert.DeserializeObject<SimPlotDataJsonObject>(data[i]);
                if (datum != null) {
                    // Each entry is wrapped in a SimPlotData and keyed by its Category, so a later
                    // entry for the same category replaces the earlier one.
                    SimPlotData spd = new SimPlotData(datum);
                    _SimPlots[spd.Category] = spd;
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the simPlotData.json file");
            }
        }

        yield return null;

        // Every .json file under Dialogue/DynamicDialogue and its subfolders is split into
        // objects, and each object becomes one dialogue handed to DynamicDialogueManager.
        string[] dialogues2 = Directory.GetFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Dialogue/DynamicDialogue/", "*.json", SearchOption.AllDirectories);

        for (int j = 0; j < dialogues2.Length; j++) {
            data = GetDataFromFiles(dialogues2[j]);
            for (int i = 0; i < data.Count; i++) {
                try {

                    DynamicDialogueJsonObject ddjo = JsonConvert.DeserializeObject<DynamicDialogueJsonObject>(data[i]);

                    if (ddjo != null) {
                        PartyMakeupEnum partyMakeup = ddjo.PartyMakeupReq.GetEnumFromString<PartyMakeupEnum>();
                        DialogueTriggerEnum catalyst = ddjo.Catalyst.GetEnumFromString<DialogueTriggerEnum>();
                        // COUNT stands for no trigger; it is kept when Trigger is null or empty.
                        DialogueTriggerEnum triggerRep = DialogueTriggerEnum.COUNT;
                        if (ddjo.Trigger != null && ddjo.Trigger != "") {
                            triggerRep = ddjo.Trigger.GetEnumFromString<DialogueTriggerEnum>();
                        }
                       
                        // A dialogue counts as two conversations when any text line contains "1:",
                        // otherwise as one. Example: lines "0: Hello" and "1: Hi" give 2; lines
                        // without "1:" give 1.
                        int numOfConversationsExpected = 1;
                        foreach (string t in ddjo.Text) {
                            if (t.Contains("1:")) {
                                numOfConversationsExpected = 2;
                                break;
                            }
                        }
                        var catalystTriggerTags = new List<RandomDialogueRequirementTags>();
                        if(ddjo.CatalystTriggerTags != null) {
                            for (int u = 0; u < ddjo.CatalystTriggerTags.Length; u++) {
                                catalystTriggerTags.Add(ddjo.CatalystTriggerTags[u].GetEnumFromString<RandomDialogueRequirementTags>());
                            }
                        }

                           
                        // A null ClassReq makes the List constructor throw, and the catch drops
                        // this dialogue. The second tag list passed is always a new empty list.
                        DynamicDialogueObjectCatalyst ddoc = new DynamicDialogueObjectCatalyst(ddjo.Text, ddjo.DaysUntilExpiration,
                            ddjo.DayDelayForTrigger, triggerRep, catalyst,
                            ddjo.Priority, ddjo.ClearQueueOnFinish, ddjo.QuestName, ddjo.FireImmediately,
                            ddjo.DaysUntilRepeat, new List<string>(ddjo.ClassReq),
                            ddjo.CurrentGuildMembersOnly, ddjo.MetaData, catalystTriggerTags, new List<RandomDialogueRequirementTags>(), partyMakeup,
                            numOfConversationsExpected, ddjo.AutoAdvanceTime, ddjo.ToolTip, ddjo.IsNewRelationship, ddjo.UniqueName);

                        DynamicDialogueManager.Instance.AddDynamicDialogue(ddoc);
                    }
                }
                catch (Exception) {
                    // The logged text is the unparsed object itself.
                    Debug.LogError("Couldn't parse the " + data[i] + " file");
                }
            }
        }

        yield return null;
        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Dungeons/TileConfigs/TimeMods.json");
        // Both tables are replaced with new, empty collections before filling, so code holding the
        // earlier collections keeps their old contents.
        DungeonTimePartyMods = new Dictionary<TimePartyModEnum, TimePartyModifier>();
        DungeonTimePartyModList = new List<TimePartyModifier>();
         
        for (int i = 0; i < data.Count; i++) { 
            try {
                TimePartyModifier datum = JsonConvert.DeserializeObject<TimePartyModifier>(data[i]);
                // Only enabled modifiers are kept, so disabled ones reach neither table and
                // GetTimeMod throws for them.
                if (datum != null && datum.Enabled) {
                    datum.ModEnum = datum.Mod.GetEnumFromString<TimePartyModEnum>();
                    // Example: a weight of 0.25 in the file becomes 25.
                    datum.Weight = datum.Weight * 100f;
                    DungeonTimePartyMods[datum.ModEnum] = datum;
                    DungeonTimePartyModList.Add(datum);
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the TimeMods.json file");
            }
        }
        CharacterStoryGenerator = new StoryBuilderEngine();

        // Battle groupings, then mission locations; the latter starts its own coroutine for the
        // location images.
        LoadBattleGroupings();
        LoadMissionLocationData();


        // Recorded last. By now MissionArtLoaded has already been recorded, because
        // LoadMissionLocationArt has no yield before its report and so runs to it as soon as it is
        // started.
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.InitialData);
    }


    /// <summary>
    /// Every folder name in the array LoadPortraitData uses has its own case here; any other name
    /// maps to Face.
    /// </summary>
    private PortraitLayerEnum GetPortraitLayerFromFolderName(string folderName) {
        switch (folderName) {
            case "face":
                return PortraitLayerEnum.Face;
            case "aging":
                return PortraitLayerEnum.Aging;
            case "eyes":
                return PortraitLayerEnum.Eyes;
            case "scars":
                return PortraitLayerEnum.Scars;
            case "tattoos":
                return PortraitLayerEnum.Tattoos;
            case "eyebrows":
                return PortraitLayerEnum.Eyebrows;
            case "hair":
                return PortraitLayerEnum.Hair;
            case "apparel":
                return PortraitLayerEnum.Apparel;
            case "apparel_top":
                return PortraitLayerEnum.ApparelTop;
            case "facialHair":
                return PortraitLayerEnum.FacialHair;
            case "backgrounds":
                return PortraitLayerEnum.Backgrounds;
            default:
                return PortraitLayerEnum.Face;
        }
    }

    /// <summary>
    /// Turns every .png under the ability art folder and its subfolders into a sprite keyed by file
    /// name without extension; files with the same name in different subfolders share a key and the
    /// last one found wins.
    /// </summary>
    private IEnumerator LoadAbilityArt() {
        string rootFolderName = SystemsManager.Instance.DATA_ABILITIES_ART_FOLDER;

        var extensions = new List<string> { ".png" };
        // Path.GetExtension keeps the file's casing and List.Contains compares exactly, so only
        // files ending in lower-case ".png" are loaded.
        string[] folderFiles = Directory.GetFiles(rootFolderName, "*.*", SearchOption.AllDirectories).Where(s => extensions.Contains(Path.GetExtension(s))).ToArray();

        foreach (var file in folderFiles) {
            var bytes = System.IO.File.ReadAllBytes(file);
            // LoadImage resizes the texture to the decoded image's width and height, so the rect
            // below covers the whole picture.
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.name = Path.GetFileNameWithoutExtension(file);
            if(spriteTexture != null) {
                // Point filtering keeps pixel edges sharp when the sprite is scaled.
                spriteTexture.filterMode = FilterMode.Point;
                DynamicArt da = new DynamicArt();
                // The pivot (0, 0) is the sprite's bottom-left corner, and the default of 100
                // pixels per unit applies.
                da.Art = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
                da.Name = spriteTexture.name;
                AbilityArt[da.Name] = da;
            }
        }
        yield return null;
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.AbilityArtLoaded);
    }
    /// <summary>
    /// Same decoding as the ability art, but each flag is stored both by name and in HouseFlagList.
    /// </summary>
    private IEnumerator LoadHouseFlagArt() {
        string rootFolderName = SystemsManager.Instance.DATA_HOUSE_FLAGS_ART_FOLDER;

        var extensions = new List<string> { ".png" };
        string[] folderFiles = Directory.GetFiles(rootFolderName, "*.*", SearchOption.AllDirectories).Where(s => extensions.Contains(Path.GetExtension(s))).ToArray();

        foreach (var file in folderFiles) {
            var bytes = System.IO.File.ReadAllBytes(file);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            DynamicArt da = new DynamicArt();
            da.Art = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
            // da.Art.texture is the texture created above, so this sets point filtering just as
            // the other loaders do on the texture directly.
            da.Art.texture.filterMode = FilterMode.Point;
            da.Name = Path.GetFileNameWithoutExtension(file);
            HouseFlag[da.Name] = da;
            HouseFlagList.Add(da);
        }
        yield return null;
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.HouseFlagArtLoaded);
    }

    /// <summary>
    /// Same as the house flags: each image is stored by file name in CityArt and appended to
    /// CityArtList in the order found.
    /// </summary>
    private IEnumerator LoadCityArt() {

        string rootFolderName = SystemsManager.Instance.DATA_CITY_ART_FOLDER;

        var extensions = new List<string> { ".png" };
        string[] folderFiles = Directory.GetFiles(rootFolderName, "*.*", SearchOption.AllDirectories).Where(s => extensions.Contains(Path.GetExtension(s))).ToArray();

        foreach (var file in folderFiles) {
            var bytes = System.IO.File.ReadAllBytes(file);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.name = Path.GetFileNameWithoutExtension(file);
            spriteTexture.filterMode = FilterMode.Point;

            DynamicArt da = new DynamicArt();
            da.Art = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
            da.Name = Path.GetFileNameWithoutExtension(file);
            CityArt[da.Name] = da;
            CityArtList.Add(da);
        }
        yield return null;
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.CityArtLoaded);
    }
    
    /// <summary>
    /// Yields before any work, so the codex is parsed on a later frame rather than inside Awake.
    /// Each entry passes its Name and Description with an empty third argument.
    /// </summary>
    private IEnumerator LoadCodex() {
        yield return null;
        
        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/codex.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                CodexJson datum = JsonConvert.DeserializeObject<CodexJson>(data[i]);
                if (datum != null) {
                    CodexDatabase.Instance.UpdateCodexEntry(datum.Name, datum.Description, "");
                }
            } catch (Exception) {
                Debug.LogError("Couldn't parse the codex.json file");
            }
        }

        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.CodexLoaded);
    }
    /// <summary>
    /// InnInfo.txt must hold the comma-separated adjectives on its first line and nouns on its
    /// second. Example: "Red, Golden" gives "Red" and " Golden", because Split keeps the space
    /// after each comma.
    /// </summary>
    private IEnumerator LoadCityInfo() {

        StreamReader reader = new System.IO.StreamReader(SystemsManager.Instance.DATA_CITY_INFO_FOLDER + "InnInfo.txt");
        InnNames.Adjectives = reader.ReadLine().Split(',').ToList();
        InnNames.Nouns = reader.ReadLine().Split(',').ToList();

        yield return null;
        // Replaces RegionalWorldEventData with a new empty dictionary, discarding any entries
        // already in it.
        RegionalWorldEventData = new Dictionary<RegionalWorldEventEnum, WorldEventData>();


        yield return null;


        CityData = new Dictionary<string, CitiesJson>();
        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/Cities/cities.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                CitiesJson datum = JsonConvert.DeserializeObject<CitiesJson>(data[i]);
                if (datum != null) {
                    // Cities are keyed by lower-cased Id, so lookups must lower-case too. Example:
                    // Id "Foo" is stored under "foo". Each city's codex text is also pushed to the
                    // codex.
                    CityData[datum.Id.ToLowerInvariant()] = datum;
                    CodexDatabase.Instance.UpdateCodexEntry(datum.Name, datum.Codex);
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the cities.json file");
            }
        }

        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.CityInfoLoaded);
    }
    
    /// <summary>
    /// Same decoding as the other art loaders; each item image is keyed by file name without
    /// extension, and a repeated name keeps the last file found.
    /// </summary>
    private IEnumerator LoadItemArt() {

        string rootFolderName = SystemsManager.Instance.DATA_ITEMS_ART_FOLDER;

        var extensions = new List<string> { ".png" };
        string[] folderFiles = Directory.GetFiles(rootFolderName, "*.*", SearchOption.AllDirectories).Where(s => extensions.Contains(Path.GetExtension(s))).ToArray();


        foreach (var file in folderFiles) {
            var bytes = System.IO.File.ReadAllBytes(file);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.name = Path.GetFileNameWithoutExtension(file);
            spriteTexture.filterMode = FilterMode.Point;
            DynamicArt da = new DynamicArt();
            da.Art = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
            da.Name = Path.GetFileNameWithoutExtension(file);
            ItemArt[da.Name] = da;
        }
        yield return null;
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ItemArtLoaded);
    }
    /// <summary>
    /// Every .png under the NPC portrait folder and its subfolders becomes a sprite keyed by file
    /// name without extension.
    /// </summary>
    private IEnumerator LoadOtherPortraitData() {
        string rootFolderName = SystemsManager.Instance.DATA_OTHER_PORTRAIT_FOLDER;

        string[] folderFiles = Directory.GetFiles(rootFolderName, "*.png", SearchOption.AllDirectories);
        
        foreach (var file in folderFiles) {
            var bytes = System.IO.File.ReadAllBytes(file);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.name = Path.GetFileNameWithoutExtension(file);
            spriteTexture.filterMode = FilterMode.Point;
            Sprite tex = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
            NpcPortraits[Path.GetFileNameWithoutExtension(file)] = tex;
        }
        yield return null;

        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.OtherPortraitArtLoaded);
    }

    /// <summary>
    /// Adds every combat grouping in every .json under the groupings folder, then finalizes. Within
    /// a file, a grouping without loot takes the loot of the grouping read before it.
    /// </summary>
    private void LoadBattleGroupings() {
        string[] files2 = Directory.GetFiles(SystemsManager.Instance.DATA_COMBATGROUPINGS_FOLDER, "*.json", SearchOption.AllDirectories);
        foreach (var file in files2) {
            List<string> data = GetDataFromFiles(file);
            // Reset for each file, so loot never carries from one file into the next.
            string[] loot = new string[0];
            for (int j = 0; j < data.Count; j++) {
                try {
                    CombatGroupingJson datum = JsonConvert.DeserializeObject<CombatGroupingJson>(data[j]);
                    if (datum != null) {
                        // Example: a first grouping with loot [a, b] passes it on; a second with
                        // none receives [a, b]; a third with [c] keeps its own and passes [c] on.
                        // A first grouping without loot gets the empty array.
                        if (datum.Loot == null || datum.Loot.Length == 0) {
                            datum.Loot = loot;
                        }
                        loot = datum.Loot;
                        CombatEncounterManager.Instance.AddEncounterGroup(datum);
                    }
                }
                catch (Exception e) {
                    Debug.LogError("Couldn't parse the " + file + " file : " + e.Message);
                }
            }
        }

        // Called once, after the groupings from all files have been added.
        CombatEncounterManager.Instance.FinalizeGroupings();
    }

    /// <summary>
    /// Builds one PortraitDataObject per portrait set folder from its portrait.xml and layer
    /// images, then one per custom portrait image. Every set and custom portrait is stored in
    /// PortraitCustomizationImages, and PortraitArtLoaded is recorded only after both passes.
    /// </summary>
    private IEnumerator LoadPortraitData() {
        // A 1x1 fully transparent texture becomes the sprite behind the blank "empty" option.
        Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        Color color = Color.clear;
        Color[] pix = new Color[texture.width * texture.height];

        for (int i = 0; i < pix.Length; i++) {
            pix[i] = color;
        }

        texture.SetPixels(pix);
        texture.Apply();

        Sprite transparent = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0, 0));
        transparent.name = "empty";

        // One instance is shared by every portrait set and custom portrait, so a change to it
        // shows in all of them.
        XmlPortraitContent emptyContentSprite = new XmlPortraitContent();
        emptyContentSprite.Id = "empty";
        emptyContentSprite.Img = "empty";
        emptyContentSprite.Label = "---";
        emptyContentSprite.Face = "";
        emptyContentSprite.SpriteImage = transparent;

        string rootFolderName = SystemsManager.Instance.DATA_PORTRAIT_FOLDER;


        // Each direct subfolder is one portrait set and must contain a portrait.xml.
        string[] folders = Directory.GetDirectories(rootFolderName);
        foreach (string folder in folders) {
            XmlPortraitDoc doc = new XmlPortraitDoc();
            XmlSerializer _reader = new XmlSerializer(typeof(XmlPortraitDoc));
            FileStream fs = new FileStream(folder + "/portrait.xml", FileMode.Open);
            // DTDs are ignored and no resolver is set, so reading the XML fetches no external
            // resources.
            XmlReader xmlReader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
            doc = (XmlPortraitDoc)_reader.Deserialize(xmlReader);
            fs.Close();

            PortraitDataObject pdo = new PortraitDataObject();
            pdo.Images = new Dictionary<PortraitLayerEnum, Dictionary<string, XmlPortraitContent>>();

            DirectoryInfo directory = new DirectoryInfo(folder);

            string targetDirectory = rootFolderName + directory.Name;
            string[] folderTypes = new string[] { "backgrounds", "face", "aging", "apparel", "apparel_top", "eyebrows", "eyes", "facialHair", "hair", "scars", "tattoos" };

            // Every layer gets an empty dictionary first, so writes and lookups by any layer find
            // one even when no image was matched for it.
            for (PortraitLayerEnum n = 0; n < PortraitLayerEnum.Count; n++) {
                pdo.Images[n] = new Dictionary<string, XmlPortraitContent>();

            }

            // For each fixed layer folder, the first category in the XML whose Id equals that
            // layer supplies the content entries the images are matched against.
            for (int i = 0; i < folderTypes.Length; i++) {
                string folderType = folderTypes[i];
                PortraitLayerEnum id = GetPortraitLayerFromFolderName(folderType);
                XmlPortraitContentCategoryType category = null;
                foreach (XmlPortraitContentCategoryType cat in doc.Category) {
                    if (cat.Id == id) {
                        category = cat;
                        break;
                    }
                }

                var extensions = new List<string> { ".png" };
                string[] folderFiles = Directory.GetFiles(folder + "/" + folderType, "*.*", SearchOption.AllDirectories).Where(s => extensions.Contains(Path.GetExtension(s))).ToArray();

                foreach (var file in folderFiles) {
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    // The image is read from the path the search returned, so images in deeper
                    // subfolders are read from where they are.
                    var bytes = System.IO.File.ReadAllBytes(file);
                    Texture2D spriteTexture = new Texture2D(2, 2);
                    spriteTexture.LoadImage(bytes);
                    spriteTexture.name = fileName;
                    try {
                        if (spriteTexture != null) {
                            spriteTexture.filterMode = FilterMode.Point;
                            Sprite tex = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
                            for (int j = 0; j < category.Content.Count; j++) {
                                XmlPortraitContent content = category.Content[j];
                                // A file is stored only when a content entry's Img equals its name
                                // without extension; it goes in under that entry's Id, not the
                                // file name, and only the first matching entry gets the sprite.
                                // Example: hair_01.png is stored under the Id of the entry whose
                                // Img is hair_01.
                                if (content.Img == spriteTexture.name) {
                                    content.SpriteImage = tex;
                                    pdo.Images[id][content.Id] = content;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e) {
                        Debug.LogError(e.Message);
                    }
                }
            }

            // Only these five layers get the blank option, so they can be left empty; layers not
            // listed here offer only their images.
            pdo.Images[PortraitLayerEnum.Aging][emptyContentSprite.Id] = emptyContentSprite;
            pdo.Images[PortraitLayerEnum.FacialHair][emptyContentSprite.Id] = emptyContentSprite;
            pdo.Images[PortraitLayerEnum.ApparelTop][emptyContentSprite.Id] = emptyContentSprite;
            pdo.Images[PortraitLayerEnum.Scars][emptyContentSprite.Id] = emptyContentSprite;
            pdo.Images[PortraitLayerEnum.Tattoos][emptyContentSprite.Id] = emptyContentSprite;
            pdo.Label = doc.Label;
            pdo.Id = doc.Id;
            // Keyed by the Id in the XML, not by the folder name.
            PortraitCustomizationImages[doc.Id] = pdo;
        }
        yield return null;



        // Each custom image becomes a complete portrait of its own: the image sits in the
        // Backgrounds layer, every other layer holds only the blank option, and IsCustom marks it.
        rootFolderName = SystemsManager.Instance.DATA_CUSTOM_PORTRAIT_FOLDER;

        // The array now holds image file paths, not folders.
        folders = Directory.GetFiles(rootFolderName, "*.png", SearchOption.AllDirectories);
        foreach (var file in folders) {
            var bytes = System.IO.File.ReadAllBytes(file);
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.name = Path.GetFileNameWithoutExtension(file);
            spriteTexture.filterMode = FilterMode.Point;
            Sprite tex = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0, 0));
            PortraitDataObject pdo = new PortraitDataObject();
            for (PortraitLayerEnum n = 0; n < PortraitLayerEnum.Count; n++) {
                pdo.Images[n] = new Dictionary<string, XmlPortraitContent>();
                if (n != PortraitLayerEnum.Backgrounds) {
                    pdo.Images[n][emptyContentSprite.Id] = emptyContentSprite;
                }
            }

            XmlPortraitContent content = new XmlPortraitContent();
            content.Id = spriteTexture.name;
            content.Img = spriteTexture.name;
            content.Label = "---";
            content.Face = spriteTexture.name;
            content.SpriteImage = tex;
            pdo.Label = spriteTexture.name;
            pdo.Id = spriteTexture.name;
            pdo.Images[PortraitLayerEnum.Backgrounds][content.Id] = content;
            pdo.IsCustom = true;
            PortraitCustomizationImages[spriteTexture.name] = pdo;
        }

        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.PortraitArtLoaded);
    }

    /// <summary>
    /// Creates lists for levels 0 through 10, then fills the battlemaster, emissary and spymaster
    /// lists and the council suggestions. A level outside 0 to 10 has no list, so adding to it
    /// throws and the catch logs it.
    /// </summary>
    private void LoadGuildData() {
        for (int i = 0; i <= 10; i++) {
            BattlemasterData[i] = new List<GuildCouncilBattlemasterJson>();
            EmissaryData[i] = new List<GuildCouncilEmissaryJson>();
            SpymasterData[i] = new List<GuildCouncilSpymasterJson>();
        }


        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Guild/GuildCouncil/battlemaster.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                GuildCouncilBattlemasterJson datum = JsonConvert.DeserializeObject<GuildCouncilBattlemasterJson>(data[i]);
                if (datum != null) {
                    // Example: Levels [2, 3] adds the same entry to both level 2 and level 3.
                    for (int j = 0; j < datum.Levels.Length; j++) {
                        BattlemasterData[datum.Levels[j]].Add(datum);
                    }
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the Battlemaster.json file");
            }
        }


        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Guild/GuildCouncil/emissary.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                GuildCouncilEmissaryJson datum = JsonConvert.DeserializeObject<GuildCouncilEmissaryJson>(data[i]);
                if (datum != null) {
                    for (int j = 0; j < datum.Levels.Length; j++) {
                        EmissaryData[datum.Levels[j]].Add(datum);
                    }

                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the emissary.json file");
            }
        }

        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Guild/GuildCouncil/spymaster.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                GuildCouncilSpymasterJson datum = JsonConvert.DeserializeObject<GuildCouncilSpymasterJson>(data[i]);
                if (datum != null) {
                    for (int j = 0; j < datum.Levels.Length; j++) {
                        SpymasterData[datum.Levels[j]].Add(datum);
                    }
                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the spymaster.json file");
            }
        }

        data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Guild/GuildCouncil/monthlyReportSuggestions.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                CouncilSuggestionJson datum = JsonConvert.DeserializeObject<CouncilSuggestionJson>(data[i]);
                if (datum != null) {
                    CouncilSuggestion suggestion = new CouncilSuggestion(datum);
                    // The Type must be 0 through 29, the statuses LoadInitialdata prefilled; any
                    // other Type throws and the catch drops the suggestion.
                    CouncilSuggestions[suggestion.Type].Add(suggestion);
                }
            } catch (Exception) {
                Debug.LogError("Couldn't parse the monthlyReportSuggestions.json file");
            }
        }
    }

  
    /// <summary>
    /// With int bounds Random.Range excludes the upper bound, so the index runs from 0 to Count -
    /// 1. The level must be 0 through 10 and its list must not be empty, or the lookup throws. The
    /// emissary and spymaster pickers below follow the same rules.
    /// </summary>
    public GuildCouncilBattlemasterJson GetRandomBattlemaster(int level) {
        return BattlemasterData[level][UnityEngine.Random.Range(0, BattlemasterData[level].Count)];
    }
    public GuildCouncilEmissaryJson GetRandomEmissary(int level) {
        return EmissaryData[level][UnityEngine.Random.Range(0, EmissaryData[level].Count)];
    }
    public GuildCouncilSpymasterJson GetRandomSpymaster(int level) {
        return SpymasterData[level][UnityEngine.Random.Range(0, SpymasterData[level].Count)];
    }

    /// <summary>
    /// Registers five fixed factions and records WorldFactionsLoaded before waiting, then checks
    /// every frame until the realm simulation has finished loading and only then links each faction
    /// to its kingdom. Kingdom is therefore still unset while this segment already counts as
    /// loaded.
    /// </summary>
    private IEnumerator LoadWorldFactions() {
        WorldFactions = new Dictionary<string, WorldFactionDetails>();

        yield return null;

        WorldFactionDetails details = new WorldFactionDetails();
        details.UniqueId = "vanguard";
        // Only vanguard and dragatedungeon set CanEnter; the others keep the value a new
        // WorldFactionDetails starts with.
        details.CanEnter = true;
        details.DisplayName = "Vanguard Keep";
        details.FlagName = "vanguard";
        WorldFactions[details.UniqueId] = details;

        details = new WorldFactionDetails();
        details.UniqueId = "pyramid";
        details.DisplayName = "";
        details.FlagName = "pyramid";
        WorldFactions[details.UniqueId] = details;

        details = new WorldFactionDetails();
        details.UniqueId = "circle";
        details.DisplayName = "Circle Of The Magi";
        details.FlagName = "circle";
        WorldFactions[details.UniqueId] = details;

        details = new WorldFactionDetails();
        details.UniqueId = "blackskull";
        details.DisplayName = "Black Skull Fort";
        details.FlagName = "blackSkull";
        WorldFactions[details.UniqueId] = details;

        details = new WorldFactionDetails();
        details.UniqueId = "dragatedungeon";
        details.DisplayName = "Dragate Ruins";
        details.FlagName = "dragateRuins";
        details.CanEnter = true;
        WorldFactions[details.UniqueId] = details;
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldFactionsLoaded);

        // Yields one frame at a time until WorldFinishedLoading is true, since GetKingdom needs
        // the loaded world.
        while (!RealmSimManager.Instance.WorldFinishedLoading) {
            yield return null;
        }

        // blackskull and dragatedungeon are both linked to the same kingdom name.
        WorldFactions["vanguard"].Kingdom = RealmSimManager.Instance.GetKingdom("NorthernHold");
        WorldFactions["pyramid"].Kingdom = RealmSimManager.Instance.GetKingdom("Redlands");
        WorldFactions["circle"].Kingdom = RealmSimManager.Instance.GetKingdom("Midland");
        WorldFactions["blackskull"].Kingdom = RealmSimManager.Instance.GetKingdom("Dragate");
        WorldFactions["dragatedungeon"].Kingdom = RealmSimManager.Instance.GetKingdom("Dragate");
    }

    /// <summary>
    /// Parses worldEvents.json into WorldEventData keyed by event id, turning the "id:value"
    /// strings for effects and trade goods effects into typed entries.
    /// </summary>
    private IEnumerator LoadWorldEventData() {
        RegionalWorldEventData = new Dictionary<RegionalWorldEventEnum, WorldEventData>();

        yield return null;

        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/worldEvents.json");
        for (int i = 0; i < data.Count; i++) {
            try {
                WorldEventDataJson datum = JsonConvert.DeserializeObject<WorldEventDataJson>(data[i]);
                if (datum != null) {
                    WorldEventData eventData = new WorldEventData();
                    eventData.EventId = datum.EventId.GetEnumFromString<RegionalWorldEventEnum>();
                    eventData.ChanceOfNextEvent = datum.ChanceToLeadToEvent;
                    eventData.Description = datum.Description;
                    // A Duration of 0 becomes 120. Example: Duration 0 gives 120 and Duration 30
                    // stays 30.
                    eventData.LengthOfEvent = datum.Duration == 0 ? 120 : datum.Duration ;
                    eventData.Name = datum.Name;
                    eventData.EventIcon = datum.EventIcon;
                    // An empty CanLeadToEvent gives Count, which stands for no follow-up event.
                    if (datum.CanLeadToEvent != "") {
                        eventData.NextEvent = datum.CanLeadToEvent.GetEnumFromString<RegionalWorldEventEnum>();
                    } else {
                        eventData.NextEvent = RegionalWorldEventEnum.Count;
                    }
                    eventData.AllowDuringDestroyedRegion = datum.AllowDuringDestroyedRegion;
                    eventData.Effects = new List<WorldEventEffects>();
                    // Each effect is "id" or "id:value". Example: "Name:0.25" gives value 0.25,
                    // while "Name" alone leaves Value as constructed.
                    string[] values = datum.Effects;
                    foreach (string entry in values) {
                        WorldEventEffects effect = new WorldEventEffects();
                        string[] temp = entry.Split(':');
                        // A bad id is logged with "e = " and that id, but the effect is still
                        // added below with its EffectId as constructed.
                        try {
                            effect.EffectId = temp[0].GetEnumFromString<WorldEventEffectsEnum>();

                        }
                        catch (Exception) {
                            Debug.LogError("e = " + temp[0]);
                        }
                        if (temp.Length == 2) {
                            effect.Value = float.Parse(temp[1]);
                        }
                        eventData.Effects.Add(effect);
                    }

                    eventData.EncountersGenerated = new List<WorldEventEffectsOnEncountersGeneratedEnum>();
                    eventData.GeneratedMissionTypes = new List<WorldEventsMissionsGeneratedEnum>();

                    // Unlike TradeGoodEffects, MissionsGenerated is not checked for null; a null
                    // array throws and the outer catch drops the whole event.
                    foreach (string entry in datum.MissionsGenerated) {
                        eventData.GeneratedMissionTypes.Add(entry.GetEnumFromString<WorldEventsMissionsGeneratedEnum>());
                    }

                    eventData.TradeGoodsEffects = new List<WorldEventEffectOnTradeGoods>();

                    values = datum.TradeGoodEffects;
                    if (values != null) {
                        // A bad trade goods entry is logged with "te = " and skipped, while the
                        // other entries are kept.
                        foreach (string entry in values) {
                            try {
                                WorldEventEffectOnTradeGoods effect = new WorldEventEffectOnTradeGoods();
                                string[] temp = entry.Split(':');
                                effect.EffectId = temp[0].GetEnumFromString<WorldEventEffectOnTradeGoodsEnum>();
                                if (temp.Length == 2) {
                                    effect.Value = float.Parse(temp[1]);
                                }
                                eventData.TradeGoodsEffects.Add(effect);
                            }
                            catch (Exception) {
                                Debug.LogError("te = " + entry);
                            }
                        }


                    }
                    // Keyed by EventId, so a later event with the same id replaces the earlier
                    // one.
                    RegionalWorldEventData[eventData.EventId] = eventData;
                }
            }
            catch (Exception e) {
                Debug.LogError("Couldn't parse the worldEvents.json file " + e.Message);
            }
        }

        // Recorded before the wait; the coroutine then keeps running until the world has finished
        // loading.
        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldEventDataLoaded);

        while(!RealmSimManager.Instance.WorldFinishedLoading) {
            yield return null;
        }
    }

    /// <summary>
    /// Reads the location entries and indexes them, then starts LoadMissionLocationArt to attach
    /// each entry's image.
    /// </summary>
    private void LoadMissionLocationData() {
        List<string> data = GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Worldmap/Locations/Locations.json");
        string baseFolder = GlobalPrefabs.Instance.DATA_FOLDER + "Worldmap/Locations/";

        for (int i = 0; i < data.Count; i++) {
            try {
                MissionLocationArtJson datum = JsonConvert.DeserializeObject<MissionLocationArtJson>(data[i]);
                if (datum != null) {
                    MissionLocationArt artData = new MissionLocationArt();

                    // The Image string is both the table key and the art name used to build the
                    // image path.
                    artData.Id = datum.Image;
                    artData.Terrain = new WorldMapTerrainType[datum.Terrain.Length];
                    for (int j = 0; j < artData.Terrain.Length; j++) {
                        artData.Terrain[j] = datum.Terrain[j].GetEnumFromString<WorldMapTerrainType>();
                    }
                    artData.Type = datum.Type.GetEnumFromString<MissionLocationEnum>();

                    artData.Art = new DynamicArt();
                    artData.Art.Name = datum.Image;

                    MissionLocationArt[artData.Id] = artData;

                    // Example: Terrain [A, B] with Type T puts the same object into [A][T] and
                    // [B][T]; the inner dictionary and list are created when first needed.
                    for (int j = 0; j < artData.Terrain.Length; j++) {
                        var terrainType = artData.Terrain[j];
                        if (!MissionLocationArtByTerrainType.ContainsKey(terrainType)) {
                            MissionLocationArtByTerrainType[terrainType] = new Dictionary<MissionLocationEnum, List<MissionLocationArt>>();
                        }
                        if (!MissionLocationArtByTerrainType[terrainType].ContainsKey(artData.Type)) {
                            MissionLocationArtByTerrainType[terrainType][artData.Type] = new List<MissionLocationArt>();
                        }
                        MissionLocationArtByTerrainType[terrainType][artData.Type].Add(artData);
                    }

                }
            }
            catch (Exception) {
                Debug.LogError("Couldn't parse the Locations.json file");
            }
        }

        // The started coroutine has no yield before its report, so every location image loads
        // right here, within the current step of LoadInitialdata.
        StartCoroutine(LoadMissionLocationArt(baseFolder));

    }

    private IEnumerator LoadMissionLocationArt(string loc) {

        foreach (MissionLocationArt data in MissionLocationArt.Values) {


            // Images are read from the Locations folder as the entry's Image name plus ".png".
            var bytes = System.IO.File.ReadAllBytes(loc + data.Art.Name + ".png");
            Texture2D spriteTexture = new Texture2D(2, 2);
            spriteTexture.LoadImage(bytes);
            spriteTexture.filterMode = FilterMode.Point;
            // Unlike the other art, the pivot is centered and one pixel equals one unit. The
            // sprite is written into the entry fetched by Id, which is the same object being
            // iterated.
            MissionLocationArt[data.Id].Art.Art = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(.5f, .5f), 1f);

        }


        Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.MissionArtLoaded);

        yield return null;


    }

    /// <summary>
    /// Splits a file into its top-level objects by counting braces. Characters are appended one by
    /// one, and whenever the depth is zero after a character other than a space, the text so far
    /// becomes an entry. Example: "{a}\n{b}" gives "{a}", "\n" and "{b}": each object ends when its
    /// closing brace brings the depth back to zero, and a newline between them becomes an entry of
    /// its own.
    /// </summary>
    public static List<string> GetDataFromFiles(string file) {
        int numBrackets = 0;
        string data = new StreamReader(file).ReadToEnd();
        List<string> dataFiles = new List<string>();
        StringBuilder builder = new StringBuilder();
        foreach (char c in data) {
            if (c == '{') {
                numBrackets++;
            } else if (c == '}') {
                numBrackets--;
            }
            builder.Append(c);
            // Spaces at depth zero stay in the builder and end up at the front of the next entry.
            if (numBrackets == 0 && c != ' ') {
                dataFiles.Add(builder.ToString());
                builder = new StringBuilder();
            }

        }
        return dataFiles;
    }

    #region Story Data

    /// <summary>
    /// Each trigger is stored in three views: by id here, in firing order in the list below, and by
    /// year in the dictionary after that.
    /// </summary>
    private Dictionary<StoryTriggerEnum, List<StoryTrigger>> _StoryTriggers = new Dictionary<StoryTriggerEnum, List<StoryTrigger>>();
    public IDictionary<StoryTriggerEnum, List<StoryTrigger>> StoryTriggers {
        get => _StoryTriggers;
    }

    private List<StoryTrigger> _StoryTriggersSortedByDate = new List<StoryTrigger>();
    public IList<StoryTrigger> StoryTriggersSortedByDate {
        get => _StoryTriggersSortedByDate;
    }

    private Dictionary<int, List<StoryTrigger>> _StoryTriggersByYear = new Dictionary<int, List<StoryTrigger>>();
    public IDictionary<int, List<StoryTrigger>> StoryTriggersByYear {
        get => _StoryTriggersByYear;
    }

    /// <summary>
    /// A method to set a new story event that has occurred in the world.
    /// </summary>
    /// <param name="id"> The type of story, row of the spreadsheet</param>
    /// <param name="a">A property, until collum in spreadsheet.</param>
    public void FireStoryTrigger(StoryTriggerEnum id, string a) {
        this.FireStoryTrigger(id, a, null, null);
    }

    /// <summary>
    /// A method to set a new story event that has occurred in the world.
    /// </summary>
    /// <param name="id"> The type of story, row of the spreadsheet</param>
    /// <param name="a">A property,  until collum in spreadsheet.</param>
    /// <param name="b">A property, until collum in spreadsheet.</param>
    public void FireStoryTrigger(StoryTriggerEnum id, string a, string b) {
        this.FireStoryTrigger(id, a, b, null);
    }

    /// <summary>
    /// A method to set a new story event that has occurred in the world.
    /// </summary>
    /// <param name="id"> The type of story, row of the spreadsheet</param>
    /// <param name="a">A property, until collum in spreadsheet.</param>
    /// <param name="b">A property, until collum in spreadsheet.</param>
    /// <param name="c">A property, until collum in spreadsheet.</param>
    public void FireStoryTrigger(StoryTriggerEnum id, string a, string b, string c) {
        StoryTrigger trigger = new StoryTrigger(id);
        trigger.VarA = a;
        trigger.VarB = b;
        trigger.VarC = c;
        // The list for the trigger's TriggerId must already exist; LoadInitialdata creates lists
        // for ids 0 through 16, so any other id, or a call before that, throws.
        _StoryTriggers[trigger.TriggerId].Add(trigger);
        _StoryTriggersSortedByDate.Add(trigger);

        // The year is read when the trigger fires; its list is created on the first trigger of
        // that year.
        if (!_StoryTriggersByYear.ContainsKey(WorldInfo.Instance.CurrentYear)) {
            _StoryTriggersByYear[WorldInfo.Instance.CurrentYear] = new List<StoryTrigger>();
        }
        _StoryTriggersByYear[WorldInfo.Instance.CurrentYear].Add(trigger);
    }
    #endregion

    #region Sim Plot Nonsense
    /// <summary>
    /// Runs every active plot once per call, category by category.
    /// </summary>
    public void UpdateActivePlots() {
        foreach (KeyValuePair<SimPlotCategory, List<SimPlot>> kvp in ActivePlots) {

            for (int i = 0; i < kvp.Value.Count; i++) {
                // A true result steps the index back, so the entry now at that position is not
                // skipped; the loop treats true as the current plot having left the list.
                if (kvp.Value[i].RunLogic()) {
                    i--;
                }
            }
        }
    }
    #endregion

    #region Time Mods
    /// <summary>
    /// Picks up to count distinct time modifiers by weight, without replacement. Modifiers whose
    /// MaxTimes is -1 never take part. Weights are the file values times 100. For example, with
    /// weights 25 and 50 the total is 75: a roll of 30 passes 25 and lands at or below 75, so the
    /// second modifier is picked. After that it is removed and only the first remains for the next
    /// pick.
    /// </summary>
    public List<TimePartyModEnum> GetRandomTimeMod(int count) {
        List<TimePartyModEnum> mods = new List<TimePartyModEnum>();

        List<TimePartyModifier> temp = new List<TimePartyModifier>(Instance.DungeonTimePartyModList);
        temp.RemoveAll(c => c.MaxTimes == -1);

        for (int i = 0; i < count; i++) {
            bool getOut = false;

            var totalWeight = 0f;
            // The total is recomputed for every pick, because each picked modifier leaves temp.
            for (int j = 0, max = temp.Count; j < max; j++)
                totalWeight += temp[j].Weight;

            // With float bounds Random.Range can return totalWeight itself, and that roll still
            // lands on the last modifier because the check is <=.
            var randomValue = UnityEngine.Random.Range(0, totalWeight);
            var lastValue = 0f;

            for (int j = 0; j < temp.Count; j++) {
                TimePartyModifier timeMod = temp[j];
                var weight = lastValue + timeMod.Weight;

                if (randomValue <= weight) {
                    mods.Add(timeMod.ModEnum);
                    // Removes every entry with that enum, so a modifier listed twice can still be
                    // picked only once.
                    temp.RemoveAll(d => d.ModEnum == timeMod.ModEnum);


                    getOut = true;
                    break;
                }

                lastValue += timeMod.Weight;
            }

            // Reached when nothing is left to pick, for example when count exceeds the number of
            // eligible modifiers. MORALE_LOSS is added in that case, so the result always holds
            // exactly count entries and may repeat MORALE_LOSS.
            if (!getOut) {
                mods.Add(TimePartyModEnum.MORALE_LOSS);
            }
        }
        return mods;
    }

    /// <summary>
    /// Returns a copy holding only the enum and the plain text; a mod not in the table, such as a
    /// disabled one, throws.
    /// </summary>
    public TimePartyModifierCached GetTimeModCached(TimePartyModEnum mod) {
        TimePartyModifier data = DungeonTimePartyMods[mod];
        TimePartyModifierCached ret = new TimePartyModifierCached();
        ret.ModEnum = mod;
        ret.PlainText = data.PlainText;
        return ret;
    }
    public TimePartyModifier GetTimeMod(TimePartyModEnum mod) {
        return DungeonTimePartyMods[mod];
    }
    #endregion
    #region Save Data

    /// <summary>
    /// Writes, for each category in ActivePlots, the category, the number of plots and then each
    /// plot; the loot state follows. Example: with plots only in MURDER, each of the four blocks is
    /// written, with count 0 for the other three.
    /// </summary>
    public void SaveData(ES2Writer writer) {
        foreach(KeyValuePair<SimPlotCategory, List<SimPlot>> kvp in ActivePlots) {
            writer.Write(kvp.Key);
            writer.Write(kvp.Value.Count);
            foreach(SimPlot p in kvp.Value) {
                p.SaveData(writer);
            }
        }
        LootManager.SaveData(writer);

    }
    /// <summary>
    /// Reads as many category blocks as ActivePlots now holds, so it must run after LoadInitialdata
    /// has created the four categories and read a save written with the same count. Each category's
    /// list is replaced by a new one, and the loot state is read last, matching SaveData.
    /// </summary>
    public void LoadData(ES2Reader reader) {
        for(int i = 0; i < ActivePlots.Count; i++) {
            SimPlotCategory cat = reader.Read<SimPlotCategory>();
            int numActivePlots = reader.Read<int>();
            
            ActivePlots[cat] = new List<SimPlot>();
            for(int j = 0; j <numActivePlots; j++) {
                SimPlot plot = new SimPlot();
                plot.LoadData(reader);
                ActivePlots[cat].Add(plot);
            }
        }
        LootManager.LoadData(reader);
    }
    #endregion
}
