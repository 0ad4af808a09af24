/*
 * Runs the world map's screen-level UI. Awake sets the world state, spawns the info panel and
 * starts PostInit. PostInit waits for quests, map and simulation to load, then places the camera,
 * fades in, plays any scripted scenes, autosaves and checks for injured characters. The public
 * methods open town, faction and travel screens. The travel methods extend the player's path to
 * the chosen node, measure it, and either arrive at once or show a confirmation with a day
 * estimate. While the component is enabled, scripted scene events turn an input-blocking image on
 * and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TIO.Quests;

public class WorldMapCanvasUi : MonoBehaviour 
{
    [SerializeField]
    private GameObject TownHubScreenPrefab;
    /// <summary>
    /// Holds the most recently spawned hub screen. EnterCity destroys it, so a hub must have been
    /// shown first.
    /// </summary>
    private TownHubScreen mTownHubScreen;

    public TownScreen mTownScreen;
    
    [SerializeField]
    private GameObject TravelConfirmPopPrefab = default;
    
    [SerializeField]
    private GameObject TravelingPathPrefab = default;
    
    [SerializeField]
    private GameObject WorldUiPrefab = default;
    
    [SerializeField]
    public HouseMapLegend HouseMapLegend = default;
    
    private WorldInfoUi WorldInfoUi;

    public void Awake()
    {
        // SceneInit is skipped only while the intro loading flow runs with neither the prologue
        // nor the tutorial skipped. In every other case it runs here.
        if (!Loader.Instance.DoingIntroLoadingFlow || Loader.Instance.DifficultyOptionsSelected.SkipPrologue
            || Loader.Instance.DifficultyOptionsSelected.SkipTutorial)
        {
            GlobalPrefabs.Instance.SceneInit("WorldMap");
        }
        GameSceneManager.Instance.CurrentWorldState = WorldState.WORLD_MAP;
        SystemsManager.Instance.WorldViewGameObject.SetActive(true);
        // Parented to this object's parent, so the info panel is a sibling of the canvas and can
        // be reordered against it.
        WorldInfoUi = Instantiate(WorldUiPrefab, transform.parent).GetComponent<WorldInfoUi>();

        // The rest of setup depends on other managers finishing their loads, so it runs as a
        // coroutine.
        StartCoroutine(PostInit());
    }

    public void ForceWorldInfoUiToLastSiblingIndex()
    {
        if (WorldInfoUi)
        {
            WorldInfoUi.transform.SetAsLastSibling();
        }
    }

    public void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the handlers stop running once this
        // component is disabled.
        EventManager.Instance.OnScriptedSceneUiPanelClose += OnCloseScriptedEvent;
        EventManager.Instance.OnScriptedSceneUiPanelOpen += OnShowScriptedEvent;
    }

    public void OnDisable()
    {
        EventManager.Instance.OnScriptedSceneUiPanelClose -= OnCloseScriptedEvent;
        EventManager.Instance.OnScriptedSceneUiPanelOpen -= OnShowScriptedEvent;
    }

    private void OnShowScriptedEvent()
    {
        // GameObject.Find only finds active objects, so Canvas/BlockInput must exist and be
        // active. Its Image is on while a scripted scene panel is open.
        GameObject.Find("Canvas/BlockInput").GetComponent<Image>().enabled = true;
    }
    
    private void OnCloseScriptedEvent()
    {
        GameObject.Find("Canvas/BlockInput").GetComponent<Image>().enabled = false;
    }

    private IEnumerator PostInit()
    {
        // Cleared first and set true again only near the end of this coroutine, after the load
        // scenes and autosave have run.
        WorldInfo.Instance.WorldMap.WorldMapIsLoaded = false;
        // Polls once per frame until quests and dialogue, the map and the realm simulation have
        // all loaded and no scene change is under way.
        while (!QuestAndDialogueLoader.IS_FULLY_LOADED || !WorldInfo.Instance.WorldMap.IsLoaded ||
               !RealmSimManager.Instance.WorldFinishedLoading || GameSceneManager.Instance.IsChangingScenes)
        {
            yield return null;
        }
        
        GuildManager.Instance.CheckForQuestsWithoutDungeons();

        FModSounds.Instance.PlayRegionalSpecificMusic();
                        
        yield return new WaitForEndOfFrame();
        
        WorldInfo.Instance.UpdateCurrentDestinationNode(null);
        UpdateUiInfo();
        
        WorldInfo.Instance.WorldMap.SetCameraPos(GuildManager.Instance.GuildWorldMapLocation);
        
        CameraAnimManager.Instance.Effects.ZoomOut(1.5f, 0.2f);
                        
        Loader.Instance.FadeIn(null, 3f, 0.65f);
               
        yield return new WaitForSeconds(2f);
        
        // A lost battle outside a dungeon plays the lose-battle scene. A defeat inside a dungeon
        // does not.
        if (GuildManager.Instance.LastCombatEncounterResult == EndOfCombatReason.DEFEAT && !GuildManager.Instance.LastEncounterInDungeon)
        {
            ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_WORLDMAP_LOSE_BATTLE);
        }

        // Reset after the check, so the defeat scene plays only on the first map load after that
        // defeat.
        GuildManager.Instance.LastCombatEncounterResult = EndOfCombatReason.VICTORY;
        
        // The autosave runs only when TriggerScriptedScene returns false for the load trigger. If
        // it returns true, this load skips the autosave.
        if (!ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_WORLD_MAP_LOAD))
        {
            SaveLoadManager.Instance.DoAutoSave(false);
        }
        
        GuildManager.Instance.CheckForBountiesComplete();
        WorldInfo.Instance.WorldMap.WorldMapIsLoaded = true;

        // Either enters the destination node at once or runs the injury check. This coroutine
        // never starts both.
        if (GuildManager.Instance.EnterClosestFactionOnWorldMapLoad)
        {
            GuildManager.Instance.DestinationNode.AttemptToEnter();
        }
        else
        {
            StartCoroutine(_injuryWarningCheck());
        }
    }

    private IEnumerator _injuryWarningCheck()
    {
        // The short delay lets scenes or popups started by the load steps appear before the wait
        // loops check for them.
        yield return new WaitForSeconds(0.5f);
        
        while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent || PopupManager.Instance.DoesPopupExist)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        
        // A second wait after a further 0.1 seconds catches a scene or popup that opened just as
        // the first wait ended.
        while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent || PopupManager.Instance.DoesPopupExist)
        {
            yield return null;
        }
        
        // Skipped if the player left the world map during the waits.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            string text = "";
            // Each injured character gets a separate message, because text is reassigned, not
            // appended, per character.
            foreach (BaseClass character in GuildManager.Instance.GetRoster(true))
            {
                IList<BodyPartInjuryTier> injuries = character.GetInjuries();
                if (injuries.Count > 0)
                {
                    bool showWarning = false;

                    text = character.CharacterInfo.FirstLastName + " needs to immediately seek treatment for their critical injuries. If you don't treat these injuries they will get worse. Some injuries can lead to death if left untreated.\n";
                    foreach (BodyPartInjuryTier injury in injuries)
                    {
                        // Injuries without a positive DaysUntilInjuryWorsens are left out. A
                        // character who has only such injuries gets no message.
                        if (injury.DaysUntilInjuryWorsens > 0)
                        {
                            showWarning = true;
                            // Days left is DaysUntilInjuryWorsens minus NumDaysInjured: 5 and 3
                            // give "2 days", and 4 and 3 give "1 day".
                            string days = injury.DaysUntilInjuryWorsens-injury.NumDaysInjured == 1 ? "1 day" : (injury.DaysUntilInjuryWorsens-injury.NumDaysInjured) + " days";
                            text += "\n" + injury.InjuryLabel + " : " + days + " left";
                        }
                    }

                    if (showWarning)
                    {
                        QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Critical Injuries", "", text, "Let's get them some help immediately.");
                        // Waits for this message to close, so messages for several characters
                        // appear one after another.
                        while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent || PopupManager.Instance.DoesPopupExist)
                        {
                            yield return null;
                        }                            
                    }
                }
            }
        }
    }

    public void ShowTownScreenUi(string city)
    {
        // Reuses the existing mTownScreen reference. Nothing is instantiated here.
        mTownScreen.SetCityId(city);
        mTownScreen.ShowHide(true);
    }

    public void ShowTownHubScreenUi(string city)
    {
        ShowTownHubScreenUi(city, true);
    }

    public void ShowTownHubScreenUi(string city, bool allowEntry)
    {
        // Each call instantiates a new hub under this canvas, and only the latest one is kept in
        // mTownHubScreen.
        mTownHubScreen = Instantiate(TownHubScreenPrefab, transform).GetComponent<TownHubScreen>();
        mTownHubScreen.SetCityId(city, allowEntry);
    }

    public void ShowFactionHubScreenUi(string faction)
    {
        // Runs as a coroutine because quest turn-ins wait on callbacks before the contract list is
        // shown.
        StartCoroutine(_factionHubQuestCheck(faction));
    }

    private IEnumerator _factionHubQuestCheck(string faction)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown faction key.
        WorldFactionDetails factionDetails = DynamicDataManager.Instance.WorldFactions[faction];
        factionDetails.UpdateQuests();
            
        // ToList builds a separate list, so turn-ins that change the guild's active quests do not
        // change what is walked here.
        List<CachedQuest> quests = GuildManager.Instance.GetAllActiveQuests().Where(d => d.TurnInLocation == factionDetails.UniqueId).ToList();
        while (quests.Count > 0)
        {
            bool continueOn = false;
            // Turn-ins run one at a time. Each one waits, checking every half second, until its
            // callback sets continueOn.
            GuildManager.Instance.TurnInQuest(quests[0], delegate()
            {
                continueOn = true;
            });
            while (!continueOn)
            {
                yield return new WaitForSeconds(.5f);
            }

            quests.RemoveAt(0);
        }
        
        if (factionDetails.Quests.Count > 0)
        {
            GenPop quests2 = PopupManager.Instance.SpawnGenPop(factionDetails.DisplayName + " Contracts", "", 808);
            quests2.SetListCellHeight(128f);
            quests2.ListSpacingY = 40f;
            quests2.MaxHeight = 580;
            foreach (Quest quest in factionDetails.Quests)
            {
                // Each button is given the quest's cached form plus the faction and popup it
                // belongs to.
                GameObject questButton = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/City/QuestContractButton.prefab"));
                questButton.GetComponent<QuestContractButton>().SetQuest(quest.CreateCachedQuest(), quest.QuestGiverLocation);
                questButton.GetComponent<QuestContractButton>().Faction = factionDetails;
                questButton.GetComponent<QuestContractButton>().Popup = quests2;
                quests2.AddCustomButton(questButton);
            }
            quests2.Show();
        }
        else
        {
            string text = "Welcome! I don't currently have any work for you but if you want to come back another time maybe we can find something for you.";
            GenPop transferPop = PopupManager.Instance.SpawnSimpleGenPop(factionDetails.DisplayName, text);
            transferPop.AddCloseButton();
            transferPop.Show();
        }
    }

    public void EnterCity(string cityId)
    {
        // Needs mTownHubScreen from ShowTownHubScreenUi. The hub is destroyed before the town
        // loads.
        Destroy(mTownHubScreen.gameObject);
        GameSceneManager.Instance.LoadTown(RealmSimManager.Instance.GetCityDetails(cityId));
    }

    public void ShowTravelPop(string city, TravelDestinationObj destinationNode)
    {
        string cityName = city;

        List<Vector3> path = WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().CurrentPath;
        float distance = 0;

        // With an empty path nothing is added, distance stays 0, and the trip counts as already
        // arrived.
        if (path.Count > 0)
        {
            // Steps 3 units at a time toward the node until it is within 20. From 0 toward a node
            // at 100, this adds 3, 6 and so on up to 81, then the node itself, for a total of 100.
            while (Vector3.Distance(path[path.Count - 1], destinationNode.transform.position) > 20)
            {
                Vector3 dirVector = destinationNode.transform.position - path[path.Count - 1];
                dirVector.Normalize();
                path.Add(path[path.Count - 1] + (dirVector * 3));
            }

            path.Add(destinationNode.transform.position);
        }


        Transform travelingRouteTempParent = GameObject.FindGameObjectWithTag("TempTravelPathVisual").transform;
        // Sums each segment's length and drops a marker on every fifth point (indices 0, 5, 10 and
        // so on). The final point never gets a marker.
        for (var i = 0; i < path.Count - 1; i++)
        {
            distance += Vector3.Distance(path[i], path[i + 1]);
            if (i % 5 == 0)
            {
                GameObject spot = Instantiate(TravelingPathPrefab, travelingRouteTempParent);
                spot.transform.position = path[i];
            }
        }

        // Within 15 units, the move completes at once with no confirmation.
        if (distance <= 15)
        {
            WorldInfo.Instance.UpdateCurrentDestinationNode(WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().Destination);
            WorldInfo.Instance.WorldMap.ArrivedAtDestination();
        }
        else
        {
            // Days are distance divided by the daily travel distance, rounded: 300 units at 100 a
            // day gives 3.
            int estimateTravelTimeInDays = Utility.RoundToInt(distance / GuildManager.Instance.Upgrades.GetDistanceWeCanTravelInDay());
            string description = I2.Loc.LocalizationManager.GetTranslation("tio_TravelTimeEstimate", estimateTravelTimeInDays.ToString(), cityName, true, 0, true);
            TravelConfirmPop travelConfirmPop = Instantiate(TravelConfirmPopPrefab, GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<TravelConfirmPop>();
            travelConfirmPop.SetTravelDestination(description, destinationNode);
            travelConfirmPop.Show();
        }

        WorldInfo.Instance.WorldMap.SetCameraPos(GuildManager.Instance.GuildWorldMapLocation, 0.5f);
    }

    public void ShowDungeonTravelPop(string dungeon, TravelDestinationObj destinationNode)
    {
        List<Vector3> path = WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().CurrentPath;
        
        // Set when the path is rebuilt from the guild position. The node is then appended after
        // the distance sum.
        bool showPlayerPos = false;
        
        if (path.Count > 0)
        {
            Vector3 dirVector = destinationNode.transform.position - path[path.Count - 1];
            dirVector.Normalize();

            // Exact vector equality: if the heading from the last path point to the node matches
            // the heading from the guild position, the path restarts from the guild's location
            // alone.
            if (dirVector == (destinationNode.transform.position - GuildManager.Instance.GuildWorldMapLocation).normalized)
            {
                path = new List<Vector3>();
                path.Add(GuildManager.Instance.GuildWorldMapLocation);
                showPlayerPos = true;
            }

            // Steps 14 units at a time. From 0 toward a node at 100 the points are 0, 14 and so on
            // up to 84, which is 16 away and ends the loop.
            while (Vector3.Distance(path[path.Count - 1], destinationNode.transform.position) > 20)
            {
                dirVector = destinationNode.transform.position - path[path.Count - 1];
                dirVector.Normalize();
                path.Add(path[path.Count - 1] + (dirVector * 14));
            }
        }

        Transform travelingRouteTempParent = GameObject.FindGameObjectWithTag("TempTravelPathVisual").transform;
        
        float distance = 0;
        for (var i = 0; i < path.Count - 1; i++)
        {
            distance += Vector3.Distance(path[i], path[i + 1]);
            if (i % 5 == 0)
            {
                GameObject spot = Instantiate(TravelingPathPrefab, travelingRouteTempParent);
                spot.transform.position = path[i];
            }
        }

        // Added after the distance sum, so this last leg (16 units in the example above) is left
        // out of the estimate. Without the flag the node is never added.
        if (showPlayerPos)
        {
            path.Add(destinationNode.transform.position);
        }

        WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().path.vectorPath = path;

        // While a scripted scene panel is open there is no arrival and no confirmation. Only the
        // path and the camera are updated.
        if (QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() == null)
        {
            if (distance <= 15)
            {
                WorldInfo.Instance.UpdateCurrentDestinationNode(WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().Destination);
                WorldInfo.Instance.WorldMap.ArrivedAtDestination();
            }
            else
            {
                int estimateTravelTimeInDays = Utility.RoundToInt(distance / GuildManager.Instance.Upgrades.GetDistanceWeCanTravelInDay());
                TravelConfirmPop travelConfirmPop = Instantiate(TravelConfirmPopPrefab, GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<TravelConfirmPop>();
                string description = I2.Loc.LocalizationManager.GetTranslation("tio_TravelTimeEstimate", estimateTravelTimeInDays.ToString(), dungeon, true, 0, true);
                travelConfirmPop.SetTravelDestination(description, destinationNode);
                travelConfirmPop.Show();
            }
        }

        WorldInfo.Instance.WorldMap.SetCameraPos(GuildManager.Instance.GuildWorldMapLocation);
    }

    public void UpdateUiInfo()
    {
        if (WorldInfoUi != null)
        {
            WorldInfoUi.UpdateUiInfo();
        }
    }

    public void OnStartSim()
    {
        if (WorldInfoUi != null)
        {
            WorldInfoUi.SpinWheelAnim();
            WorldInfoUi.UpdateUiInfo();
        }
    }
}
