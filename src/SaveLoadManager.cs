/*
 * Saves and loads the whole game state as one ES2 file per save under the saves folder, and each
 * file starts with a header that the pickers read without loading the rest. _saveData picks or
 * names a target file (a slot popup for manual saves, a fixed name for autosaves), keeps the old
 * bytes in memory, then has each manager write its section in a fixed order. _loadData reads the
 * header and calls the same managers in the same order, so the two lists must change together.
 * GetHeaders groups every readable header by campaign Id, newest first, and feeds the save popup,
 * the two-step load popup in _load, the continue flow and deletion. FILE_TO_LOAD is set by the
 * pickers before LoadSaveLoadScene is called, is what ARE_WE_LOADING tests, and is cleared when
 * _loadData ends.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static GameSceneManager;
using static PopupManager;
using static ShortGuid;

/// <summary>
/// Reached through the lazily created Instance; its fields carry the current campaign Id, the
/// loading state and the autosave timer from one save or load to the next.
/// </summary>
public class SaveLoadManager
{
    /// <summary>
    /// Numeric form of the version string, rebuilt by the setter below; it is 0 when the string
    /// can't be turned into a number.
    /// </summary>
    public long CUR_SAVE_FILE_LOADING_FILE_VERSION_INT = 0;
    string mCurSaveFileVer = "";
    /// <summary>
    /// Setting the version splits it on dots, pads it to at least three parts, right-pads each part
    /// with zeros to four characters and joins them into one long, so versions compare as numbers.
    /// For "1.35" the parts "1", "35", "0000" become "1000", "3500", "0000", giving 100035000000.
    /// Parts longer than four characters are kept whole, and a fourth part is appended too, so such
    /// strings give longer numbers.
    /// </summary>
    public string CUR_SAVE_FILE_LOADING_FILE_VERSION
    {
        get
        {
            return mCurSaveFileVer;
        }
        set
        {
            mCurSaveFileVer = value;
            List<string> splitStuff = new List<string>(mCurSaveFileVer.Split('.'));
            while(splitStuff.Count < 3)
            {
                splitStuff.Add("0000");
            }

            string number = "";
            for (int i = 0; i < splitStuff.Count; i++)
            {
                int lenNeeded = 4 - splitStuff[i].Length;
                for (int j = 0; j < lenNeeded; j++)
                {
                    splitStuff[i] += "0";
                }
                number += splitStuff[i];
            }

            // Any non-numeric part makes the parse fail, and the number then falls back to 0.
            if (!long.TryParse(number, out CUR_SAVE_FILE_LOADING_FILE_VERSION_INT))
            {
                CUR_SAVE_FILE_LOADING_FILE_VERSION_INT = 0;
            }
        }
    }

    /// <summary>
    /// Folder prefix every save path is built from, as FILE_LOCATION + "/" + bare file name.
    /// </summary>
    public static string FILE_LOCATION = "saves";
    public static string SAVE_FILE_EXTENSION = ".tio";
    /// <summary>
    /// Full path of the file picked for loading; set by the load picker and the continue flow,
    /// cleared at the end of _loadData.
    /// </summary>
    public static string FILE_TO_LOAD = "";
    private static SaveLoadManager _instance;
    public static SaveLoadManager Instance // Create only one singleton
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SaveLoadManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// True only when a file has been chosen and it still exists; _load uses it to choose between
    /// starting the load scene and reopening the picker.
    /// </summary>
    public static bool ARE_WE_LOADING
    {
        get
        {
            return FILE_TO_LOAD != "" && ES2.Exists(FILE_TO_LOAD);
        }
    }

    /// <summary>
    /// Campaign Id written into every header and every save file name, so all files of one campaign
    /// land in the same GetHeaders group; replaced from the header on load.
    /// </summary>
    public ShortGuid SaveId = ShortGuid.Empty;
    public bool IsCurrentlyLoadingFile = false;
    public SaveHeaderObject CurSaveFileHeader = null;
    /// <summary>
    /// Time.time of the last autosave start or finished load, used for the 30 second spacing in
    /// DoAutoSave.
    /// </summary>
    public float mLastAutoSaveTime;

    /// <summary>
    /// Starts an autosave only when every gate passes: autosave not suppressed, a non-empty guild
    /// roster, more than 30 seconds since the last one (or forceIt), quick save allowed by the
    /// console settings, no scripted scene panel open, and either outside a dungeon or with a
    /// living party. forceIt skips only the time check. The save runs as a coroutine, so it
    /// finishes after this method returns.
    /// </summary>
    public void DoAutoSave(bool forceIt = false)
    {
        if (CanWeAutoSave)
        {
            if (GuildManager.Instance.GetRoster(false).Count > 0 && (Time.time - mLastAutoSaveTime > 30f || forceIt))
            {
                if (ConsoleInitializer.ALLOW_QUICK_SAVE)
                {   // This is because the Console has a command to trigger a save in the middle of a scene anywhere - this will prevent this happening while in a scripted scene that would break the entire thing and possibly crash the game
                    if (TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() == null)
                    {
                        // We check for GameState being Outpost and if we are even in an active party... why, because sometimes, sometimes the game would allow someone to start a new game, but the game would crash due to the autosave happening before the party manager is done resetting...
                        // We could also just fix the reset, but fixing this will allow us to not have to worry about the state question in the future vs. stopping the save.
                        if (GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON || PartyManager.Instance.GetCurrentAliveParty(false, false).Count > 0)
                        {
                            // The timer is stamped when the save starts, not when it ends, so a
                            // failed save still waits another 30 seconds before retrying.
                            mLastAutoSaveTime = Time.time;
                            Debug.Log("AUTO SAVING...");
                            SystemsManager.Instance.StartChildCoroutine(_saveData(true));
                        }
                    }
                }
            }
        }
        
        // Runs on every call, whether a save started or not, so DontDoNextAutoSave suppresses
        // exactly one DoAutoSave call.
        CanWeAutoSave = true;
    }

    public void DontDoNextAutoSave() // There are times when we save during a Prompt Dialogue, and what do you know we are not supposed to save there so it fails... well, let's attack from the other side and just never save then since it seems that's a determinate.
    {
        CanWeAutoSave = false;
    }

    /// <summary>
    /// Zeroing the timer lets the next DoAutoSave pass the 30 second check as soon as Time.time is
    /// above 30; the other gates still apply.
    /// </summary>
    public void AllowAutosaveImmediately() // There are times when we want an autosave of a certain economics, and hijack this to make this happen
    {
        mLastAutoSaveTime = 0;
    }

    /// <summary>
    /// Manual save: runs _saveData with the slot popup.
    /// </summary>
    public void SaveData()
    {
        SystemsManager.Instance.StartChildCoroutine(_saveData(false));
    }

    /// <summary>
    /// Cleared by DontDoNextAutoSave and set back to true at the end of every DoAutoSave.
    /// </summary>
    private bool CanWeAutoSave = true;

    /// <summary>
    /// First settles on a header that names the target file, then writes that file. If the player
    /// closes the manual popup without picking a slot or creating one, SaveHeaderFile stays null
    /// and nothing is written.
    /// </summary>
    public IEnumerator _saveData(bool isAutosave)
    {
        SaveHeaderObject SaveHeaderFile = null;

        // When false, the file name is later forced to one _0 file per campaign, whatever slot or
        // autosave was chosen.
        bool allowForMultipleSaves = SystemsManager.Instance.DifficultyOptions.AllowMultipleSaveFiles;

        if (!isAutosave) // if isAutoSave we just bypass the Save Solt system and just overwrite the auto save in case they forget to save before quit
        {
            SavePop popUi = PopupManager.Instance.SpawnSavePopup("Save Campaign", "Select Save Slot", 800) as SavePop;
            popUi.SetListCellHeight(62);
            popUi.ListSpacingY = 10;
            popUi.MaxHeight = 760;
            popUi.MinHeight = 250;

            // Only the current campaign's files are offered, looked up by SaveId.
            var headers = GetHeaders();

            int i = 0;
            int highestNum = 0;

            if (headers.TryGetValue(SaveId.ToString(), out List<SaveHeaderObject> campaigns))
            {
                for(int j = 0; j < campaigns.Count; j++)
                {
                    // i advances for every file, autosaves too, so newI equals j and the callback
                    // picks the header of the clicked row.
                    int newI = i;
                    string[] stuffy = campaigns[j].fileName.Split('/');
                    // Strips any folder part so paths can be rebuilt as FILE_LOCATION plus the
                    // bare name; this changes the header object in place.
                    campaigns[j].fileName = stuffy[stuffy.Length - 1];

                    // Part of an Undocumented feature to make sure autosaves are not counted next to regular saves - because we would lose the knowledge of the save files name in the solt.
                    if (!campaigns[j].fileName.Contains("_auto"))
                    {
                        GameObject lg = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/SaveLoadListItem.prefab"));
                        lg.GetComponent<SaveLoadListItem>().SetSaveFile(campaigns[j], -1, true);
                        lg.GetComponent<SaveLoadListItem>().SelectedCallback = delegate (GridListItem element, UnityEngine.EventSystems.PointerEventData eventData)
                        {
                            SaveHeaderFile = campaigns[newI];
                            popUi.Shutdown();
                        };
                        popUi.AddCustomButton(lg);

                        // Takes the trailing digits of the name without its extension to find the
                        // highest slot number in use: "File<id>_3.tio" gives 3, so a newly created
                        // file would be numbered 4. Names with no trailing digits are ignored.
                        var result = System.Text.RegularExpressions.Regex.Match(campaigns[j].fileName.Replace(SAVE_FILE_EXTENSION, ""), @"\d+$", System.Text.RegularExpressions.RegexOptions.RightToLeft);
                        if (result.Success)
                        {
                            if (int.TryParse(result.Value, out int slotNumber))
                            {
                                if (slotNumber > highestNum)
                                {
                                    highestNum = slotNumber;
                                }
                            }
                        }
                    }
                    
                    
                    i++;
                }
            }

            // i counts every file, autosaves included, so with multiple saves disabled the create
            // option appears only for a campaign with no files at all.
            if (allowForMultipleSaves || i == 0)
            {
                popUi.SetCreateSaveCallback(delegate ()
                {
                    SaveHeaderFile = new SaveHeaderObject();
                    SaveHeaderFile.daysSinceStartOfTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;
                    SaveHeaderFile.guildName = GuildManager.Instance.GuildName;
                    SaveHeaderFile.Id = SaveId;
                    SaveHeaderFile.timeSaved = DateTime.Now.ToFileTime();
                    SaveHeaderFile.ver = Loader.Instance.Version;
                    SaveHeaderFile.gameDateDisplay = WorldInfo.Instance.GetDateStringSimple();
                    SaveHeaderFile.firstDayOfAdventure = WorldInfo.Instance.InitialStartDay;
                    SaveHeaderFile.customDisplayName = SystemsManager.Instance.DifficultyOptions.CustomFileDisplayName;

                    // Numbered one past the highest slot seen; with no numbered files this gives
                    // _1.
                    SaveHeaderFile.fileName = "File" + SaveId.Value + "_" + (highestNum + 1) + SAVE_FILE_EXTENSION;

                    popUi.Shutdown();
                });

                popUi.TempNameForInputText = GuildManager.Instance.GuildName;
                popUi.AddButton("Create New Save File", popUi.ShowInput, null, true);
            }

            popUi.Show(true);

            // Waits frame by frame on popUi; the row and create callbacks set SaveHeaderFile
            // before calling Shutdown.
            while (popUi != null)
            {
                yield return null;
            }
        }
        else
        {
            // Autosaves skip the popup and always target the campaign's single _auto file,
            // overwriting it; customDisplayName stays empty, so the header shows the guild name.
            SaveHeaderFile = new SaveHeaderObject();
            SaveHeaderFile.daysSinceStartOfTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            SaveHeaderFile.guildName = GuildManager.Instance.GuildName;
            SaveHeaderFile.Id = SaveId;
            SaveHeaderFile.timeSaved = DateTime.Now.ToFileTime();
            SaveHeaderFile.ver = Loader.Instance.Version;
            SaveHeaderFile.gameDateDisplay = WorldInfo.Instance.GetDateStringSimple();
            SaveHeaderFile.firstDayOfAdventure = WorldInfo.Instance.InitialStartDay;

            SaveHeaderFile.fileName = "File" + SaveId.Value + "_auto" + SAVE_FILE_EXTENSION;
        }

        if (SaveHeaderFile != null)
        {
            if (!allowForMultipleSaves)
            {
                // Single-file mode: every save of the campaign, manual or auto, goes to the same
                // _0 file.
                SaveHeaderFile.fileName = "File" + SaveId.Value + "_0" + SAVE_FILE_EXTENSION;
            }
            // In-memory copy of the current file's bytes, so they can be written back if the new
            // save throws; it stays empty when there was no file.
            byte[] tempFile = new byte[0];
            if (ES2.Exists(FILE_LOCATION + "/" + SaveHeaderFile.fileName))
            {
                tempFile = ES2.LoadRaw((FILE_LOCATION + "/" + SaveHeaderFile.fileName), new ES2Settings(ES2Settings.SaveLocation.File));
            }
            // The old file is deleted before a fresh writer is created, and only when the save
            // folder exists.
            if (ES2.Exists(FILE_LOCATION + "/"))
            {
                ES2.Delete(FILE_LOCATION + "/" + SaveHeaderFile.fileName);
            }
            
            bool savedFileSuccess = false;

            try
            {
            using (ES2Writer writer = ES2Writer.Create(FILE_LOCATION + "/" + SaveHeaderFile.fileName))
            {
                // The header goes first so GetHeaders can read it alone; a non-empty custom
                // display name wins over the guild name.
                SaveHeader(writer, SaveHeaderFile.fileName, (SaveHeaderFile.customDisplayName == "") ? SaveHeaderFile.guildName : SaveHeaderFile.customDisplayName);

                // Section order here must match the reads in _loadData exactly, since _loadData
                // reads every section back in this sequence from one reader.
                SystemsManager.Instance.SaveData(writer);
                TIO.Quests.QuestAndDialogueLoader.Instance.SaveData(writer);
                GameSceneManager.Instance.SaveData(writer);
                PopulationManager.Instance.SaveData(writer);
                WorldInfo.Instance.SaveData(writer);
                ScriptedDialogueSceneManager.Instance.SaveData(writer);
                RealmSimManager.Instance.SaveData(writer);
                DynamicDataManager.Instance.SaveData(writer);
                GuildManager.Instance.SaveData(writer);
                QuestEngine.Instance.SaveData(writer);
                RealmSimManager.Instance.BountiesManager.SaveData(writer);

                // Party and dungeon sections are written only in a dungeon; _loadData decides
                // whether to read them from the world state that GameSceneManager restores earlier
                // in the same file, so both sides agree.
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                {
                    PartyManager.Instance.SaveData(writer);
                    TioDungeons.Instance.SaveData(writer);
                }

                DynamicDialogueManager.Instance.SaveData(writer);
                CodexDatabase.Instance.SaveData(writer);
                AchievementManager.Instance.SaveData(writer);

                // Trailing version string, read back by _loadData after the last manager.
                writer.Write(Loader.Instance.Version);

                // savedFileSuccess is set only after Save returns, so an exception in any manager
                // or in Save leads to the restore below.
                writer.Save(false);
                savedFileSuccess = true;
            }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Saving " + SaveHeaderFile.fileName + " failed. " + e.Message);
            }

            if (!savedFileSuccess)
            {
                // Writes the kept bytes back over the failed file; when there was no previous
                // file, this writes an empty array.
                ES2.SaveRaw(tempFile, FILE_LOCATION + "/" + SaveHeaderFile.fileName, new ES2Settings(ES2Settings.SaveLocation.File));

                GenPop lPop = PopupManager.Instance.SpawnGenPop("Failed To Save", "Unexpected error while saving. Please check that your save folder has proper read/write permissions and try again.");
                lPop.AddOkButton();
                lPop.Show(true);
            }
        }
    }

    /// <summary>
    /// Reads only the header of each file in the saves folder and groups them by campaign Id
    /// string. Files whose name contains "temp" are skipped, as are .vdf files, and a file whose
    /// header can't be read is logged and left out. Each group is sorted newest first by timeSaved,
    /// and the groups are ordered by their newest save.
    /// </summary>
    public Dictionary<string, List<SaveHeaderObject>> GetHeaders()
    {
        Dictionary<string, List<SaveHeaderObject>> headers = new Dictionary<string, List<SaveHeaderObject>>();

        List<string> files = new List<string>(ES2.GetFiles(FILE_LOCATION + "/"));
        files.RemoveAll(delegate (string s)
        {
            return s.Contains("temp");
        });

        for (int i = 0; i < files.Count; i++)
        {
            // A reader is opened for every remaining file, .vdf included, and disposed after the
            // header read.
            using (ES2Reader reader = ES2Reader.Create(FILE_LOCATION + "/" + files[i]))
            {
                try
                {
                    if (!files[i].EndsWith(".vdf"))
                    {   //chinese new years fix
                        SaveHeaderObject header = LoadHeader(reader);
                        float saveVersion = header.VersionNum;

                        // A list is created only when a header is about to be added, so every
                        // group holds at least one entry, which the Value[0] below relies on.
                        if (!headers.ContainsKey(header.Id.ToString()))
                        {
                            headers[header.Id.ToString()] = new List<SaveHeaderObject>();
                        }
                        headers[header.Id.ToString()].Add(header);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("save file " + files[i] + " ran into a problem and couldn't be parsed. " + e.Message);
                }

            }
        }

        Dictionary<string, List<SaveHeaderObject>> outgoingHeaders = new Dictionary<string, List<SaveHeaderObject>>();
        foreach (KeyValuePair<string, List<SaveHeaderObject>> kvp in headers)
        {
            List<SaveHeaderObject> listToSort = kvp.Value;
            listToSort = listToSort.OrderByDescending(d => d.timeSaved).ToList();
            outgoingHeaders[kvp.Key] = listToSort;
        }
        // Orders campaigns by their newest file, so a campaign saved an hour ago comes before one
        // last saved yesterday, and rebuilds the dictionary in that order.
        outgoingHeaders = outgoingHeaders.OrderByDescending<KeyValuePair<string, List<SaveHeaderObject>>, long>(d=> d.Value[0].timeSaved).ToDictionary(x => x.Key, x => x.Value);

        return outgoingHeaders;
    }

    public void LoadData(string fileToLoad)
    {
        SystemsManager.Instance.StartChildCoroutine(_loadData(fileToLoad));
    }



    /// <summary>
    /// Reads the header first, which sets SaveId, the version properties and CurSaveFileHeader
    /// before any manager reads, then reads the sections in the order _saveData wrote them. If the
    /// file doesn't exist, only the cleanup at the end runs.
    /// </summary>
    private IEnumerator _loadData(string fileToLoad)
    {
        IsCurrentlyLoadingFile = true;

        // Environment.TickCount counts milliseconds, hence the division by 1000 in the log below.
        float startTicks = Environment.TickCount;

        if (ES2.Exists(fileToLoad))
        {         
            using (ES2Reader reader = ES2Reader.Create(fileToLoad))
            {
                SaveHeaderObject header = LoadHeader(reader);
                SaveId = header.Id;
                CUR_SAVE_FILE_LOADING_FILE_VERSION = header.ver;
                CurSaveFileHeader = header;

                SystemsManager.Instance.LoadData(reader);
                TIO.Quests.QuestAndDialogueLoader.Instance.LoadData(reader);
                GameSceneManager.Instance.LoadData(reader);
                PopulationManager.Instance.LoadData(reader);
                WorldInfo.Instance.LoadData(reader);
                ScriptedDialogueSceneManager.Instance.LoadData(reader);
                RealmSimManager.Instance.LoadData(reader);
                DynamicDataManager.Instance.LoadData(reader);
                GuildManager.Instance.LoadData(reader);
                QuestEngine.Instance.LoadData(reader);
                RealmSimManager.Instance.BountiesManager.LoadData(reader);

                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                {
                    PartyManager.Instance.LoadData(reader);
                    // Starts the dungeon for the active quest, then waits frame by frame until
                    // TioDungeons exists and reports finishedLoading; only then is its section
                    // read from the same reader, which stays open across those frames.
                    GameSceneManager.Instance.LoadDungeon(PartyManager.Instance.CurrentlActiveQuestBeingRun);
                    while (TioDungeons.Instance == null || TioDungeons.Instance.finishedLoading == false)
                    {
                        yield return null;
                    }
                    TioDungeons.Instance.LoadData(reader);

                    CombatEngineTIO.Instance.AttackOfOpportunityInProgress = false;
                }
                else
                {
                    GameSceneManager.Instance.LoadWorldMap();
                }

                DynamicDialogueManager.Instance.LoadData(reader);
                CodexDatabase.Instance.LoadData(reader);
                AchievementManager.Instance.LoadData(reader);

                // Consumes the trailing version string; the static flags after it are then cleared
                // so no combat or UI state from the previous session stays set.
                string saveFileVer = reader.Read<string>();
                CombatEngineTIO.WaitingOnDeathAnim = false;
                BaseEnemy.DRAMATIC_DEATH_PLAYING = false;
                BountyHunterEnemy.GrenadeInUse = false;
                Ritualist.HasSummonedThisBattle = false;
                FallingRocksTrapTile.BigRocksFalling = false;
                SpectralBladeTileTrap.SpectralBladesAttacking = false;
                ScriptedSceneUiPanel.DontZoomOutHack = false;
                BasicEvent.IsEventSettingUpCombat = false;
                MissionGearSelectScreen.IsUp = false;
                OverheadText.Show = false;
                PrepareForDungeonScreen.AllowExit = false;
                // After loading, the version is set to the running build, so later version checks
                // see the current version, not the file's.
                CUR_SAVE_FILE_LOADING_FILE_VERSION = Loader.Instance.Version; // this is possible because we are le lazy - we are trying to force give a reload state that gets the player to be up-to-date because these saves all come from older versions or from ones made of prefabs externally etc...
            }
        }

        IsCurrentlyLoadingFile = false;

        float endTicks = Environment.TickCount;
        Debug.Log("time to load = " + (endTicks - startTicks) / 1000f + " seconds");
        // Cleared whether or not the file existed, so ARE_WE_LOADING is false after any load
        // attempt.
        FILE_TO_LOAD = ""; // check for previous saves needs to reset when we either load or not
        // Restarting the timer keeps DoAutoSave from saving in the first 30 seconds after a load.
        mLastAutoSaveTime = Time.time;
    }

    /// <summary>
    /// Field order here is the order LoadHeader reads them in; LoadHeader reads the difficulty and
    /// the display name only for files from new enough builds. PlayTime is refreshed by
    /// UpdatePlaytime just before it is written.
    /// </summary>
    private void SaveHeader(ES2Writer writer, string fileName, string displayName)
    {
        writer.Write(fileName);
        writer.Write(GuildManager.Instance.GuildName);
        writer.Write(WorldInfo.Instance.CurrentDaySinceStartOfTime);
        writer.Write(WorldInfo.Instance.GetDateStringSimple());
        writer.Write(Loader.Instance.Version);
        writer.Write(Instance.SaveId.ToString());
        writer.Write(DateTime.Now.ToFileTime());
        writer.Write(WorldInfo.Instance.InitialStartDay);
        writer.Write(SystemsManager.Instance.DifficultyOptions.FlagBGId);
        writer.Write(SystemsManager.Instance.DifficultyOptions.SigilId);
        writer.Write(SystemsManager.Instance.DifficultyOptions.IronManMode);
        writer.Write(SystemsManager.Instance.DifficultyOptions.DataFolder);
        writer.Write(SystemsManager.Instance.DifficultyOptions.DifficultyPreset);
        SystemsManager.Instance.UpdatePlaytime();
        writer.Write(SystemsManager.Instance.PlayTime);
        writer.Write(displayName); // This is to not have to delete the file to change the name
    }

    /// <summary>
    /// Reads the fields in SaveHeader's order and, as a side effect, sets the version properties
    /// from the file. Difficulty and the custom display name are read only when VersionNum reaches
    /// the matching Boot threshold, because files from older builds don't contain them, and reading
    /// them anyway would shift every later value.
    /// </summary>
    private SaveHeaderObject LoadHeader(ES2Reader reader)
    {
        SaveHeaderObject header = new SaveHeaderObject();
        header.fileName = reader.Read<string>();
        header.guildName = reader.Read<string>();
        header.daysSinceStartOfTime = reader.Read<int>();
        header.gameDateDisplay = reader.Read<string>();
        CUR_SAVE_FILE_LOADING_FILE_VERSION = reader.Read<string>();
        header.ver = CUR_SAVE_FILE_LOADING_FILE_VERSION;
        header.Id = new ShortGuid(reader.Read<string>());
        header.timeSaved = reader.Read<long>();
        header.firstDayOfAdventure = reader.Read<int>();
        header.flagBG = reader.Read<string>();
        header.flagSigil = reader.Read<string>();
        header.ironManMode = reader.Read<IronManMode>();
        header.dataFolder = reader.Read<string>();

        if (header.VersionNum >= Boot.AddedDifficultyToSavesBuildVerNumber)
        {
            header.difficulty = reader.Read<DifficultyPresetEnum>();
        }

        header.playTime = reader.Read<float>();

        if (header.VersionNum >= Boot.DungeonUpdate7017BuildNumber)
        {
            header.customDisplayName = reader.Read<string>();
        }

        return header;
    }

    /// <summary>
    /// Runs the load pickers on GlobalPrefabs' coroutine runner; onFinished is handed to the list
    /// items and called when the player backs out.
    /// </summary>
    public void StartLoadDataFlow(GlobalPrefabs.LoadingScreenVisibleCB onFinished = null)
    {
        GlobalPrefabs.Instance.StartCoroutine(_load(onFinished));
    }

    /// <summary>
    /// Two popups in a row: first one row per campaign showing its newest file and file count, then
    /// every file of the chosen campaign, newest first. Picking a file sets FILE_TO_LOAD to its
    /// path under the saves folder. With no headers at all, nothing is shown and onFinished is not
    /// called.
    /// </summary>
    private IEnumerator _load(GlobalPrefabs.LoadingScreenVisibleCB onFinished = null)
    {
        Dictionary<string, List<SaveHeaderObject>> headers = Instance.GetHeaders();

        if (headers.Values.Count > 0)
        {
            GenPop popUi = PopupManager.Instance.SpawnGenPopWithHeader("Choose Campaign", "Select Campaign to Load", 650);
            popUi.SetListCellHeight(62);
            popUi.ListSpacingY = 10;
            popUi.MaxHeight = 576;

            FILE_TO_LOAD = "";
            SaveHeaderObject campaignToLoad = null;

            foreach (KeyValuePair<string, List<SaveHeaderObject>> kvp in headers)
            {
                if (kvp.Value.Count > 0)
                {
                    SaveHeaderObject newestHeader = kvp.Value[0];
                    GameObject lg = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/SaveLoadListItem.prefab"));
                    lg.GetComponent<SaveLoadListItem>().SetSaveFile(newestHeader, kvp.Value.Count, false, onFinished, true);
                    lg.GetComponent<SaveLoadListItem>().SelectedCallback = delegate (GridListItem element, UnityEngine.EventSystems.PointerEventData eventData)
                    {
                        campaignToLoad = newestHeader;
                        popUi.Shutdown();
                    };
                    popUi.AddCustomButton(lg);
                }
            }

            popUi.Show(true);

            while (popUi != null)
            {
                yield return null;
            }

            if (campaignToLoad != null)
            {
                popUi = PopupManager.Instance.SpawnGenPopWithHeader("Load Campaign", "Select File to Load", 650);
                popUi.SetListCellHeight(62);
                popUi.ListSpacingY = 10;
                popUi.MaxHeight = 576;

                if (headers.TryGetValue(campaignToLoad.Id.ToString(), out List<SaveHeaderObject> saveFiles))
                {
                    for (int i = 0; i < saveFiles.Count; i++)
                    {
                        int index = i;
                        GameObject lg = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/SaveLoadListItem.prefab"));
                        lg.GetComponent<SaveLoadListItem>().SetSaveFile(saveFiles[i], -1, false, onFinished, false);
                        lg.GetComponent<SaveLoadListItem>().SelectedCallback = delegate (GridListItem element, UnityEngine.EventSystems.PointerEventData eventData)
                        {
                            FILE_TO_LOAD = saveFiles[index].fileName;
                            string[] stuffy = FILE_TO_LOAD.Split('/');
                            FILE_TO_LOAD = FILE_LOCATION + "/" + stuffy[stuffy.Length - 1];
                            popUi.Shutdown();
                        };
                        popUi.AddCustomButton(lg);
                    }
                }

                popUi.Show(true);

                while (popUi != null)
                {
                    yield return null;
                }

                // A chosen file that exists starts the load scene. Otherwise, if no popup is open,
                // the flow restarts at the campaign list with no callback; if another popup is
                // still open, control goes to onFinished.
                if (ARE_WE_LOADING)
                {
                    GameSceneManager.Instance.LoadSaveLoadScene();
                }
                else if (!PopupManager.Instance.DoesPopupExist)
                {
                    StartLoadDataFlow(null);
                }
                else if (onFinished != null)
                {
                    onFinished();
                }
            }
            else if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    /// <summary>
    /// Scans every header of every campaign for the largest timeSaved; on a tie the first one met
    /// is kept, and null means there are no readable saves.
    /// </summary>
    public SaveHeaderObject GetNewestSave()
    {
        Dictionary<string, List<SaveHeaderObject>> headers = Instance.GetHeaders();
        SaveHeaderObject newestFileHeader = null;

        foreach (KeyValuePair<string, List<SaveHeaderObject>> kvp in headers)
        {
            if (kvp.Value.Count > 0)
            {
                for (int j = 0; j < kvp.Value.Count; j++)
                {
                    SaveHeaderObject headerFile = kvp.Value[j];
                    if (newestFileHeader == null)
                    {
                        newestFileHeader = headerFile;
                    }
                    else
                    {
                        if (headerFile.timeSaved > newestFileHeader.timeSaved)
                        {
                            newestFileHeader = headerFile;
                        }
                    }
                }
            }
        }

        return newestFileHeader;
    }

    public void StartContinueFlow()
    {
        FILE_TO_LOAD = ""; // if there is no save this flow has already initiated something that paved the way for the next state (basically always goes to main menu no a-question)

        SaveHeaderObject savyHeader = GetNewestSave();
        if (savyHeader != null)
        {
            // The path is rebuilt from the bare file name under the saves folder, as in the load
            // picker.
            FILE_TO_LOAD = savyHeader.fileName;
            string[] stuffy = FILE_TO_LOAD.Split('/');
            FILE_TO_LOAD = FILE_LOCATION + "/" + stuffy[stuffy.Length - 1];
            GameSceneManager.Instance.LoadSaveLoadScene();
        }
    }

    /// <summary>
    /// Deletes every file in the first group that holds a header with the same Id, then stops; with
    /// no match nothing is deleted.
    /// </summary>
    public void DeleteCampaign(SaveHeaderObject file)
    {
        Dictionary<string, List<SaveHeaderObject>> headers = SaveLoadManager.Instance.GetHeaders();

        foreach (KeyValuePair<string, List<SaveHeaderObject>> kvp in headers)
        {
            if (kvp.Value.Count > 0)
            {
                SaveHeaderObject result = kvp.Value.Find(delegate (SaveHeaderObject d)
                {
                    return d.Id.Value == file.Id.Value;
                });

                if (result != null)
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        DeleteSaveFile(kvp.Value[i]);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the last path segment of fileName is used, so a header holding a full path or a bare
    /// name resolves to the same file in the saves folder.
    /// </summary>
    public void DeleteSaveFile(SaveHeaderObject file)
    {
        string[] stuffy = file.fileName.Split('/');
        ES2.Delete(FILE_LOCATION + "/" + stuffy[stuffy.Length - 1]);
    }

    /// <summary>
    /// In-memory copy of a save header, filled by LoadHeader or built by _saveData for a new file;
    /// the defaults stay for fields that older files don't contain.
    /// </summary>
    public class SaveHeaderObject
    {
        public string fileName = "";
        public string guildName = "";
        public int daysSinceStartOfTime;
        public int firstDayOfAdventure;
        public string ver = "";
        public ShortGuid Id = ShortGuid.Empty;
        public string gameDateDisplay = "";
        public long timeSaved;

        public string flagSigil = "";
        public string flagBG = "";
        public IronManMode ironManMode = IronManMode.OFF;
        public string dataFolder = "Data";
        public DifficultyPresetEnum difficulty = DifficultyPresetEnum.Custom;
        public string customDisplayName = "";
        public float playTime = 0f;

        /// <summary>
        /// Whole days between the save time, stored as a Windows file time, and now, truncated: 47
        /// hours gives 1.
        /// </summary>
        public int DaysSinceLastLoad
        {
            get
            {
                DateTime savedDate = DateTime.FromFileTime(timeSaved);
                return DateTime.Now.Subtract(savedDate).Days;
            }
        }

        /// <summary>
        /// Removes every dot and puts one after the first character so the version parses as a
        /// float: "1.35.2" becomes "1352", then "1.352". A string that won't parse is logged and
        /// counts as 1.
        /// </summary>
        public float VersionNum
        {
            get
            {
                string nakedVersion = ver.Replace(".", "");
                nakedVersion = nakedVersion.Insert(1, ".");

                if (!float.TryParse(nakedVersion, out float versionNum))
                {
                    Debug.LogError("Version number problem parsing? " + nakedVersion  + " | " + ver);
                    return 1f;
                }
                return versionNum;
            }
        }

        public string HeaderDisplayName
        {
            get
            {   // we do this so that if the auto save comes from a file between 1.30-less than 1.35  it is clear that - sorry or you dont' have to delete both your autosave andsave agin in the future - but yeah some janky stuff to help the user out.
                string extraString = "";
                // Autosave files are recognised by _auto in the name and get a suffix so they can
                // be told apart from manual saves of the same guild.
                if (fileName.Contains("_auto"))
                {
                    extraString = " (Auto Save)";
                }
                return guildName + " " + System.DateTime.FromFileTime(timeSaved).ToString("MMM dd yyyy  hh:mm  tt") + extraString;
            }
        }
        public string DateDisplay
        {
            get
            {   // a string to see the last save date without the guild name attached for saving issue recognition
                return System.DateTime.FromFileTime(timeSaved).ToString("MMM dd yyyy  hh:mm  tt");
            }
        }
    }
}

internal class ScreenObject : MonoBehaviour
{
    /// <summary>
    /// Destroys the parent object, not just this one.
    /// </summary>
    public void DestroySelf()
    {
        Destroy(transform.parent.gameObject);
    }
    public void OnAnimFinished()
    {
        // Releases the dialogue loader's wait on a character animation.
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;
    }
}
