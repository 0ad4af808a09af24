/*
 * Runs the world map scene: it indexes city, path and dungeon nodes at startup, routes camera and
 * hotkey input, and moves dungeon markers between an inactive and an active parent as quests gain
 * or lose locations. Quest placement (AssignDungeonToQuest, SpawnPointOfInterest) filters the
 * inactive dungeons by a location rule, drops those near existing dynamic markers, and picks one.
 * The pick is then either activated through SetDungeonActive or its position is used for a new
 * dynamic destination. The camera target lives in mCameraPos: input, FixedUpdate and tweens change
 * it, and PlaceCameraNow clamps and applies it, while the scourge and Dragate cinematics set
 * _animatingScourgeAttackCamera to lock the others out. Dynamic destinations are written by
 * SaveData and rebuilt by LoadData after the save file finishes loading, so the read order must
 * match the write order.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using TinyTween;
using TIO;
using TIO.Quests;
using Pathfinding;
using UnityEngine.Experimental.Rendering.Universal;
using DigitalRuby.AnimatedLineRenderer;

/// <summary>
/// Some methods reach this object's state through WorldInfo.Instance.WorldMap instead of this, so
/// that reference and this instance must be the same object for those paths to see the fields
/// changed here.
/// </summary>
public class WorldMap : InputHandlerBase
{
    [SerializeField]
    private GameObject DragonAttackPrefab = null;
    [SerializeField]
    public GameObject OffscreenIndicatorPrefab = null;
    [SerializeField]
    public GameObject DynamicDestinationNodePrefab = null;
    /// <summary>
    /// Parent of the dungeon markers not tied to any quest; a dungeon counts as inactive by being
    /// parented here, and every placement search scans only these children.
    /// </summary>
    [SerializeField]
    private GameObject mInactiveDungeons = null;
    /// <summary>
    /// Parent of dungeon markers currently shown for a quest; SetDungeonActive moves children in,
    /// while SetDungeonInactive and tryAndHideInactiveDungeons move them back.
    /// </summary>
    [SerializeField]
    private GameObject mActiveDungeons = null;

    private TravelDestinationObj CurrentNode;

    /// <summary>
    /// Keyed by the lowercased, trimmed GameObject name of each City-tagged object, as built in
    /// Awake.
    /// </summary>
    public IDictionary<string, TravelDestinationObj> CityNodes { get { return mCityNodes; } }
    /// <summary>
    /// Keyed by raw GameObject name and includes the inactive dungeon markers as well as the path
    /// nodes.
    /// </summary>
    public IDictionary<string, TravelDestinationObj> AllNodes { get { return mAllNodes; } }
    public bool IsTraveling { get; set; }

    private static Vector3 WORLD_MAP_CAMERA_LOC = new Vector3(1997,-929,-1000);
    private static float WORLD_MAP_CAMERA_SIZE = 1110;

    [SerializeField]
    public Light2D GlobalLight;
    [SerializeField]
    private Light2D PlayerLight;

    /// <summary>
    /// Path art switched on or off by EnableDungeonTravelPaths according to how close it is to a
    /// shown dungeon or dynamic destination.
    /// </summary>
    [SerializeField]
    private GameObject[] DungeonTravelPaths;

    [SerializeField]
    private GameObject DragateWallBroken;
    [SerializeField]
    private GameObject DragateNoLava1;
    [SerializeField]
    private GameObject DragateNoLava2;

    public bool IsLoaded = false;
    public Transform PathNodesParent;
    private string ShowTradeRoutesCityId = "";
    private Dictionary<string, TravelDestinationObj> mCityNodes = new Dictionary<string, TravelDestinationObj>();
    private Dictionary<string, TravelDestinationObj> mAllNodes = new Dictionary<string, TravelDestinationObj>();
    /// <summary>
    /// Runtime-created destinations: every CreateDestination call appends here, SaveData persists
    /// them, and placement searches avoid candidates near the ones that carry a special dungeon id.
    /// </summary>
    public List<DynamicTravelDestinationObj> DynamicTravelDestinationNodes = new List<DynamicTravelDestinationObj>();

    [SerializeField]
    private GameObject Borders;
    public bool FinishedSettingUpDungeons = false;
    public bool WorldMapIsLoaded = false;
    /// <summary>
    /// At most one of ShowBorders and ShowRegions is true after any call to their setters, because
    /// enabling either one switches the other off.
    /// </summary>
    public bool ShowBorders = false;
    public bool ShowRegions = false;
    /// <summary>
    /// Time.time of the last accepted arrival, which ArrivedAtDestination uses to ignore repeats
    /// within 0.1 seconds.
    /// </summary>
    private float TimeSinceLastArrival = 0;

    /// <summary>
    /// One drawn trade route: the world-space points it follows, the resource it carries, and the
    /// line object that draws it.
    /// </summary>
    private class ResourceTradePath
    {
        public List<Vector3> Path;
        public ResourceId Resource;
        public AnimatedLineRenderer AnimatedLine;
    }

    /// <summary>
    /// Routes currently drawn; FindTradeRoute appends to this list and ShowTradeRoutes destroys all
    /// of them.
    /// </summary>
    private List<ResourceTradePath> mTradeRoutes = new List<ResourceTradePath>();
    /// <summary>
    /// Resource stamped onto the next route that FindTradeRoute builds.
    /// </summary>
    private ResourceId mCurrentResourcePathSearching;

    public List<string> DestinationsAllowedTravel = new List<string>();


    /// <summary>
    /// Indexes the cities and nodes, hides and validates the dungeon markers, and then reports the
    /// world map segment as loaded. Factions are linked later by a coroutine, which waits for its
    /// own data segment.
    /// </summary>
    void Awake()
    {
        RealmSimManager.Instance.SetupWorldMap();

        // Places the player icon at the guild's stored world map position.
        WorldInfo.Instance.PlayerMapIconTransform.position = GuildManager.Instance.GuildWorldMapLocation;
        mCityNodes = new Dictionary<string, TravelDestinationObj>();
        foreach (GameObject ob in GameObject.FindGameObjectsWithTag("City"))
        {
            var stageObject = ob.GetComponent<CityStageObject>();
            stageObject.Name = stageObject.name;
            // The id is the lowercased, trimmed name. Two objects whose names differ only in case
            // or outer spaces share one key, and the later one replaces the earlier.
            stageObject.UniqueId = stageObject.Name.ToLowerInvariant().Trim();
            mCityNodes[stageObject.UniqueId] = stageObject;
        }

        mAllNodes = new Dictionary<string, TravelDestinationObj>();
        TravelDestinationObj[] nodes = PathNodesParent.GetComponentsInChildren<TravelDestinationObj>();
        for (int i = 0; i < nodes.Length; i++)
        {
            // Keys are raw GameObject names, so a dungeon added below with the same name as a path
            // node overwrites that node's entry.
            mAllNodes[nodes[i].gameObject.name] = nodes[i];
        }

        // Inactive dungeons are indexed too, so they can be found by name even while hidden.
        nodes = mInactiveDungeons.GetComponentsInChildren<TravelDestinationObj>();
        for (int i = 0; i < nodes.Length; i++)
        {
            mAllNodes[nodes[i].gameObject.name] = nodes[i];
        }

        List<string> locations = new List<string>();

        // Every inactive dungeon starts hidden. Each Location must be unique because quests store,
        // and later match, only that Location string. A repeat is logged, but both markers stay in
        // place.
        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
        {
            mInactiveDungeons.transform.GetChild(i).gameObject.SetActive(false);

            string loc = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>().Location;
            if (locations.Contains(loc))
            {
                Debug.LogError(mInactiveDungeons.transform.GetChild(i).name + " is using a DungeonLocationEnum already set : " + loc);
            }
            else
            {
                locations.Add(loc);
            }
        }

        // Started after the synchronous indexing; the coroutine polls for the factions segment
        // itself.
        StartCoroutine(_loadFactions());

        // Starts with borders hidden, which also sets ShowBorders to false.
        SetBordersVisibility(false);

        // Signalled only after the node dictionaries are filled, so anything waiting on this
        // segment finds them complete.
        DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldMapLoaded);
    }

    /// <summary>
    /// Polls once per frame until faction data is loaded, then links each Faction-tagged stage
    /// object and its data record in both directions. Each object's lowercased name (not trimmed,
    /// unlike city names) must be a key in WorldFactions.
    /// </summary>
    IEnumerator _loadFactions()
    {
        while (!DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.WorldFactionsLoaded))
        {
            yield return null;
        }
        foreach (GameObject ob in GameObject.FindGameObjectsWithTag("Faction"))
        {
            var stageObject = ob.GetComponent<WorldFactionStageObject>();
            stageObject.UniqueId = stageObject.name.ToLowerInvariant();
            stageObject.Data = DynamicDataManager.Instance.WorldFactions[stageObject.UniqueId];
            stageObject.Name = stageObject.Data.DisplayName;
            DynamicDataManager.Instance.WorldFactions[stageObject.UniqueId].StageObject = stageObject;
        }      
    }

    /// <summary>
    /// Hides all travel paths. When enabled is true, it then shows only those paths lying within
    /// 500 units (2D distance) of a shown dungeon or a dynamic destination. For example, a path at
    /// (1000, -800) is shown if a quest dungeon sits at (1300, -1100), about 424 units away.
    /// </summary>
    public void EnableDungeonTravelPaths(bool enabled) {
        // set the paths inactive
        for (int i = 0; i < DungeonTravelPaths.Length; i++)
        {
            DungeonTravelPaths[i].SetActive(false);
        }
        if (enabled) {
            List<Transform> dungeons = new List<Transform>();
            for (int i = 0; i < mActiveDungeons.transform.childCount; i++)
            {
                Transform trans = mActiveDungeons.transform.GetChild(i);
                DungeonTravelDestinationObj dungeon;
                // Children without a dungeon component are skipped.
                if (trans.TryGetComponent(out dungeon)) {
                    dungeons.Add(trans);
                }
            }

            for (int i = 0; i < DynamicTravelDestinationNodes.Count; i++)
            {
                dungeons.Add(DynamicTravelDestinationNodes[i].transform);
            }

            for (int i = 0; i < DungeonTravelPaths.Length; i++)
            {
                for (int j = 0; j < dungeons.Count; j++)
                {
                    if (Vector2.Distance(dungeons[j].transform.position, DungeonTravelPaths[i].transform.position) < 500)
                    {
                        DungeonTravelPaths[i].SetActive(true);
                        // One nearby destination is enough; the break moves on to the next path.
                        break;
                    }
                }
            }
        }
    }

    public void ToggleBorderVisibility()
    {
        SetBordersVisibility(!ShowBorders);
    }

    /// <summary>
    /// Turning borders on first clears the region fill; turning them off leaves the region fill as
    /// it is.
    /// </summary>
    public void SetBordersVisibility(bool vis)
    {
        if (vis)
        {
            SetFactionRegions(false);
        }

        ShowBorders = vis;
        // Only borders on active objects are found, because GetComponentsInChildren skips inactive
        // ones by default.
        RegionBorder[] borders = Borders.GetComponentsInChildren<RegionBorder>();
        foreach (var border in borders)
        {
            border.Art.enabled = ShowBorders;
        }
    }

    public void ToggleFactionRegions()
    {
        SetFactionRegions(!ShowRegions);
    }

    /// <summary>
    /// Colors each region border by the first faction whose cities include the border's city. It
    /// also toggles war visuals and shows the legend while regions are on.
    /// </summary>
    public void SetFactionRegions(bool vis)
    {
        if (vis)
        {
            SetBordersVisibility(false);
        }

        ShowRegions = vis;
        // Faction i takes colors[i]; faction 2, for example, fills blue, and the alpha is then
        // forced to 0.5.
        var colors = new List<Color>() { Color.magenta, Color.green, Color.blue, Color.yellow, Color.cyan, Color.white, Color.red, Color.gray, Color.black };

        RegionBorder[] borders = Borders.GetComponentsInChildren<RegionBorder>();

        foreach (var border in borders)
        {
            // A border whose city belongs to no faction keeps index 0 and is drawn in the first
            // faction's color.
            int factionIndex = 0;
            for (int i = 0; i < SimHouseDataManager.Instance.Factions.Count; i++)
            {
                if (SimHouseDataManager.Instance.Factions[i].GetCitiesInFaction().Contains(border.City))
                {
                    factionIndex = i;
                    break;
                }
            }

            border.ArtFill.gameObject.SetActive(ShowRegions);
            if (ShowRegions)
            {
                border.ArtFill.color = colors[factionIndex];
                // Alpha is replaced after the color is set, because the palette colors are fully
                // opaque.
                border.ArtFill.color = new Color(border.ArtFill.color.r, border.ArtFill.color.g, border.ArtFill.color.b, 0.5f);
            }
        }

        // War visuals follow the requested value directly for every active war.
        foreach (var war in RealmSimManager.Instance.ActiveWars)
        {
            war.ToggleWarVisuals(vis);
        }

        // Looks the canvas up by tag on each call; the legend's text is refreshed only while the
        // legend is being shown.
        var legend = GameObject.FindGameObjectWithTag("WorldMapCanvas").GetComponent<WorldMapCanvasUi>().HouseMapLegend;
        legend.gameObject.SetActive(ShowRegions);
        if (ShowRegions)
        {
            legend.UpdateText();
        }
    }

    public void StartSim()
    {
        RegionBorder[] borders = Borders.GetComponentsInChildren<RegionBorder>();
        foreach (var border in borders)
        {
            border.OnSimStart();
        }
    }

    /// <summary>
    /// Clearing IsLoaded makes the next OnEnableRoutine refresh the quest dungeon markers again.
    /// </summary>
    protected override void OnDisable()
    {
        IsLoaded = false;

        base.OnDisable();
    }

    /// <summary>
    /// Registers this handler for six actions; the routine started afterwards does its work one
    /// frame later.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        Inputs.Add(TioInputManager.Instance.RegisterInput("Move Camera", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ToggleBorders", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Begin Camping", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Open Quest Journal", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("StopSim", HandleInput, this));

        StartCoroutine(OnEnableRoutine());
    }

    /// <summary>
    /// Waits 0.15 seconds, moves every shown dungeon back to the inactive parent, and then re-shows
    /// a dungeon for each active quest that has a location. The two stages are wrapped separately,
    /// so a failure while hiding still lets the quest markers be restored.
    /// </summary>
    private IEnumerator tryAndHideInactiveDungeons()
    {
        yield return new WaitForSeconds(0.15f);
        try
        {
            // Dungeons are collected into a list first. Reparenting removes children from
            // mActiveDungeons, which would shift the indexes a direct GetChild loop relies on and
            // skip markers.
            List<GameObject> dungeonObjects = new List<GameObject>();
            for (int i = 0; i < mActiveDungeons.transform.childCount; i++)
            {
                Transform t = mActiveDungeons.transform.GetChild(i);
                DungeonTravelDestinationObj dungeon;
                if (t.TryGetComponent(out dungeon))
                {
                    dungeonObjects.Add(t.gameObject);
                }
            }

            for (int i = 0; i < dungeonObjects.Count; i++)
            {
                Transform t = dungeonObjects[i].transform;
                DungeonTravelDestinationObj dungeon;
                if (t.TryGetComponent(out dungeon))
                {
                    // The marker's own state is reset before it is reparented and its GameObject
                    // turned off.
                    dungeon.SetAsInactive();
                    t.SetParent(mInactiveDungeons.transform);
                    t.gameObject.SetActive(false);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Had an issue setting the dungeon hidden " + e.Message);
        }
        try
        {
            foreach (CachedQuest quest in GuildManager.Instance.GetAllActiveQuests())
            {
                // Quests that have no location, or that are not ACTIVE, stay hidden.
                if (quest.HasLocation && quest.CurrentQuestState == QuestState.ACTIVE)
                {
                    SetDungeonActive(quest);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Had an issue setting the dungeons with quests to be visible " + e.Message);
        }
    }

    /// <summary>
    /// Runs the hide-and-restore pass as a coroutine on this object.
    /// </summary>
    public void UpdateActiveQuestDungeonLocationsIfNeedBe()
    {
        StartCoroutine(tryAndHideInactiveDungeons());
    }

    /// <summary>
    /// Waits one frame, refreshes the dungeon markers unless the map is already loaded, matches
    /// city lights to the global light, and then places the camera on the guild's position.
    /// </summary>
    private IEnumerator OnEnableRoutine()
    {
        yield return null;

        if (!IsLoaded)
        {
            UpdateActiveQuestDungeonLocationsIfNeedBe(); 
        }

        if (GlobalLight != null)
        {
            // Lights are on whenever the global light is dimmer than full: intensity 0.6 turns
            // them on, while 1 turns them off.
            SetCityLights(GlobalLight.intensity < 1);
        }

        // The camera passes through PlaceCameraNow, so the guild position is clamped to the map
        // bounds before it is used.
        mCameraPos = GuildManager.Instance.GuildWorldMapLocation;
        PlaceCameraNow();
        IsLoaded = true;
    }

    /// <summary>
    /// Returns true only when the map is not yet loaded, or when StopSim actually stops a running
    /// simulation; every other path returns false. Edge scrolling is checked on every call,
    /// whatever the action.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (!WorldMapIsLoaded)
        {
            return true;
        }

        // Edge scrolling needs all of the following: simulation stopped, map camera enabled,
        // focused window, no scourge cinematic, not inside a city, a nonzero window-focus option,
        // and full screen.
        if (!WorldInfo.Instance.IsSimRunning && ConsoleInitializer.WorldmapCameraEnabled && Application.isFocused && !WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera && !CityViewerController.Instance.IsInCity && GlobalPrefabs.Instance.SystemOptions.RequireWindowFocus != 0 && Screen.fullScreen)
        {
            // The mouse must be within 5 pixels of an edge and no more than 30 pixels past it.
            // With a speed factor of 1, CamSpeed is 2, so the camera moves 2 * 100 = 200 units per
            // second.
            float edge_dist = 5f;
            Vector2 mouse = Mouse.current.position.ReadValue();
            float CamSpeed = 2 * GlobalPrefabs.Instance.SystemOptions.GetCameraSpeedWorldUsable();
            // The horizontal and vertical checks are independent, so a corner scrolls diagonally.
            if (mouse.x > Screen.width - edge_dist && mouse.x < Screen.width + 30)
            {
                mCameraPos += CamSpeed * (new Vector3(100, 0f, 0)) * (Time.deltaTime);
            }
            else if (mouse.x < edge_dist && mouse.x > -30)
            {
                mCameraPos += CamSpeed * (new Vector3(-100, 0f, 0)) * (Time.deltaTime);
            }

            if (mouse.y > Screen.height - edge_dist && mouse.y < Screen.height + 30)
            {
                mCameraPos += CamSpeed * (new Vector3(0, 100f, 0)) * (Time.deltaTime);
            }
            else if (mouse.y < edge_dist && mouse.y > -30)
            {
                mCameraPos += CamSpeed * (new Vector3(0, -100f, 0)) * (Time.deltaTime);
            }
        }

        switch (action)
        {
            case "Open Quest Journal":
                if (inputValue.AsBool) {
                    SystemsManager.Instance.ShowHideQuestJournal();
                }
                return false;
            case "ToggleBorders":
                // Reads the action's current value from the input manager rather than from
                // inputValue. Each press cycles through none, then borders, then regions, then
                // none again.
                if (TioInputManager.Instance.HandleInput("ToggleBorders").AsBool)
                {
                    if (!ShowBorders && !ShowRegions)
                    {
                        SetBordersVisibility(true);
                    }
                    else if (ShowBorders && !ShowRegions)
                    {
                        SetBordersVisibility(false);
                        SetFactionRegions(true);
                    }
                    else
                    {
                        SetFactionRegions(false);
                    }
                }
                return false;
            case "Move Camera":
                // Manual camera movement is ignored while the simulation runs or a scourge
                // cinematic plays, because FixedUpdate or the cinematic is moving mCameraPos then.
                if (WorldInfo.Instance.IsSimRunning || WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera || !ConsoleInitializer.WorldmapCameraEnabled) {
                    return false;
                }
                float CamSpeed = 2 * GlobalPrefabs.Instance.SystemOptions.GetCameraSpeedWorldUsable();
                Vector2 v = inputValue.AsVector2;
                // Unlike edge scrolling, there is no factor of 100 here: an input of (1, 0) at
                // speed factor 1 moves the camera 2 * Time.deltaTime units right.
                mCameraPos += (CamSpeed * new Vector3(v.x, v.y, 0) * Time.deltaTime);
                return false;
            case "Begin Camping":
                if (inputValue.AsBool)
                {
                    WorldInfo.Instance.StartCamping();
                }
                return false;
            case "StopSim":
                if (inputValue.AsBool)
                {
                    if (WorldInfo.Instance.IsSimRunning)
                    {
                        WorldInfo.Instance.StopSim();
                        // Only a stop that actually happened returns true; pressing StopSim while
                        // idle falls through to false.
                        return true;
                    }
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Spawns a dynamic destination under this object and records it in
    /// DynamicTravelDestinationNodes. Whether it shows as a quest dungeon or as an event marker
    /// depends on QuestAndDialogueLoader.Instance.cachedQuestForCommand at call time. Callers
    /// therefore set or clear that field first, as _finishLoadAfterLoaded does. An expirationDate
    /// of -1 is the default.
    /// </summary>
    public DynamicTravelDestinationObj CreateDestination(Vector3 position, string eventName, string id, bool destroyOnArrival, string metaData, int expirationDate = -1, string customLabel="",string customMarkerArt="", string questId="")
    {
        // Instantiated at the origin and then placed by localPosition, so position is taken
        // relative to this object's transform.
        GameObject gob = Instantiate(DynamicDestinationNodePrefab, Vector3.zero, Quaternion.identity, transform);
        gob.transform.localPosition = position;
        var otherDestination = gob.GetComponent<DynamicTravelDestinationObj>();
        otherDestination.DestroyOnArrival = destroyOnArrival;
        otherDestination.EventToPlayOnArrival = eventName;
        otherDestination.Id = id;
        otherDestination.MetaData = metaData;
        otherDestination.ExpirationDate = expirationDate;
        otherDestination.QuestNodeName = questId;
        if (QuestAndDialogueLoader.Instance.cachedQuestForCommand != null)
        {
            otherDestination.ShowDungeon(QuestAndDialogueLoader.Instance.cachedQuestForCommand);
        }
        else
        {
            otherDestination.ShowEvent(customLabel, customMarkerArt);
        }

        // An empty label keeps whatever name the prefab or ShowEvent gave the destination.
        if (customLabel != "")
        {
            otherDestination.Name = customLabel;
        }
        DynamicTravelDestinationNodes.Add(otherDestination);
        return otherDestination;
    }

    /// <summary>
    /// Picks a random inactive dungeon that matches the location rule and spawns a dynamic
    /// destination at its position; the dungeon marker itself stays hidden. The destination's id is
    /// the event name plus "_ID", and it is flagged to be destroyed on arrival. It expires
    /// daysToLast days from today: on day 120 with daysToLast 5, it expires on day 125.
    /// </summary>
    public void SpawnPointOfInterest(string scriptedEvent, FindDungeonLocation loc, int daysToLast, string label, string customArt, string questId)
    {
        List<Transform> inacativeDungeons = new List<Transform>();
        switch (loc)
        {
            // Any kingdom marked visible qualifies. Dungeons inside cities and special dungeons
            // are excluded by every random rule in this switch.
            case FindDungeonLocation.TOTAL_RANDOM:
                for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                {
                    DungeonTravelDestinationObj dungeon;
                    if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && RealmSimManager.Instance.GetKingdom(dungeon.Region).IsVisible && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                    {
                        inacativeDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                    }
                }
                break;
            // Restricts candidates to the current kingdom, minus the dungeons whose closest city
            // is the current city.
            case FindDungeonLocation.RANDOM_IN_REGION_NOT_CURRENT_COUNTY:
                string kingdom = GuildManager.Instance.GetCurrentKingdom().IdName;
                CityDetails currentCity = GuildManager.Instance.GetCurrentCity();
                for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                {
                    DungeonTravelDestinationObj dungeon;
                    if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.Region == kingdom && dungeon.IsInCity == false && dungeon.ClosestCity != currentCity.UniqueId && dungeon.SpecialDungeonId == "")
                    {
                        inacativeDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                    }
                }

                break;
            case FindDungeonLocation.RANDOM_IN_REGION:
                string kingdomr = GuildManager.Instance.GetCurrentKingdom().IdName;
                for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                {
                    DungeonTravelDestinationObj dungeon;
                    if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.Region == kingdomr && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                    {
                        inacativeDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                    }
                }
                break;
            // Both rules take any non-city, non-special dungeon whose closest city is the current
            // city; no distance ordering is applied.
            case FindDungeonLocation.CLOSEST_AVAILABLE:
            case FindDungeonLocation.RANDOM_IN_COUNTY:
                CityDetails currentCityr = GuildManager.Instance.GetCurrentCity();
                for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                {
                    DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                    if (dungeon.ClosestCity == currentCityr.UniqueId && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                    {
                        inacativeDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                    }
                }
                break;
            case FindDungeonLocation.WEALDEN_1:
            case FindDungeonLocation.WEALDEN_2:
            case FindDungeonLocation.WEALDEN_3:
            case FindDungeonLocation.WEALDEN_4:
            case FindDungeonLocation.WEALDEN_5:
                // The digit after the underscore selects the special dungeon, so WEALDEN_3 matches
                // SpecialDungeonId "WEALDEN_3". Only the first match is kept.
                int wealden = int.Parse(loc.ToString().Split('_')[1]);
                for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                {
                    DungeonTravelDestinationObj dungeon;
                    if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.SpecialDungeonId == "WEALDEN_" + wealden)
                    {
                        inacativeDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                        break;
                    }
                }
                break;
        }
        // Candidates near dynamic destinations that carry a special dungeon id are dropped before
        // the random pick.
        RemoveDungeonsCloseToDynamicEvents(inacativeDungeons);

        // Random.Range with int arguments excludes the upper bound, so every index from 0 to Count
        // - 1 can be chosen.
        var picked = inacativeDungeons[UnityEngine.Random.Range(0, inacativeDungeons.Count)];
        CreateDestination(picked.position, scriptedEvent, scriptedEvent + "_ID", true, "", WorldInfo.Instance.CurrentDaySinceStartOfTime + daysToLast, label, customArt, questId);
    }

    /// <summary>
    /// Removes, in place, each candidate lying within 150 units (2D) of a dynamic destination whose
    /// SpecialDungeonId is not empty; destinations without one do not block anything. The i-- after
    /// RemoveAt keeps the loop on the element that slid into the removed slot.
    /// </summary>
    private void RemoveDungeonsCloseToDynamicEvents(List<Transform> dungeons)
    {
        for (int i = 0; i < dungeons.Count; i++)
        {
            for (int j = 0; j < DynamicTravelDestinationNodes.Count; j++)
            {
                if (Vector2.Distance(DynamicTravelDestinationNodes[j].transform.position, dungeons[i].position) < 150
                    && DynamicTravelDestinationNodes[j].SpecialDungeonId != "")
                {
                    dungeons.RemoveAt(i--);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Uses the same county filter as SpawnPointOfInterest's county rules, already thinned by
    /// RemoveDungeonsCloseToDynamicEvents, and serves as a fallback pool for quest placement.
    /// </summary>
    private List<Transform> GetDungeonsInCounty()
    {
        List<Transform> transforms = new List<Transform>();
        CityDetails curCity = GuildManager.Instance.GetCurrentCity();
        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
        {
            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
            if (dungeon.ClosestCity == curCity.UniqueId && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
            {
                transforms.Add(mInactiveDungeons.transform.GetChild(i));
            }
        }
        RemoveDungeonsCloseToDynamicEvents(transforms);
        return transforms;
    }

    /// <summary>
    /// For an ACTIVE quest, applies each qualifier in order, most of them setting HasLocation and
    /// DungeonLocation from a random candidate, and finally shows the chosen dungeon through
    /// SetDungeonActive. possibleDungeons is shared by all qualifiers. Candidates gathered by an
    /// earlier one, such as IN_CITY, therefore stay in the pool for later ones, and a later
    /// assignment overwrites an earlier DungeonLocation.
    /// </summary>
    public void AssignDungeonToQuest(CachedQuest quest)
    {
        List<Transform> possibleDungeons = new List<Transform>();
        if (quest.CurrentQuestState == QuestState.ACTIVE)
        {
            foreach (FindDungeonLocation qualifier in quest.FindDungeonQualifiers)
            {
                switch (qualifier)
                {
                    // NONE marks the quest as located without choosing a dungeon, keeping whatever
                    // DungeonLocation it already holds.
                    case FindDungeonLocation.NONE:
                        quest.HasLocation = true;
                        break;
                    case FindDungeonLocation.SCOURGE_CITY:
                        Debug.Log("world state = " + RealmSimManager.Instance.ScourgeDragonManager.WorldState);
                        // During void breaches with a city under siege, the dungeon goes near that
                        // city; otherwise it goes near the guild's current city.
                        CityDetails currentCity = RealmSimManager.Instance.ScourgeDragonManager.WorldState == ScourgeWorldState.VoidBreaches && RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege != null ? RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege : GuildManager.Instance.GetCurrentCity();
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.ClosestCity == currentCity.UniqueId && dungeon.IsInCity && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        // With no in-city dungeon available, it falls back to the non-city
                        // dungeons of the guild's current city. That city may differ from the
                        // besieged one.
                        if (possibleDungeons.Count == 0)
                        {
                            possibleDungeons.AddRange(GetDungeonsInCounty());
                        }
                        // The catch logs the index error that an empty pool raises when picking.
                        try
                        {
                            quest.HasLocation = true;
                            quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("cant find a place to put dungeon " + e.Message);
                        }
                        break;
                    // IN_CITY only gathers in-city candidates and assigns nothing itself, so a
                    // later qualifier such as CLOSEST_AVAILABLE chooses among them.
                    case FindDungeonLocation.IN_CITY:

                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            if (mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>().IsInCity)
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        break;
                    case FindDungeonLocation.RIVAL_HOUSE:
                        // The target is the seat city of the house returned by
                        // GetHouseWithLowestRep(true) on the current city's ruler. Closest-city
                        // ids are compared case-insensitively.
                        string wantedhouse = GuildManager.Instance.GetCurrentCity().Ruler.GetHouseWithLowestRep(true).Seat.UniqueId;
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.ClosestCity.ToLowerInvariant() == wantedhouse.ToLowerInvariant() && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.CAMPAIGN_WAR_HOUSE:
                        // The house id comes from a quest variable. If no house matches, a random
                        // city's ruler is used instead, and one of that house's cities is chosen
                        // at random as the target.
                        string warHouse = TIO.Quests.QuestAndDialogueLoader.Instance.VariableStorage.GetValue("$CampaignBSWarHouseHighRep").AsString;
                        SimRulingHouse faction = RealmSimManager.Instance.GetHouse(warHouse);
                        if (faction == null)
                        {
                            Debug.LogError("couldnt find House " + warHouse);
                            faction = RealmSimManager.Instance.GetRandomCity(true, true, true).Ruler;
                        }
                        List<CityDetails> betraylCities = new List<CityDetails>(faction.GetCities());
                        string wantedWarHouse = betraylCities[UnityEngine.Random.Range(0, betraylCities.Count)].UniqueId;
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.ClosestCity.ToLowerInvariant() == wantedWarHouse.ToLowerInvariant() && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.WEALDEN_1:
                    case FindDungeonLocation.WEALDEN_2:
                    case FindDungeonLocation.WEALDEN_3:
                    case FindDungeonLocation.WEALDEN_4:
                    case FindDungeonLocation.WEALDEN_5:
                        // Uses the same numbering rule as in SpawnPointOfInterest; the first
                        // matching dungeon is assigned and the loop stops.
                        int wealden = int.Parse(qualifier.ToString().Split('_')[1]);
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon;
                            if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.SpecialDungeonId == "WEALDEN_" + wealden)
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                                quest.HasLocation = true;
                                quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                                break;
                            }
                        }
                        break;
                    // Assigns the first inactive dungeon whose SpecialDungeonId is BlackSkullFort.
                    case FindDungeonLocation.BLACK_SKULL_FORT:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon;
                            if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.SpecialDungeonId == "BlackSkullFort")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                                quest.HasLocation = true;
                                quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                                break;
                            }
                        }
                        break;
                    case FindDungeonLocation.RANDOM_IN_REGION_NOT_CURRENT_COUNTY:
                        string kingdom = GuildManager.Instance.GetCurrentKingdom().IdName;
                        CityDetails currentCityr = GuildManager.Instance.GetCurrentCity();
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon;
                            if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.Region == kingdom && dungeon.IsInCity == false && dungeon.ClosestCity != currentCityr.UniqueId && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    // Unlike most loops here, this one logs children that lack a dungeon component
                    // instead of skipping them silently.
                    case FindDungeonLocation.TOTAL_RANDOM:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon;
                            if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon))
                            {
                                if (RealmSimManager.Instance.GetKingdom(dungeon.Region).IsVisible && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                                {
                                    possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                                }

                            }
                            else
                            {
                                Debug.Log("Found a dungeon without a travel destination object");
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.RANDOM_IN_REGION:
                        Debug.Log("looking for random dungeon");
                        string kingdomr = GuildManager.Instance.GetCurrentKingdom().IdName;
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon;
                            if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon))
                            {
                                if (dungeon.Region == kingdomr && dungeon.IsInCity == false && dungeon.SpecialDungeonId == "")
                                {
                                    possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                                }
                            }
                            else
                            {
                                Debug.Log("Found a dungeon without a travel destination object");
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        Debug.Log("potential dungeons " + possibleDungeons.Count);
                        // An empty pool switches the quest to CLOSEST_AVAILABLE and re-runs
                        // placement. The foreach keeps walking the original list because the
                        // property now points at a new one, and SetDungeonActive then runs in both
                        // the inner and the outer call.
                        if (possibleDungeons.Count == 0)
                        {
                            quest.FindDungeonQualifiers = new List<FindDungeonLocation>();
                            quest.FindDungeonQualifiers.Add(FindDungeonLocation.CLOSEST_AVAILABLE);
                            AssignDungeonToQuest(quest);
                        }
                        else
                        {
                            quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                            quest.HasLocation = true;
                            Debug.Log("dungeon assigned");
                        }
                        break;
                    // The catch logs the error that an empty county pool raises when picking.
                    case FindDungeonLocation.RANDOM_IN_COUNTY:
                        possibleDungeons.AddRange(GetDungeonsInCounty());
                        try
                        {
                            quest.HasLocation = true;
                            quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("cant find a place to put dungeon " + e.Message);
                        }
                        break;
                    // With an empty pool, it cycles in turn through the current city's generic
                    // dungeons using the city's LastLocalDungeonIndexAccessed. With a pool left by
                    // earlier qualifiers, it takes the first candidate near the current city, or
                    // failing that the first candidate.
                    case FindDungeonLocation.CLOSEST_AVAILABLE:
                        GameObject chosenDungeon = null;
                        CityDetails curCity = GuildManager.Instance.GetCurrentCity();
                        if (possibleDungeons.Count == 0)
                        {
                            for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                            {
                                DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                                if (dungeon.ClosestCity == curCity.UniqueId && dungeon.IsGeneric && dungeon.SpecialDungeonId == "")
                                {
                                    possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                                }
                            }
                            RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                            if (possibleDungeons.Count > 0)
                            {
                                // Round robin example: with 3 candidates and a stored index of 3,
                                // the index resets to 0, dungeon 0 is chosen, and 1 is stored for
                                // the next call. The reset also keeps the index in range when the
                                // candidate count shrinks.
                                if (curCity.LastLocalDungeonIndexAccessed >= possibleDungeons.Count)
                                {
                                    curCity.LastLocalDungeonIndexAccessed = 0;
                                }
                                chosenDungeon = possibleDungeons[curCity.LastLocalDungeonIndexAccessed++].gameObject;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < possibleDungeons.Count; i++)
                            {
                                DungeonTravelDestinationObj dungeon = possibleDungeons[i].GetComponent<DungeonTravelDestinationObj>();
                                if (dungeon.ClosestCity == curCity.UniqueId && dungeon.SpecialDungeonId == "")
                                {
                                    chosenDungeon = possibleDungeons[i].gameObject;
                                    break;
                                }
                            }
                            if (chosenDungeon == null)
                            {
                                // just to error proof it in case something goes wrong
                                chosenDungeon = possibleDungeons[0].gameObject;
                            }
                        }

                        // The quest is left without a location when no generic dungeon exists near
                        // the current city.
                        if (chosenDungeon == null)
                        {
                            quest.HasLocation = false;
                        }
                        else
                        {
                            quest.HasLocation = true;
                            quest.DungeonLocation = chosenDungeon.GetComponent<DungeonTravelDestinationObj>().Location;
                        }
                        break;
                    // Terrain rules consider every non-special inactive dungeon of that terrain,
                    // including dungeons in cities and in any kingdom.
                    case FindDungeonLocation.TERRAIN_SNOW:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.Terrain == WorldMapTerrainType.Snow && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.TERRAIN_SAND:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.Terrain == WorldMapTerrainType.Sand && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.TERRAIN_MARSH:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.Terrain == WorldMapTerrainType.Marsh && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                    case FindDungeonLocation.TERRAIN_GRASS:
                        for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
                        {
                            DungeonTravelDestinationObj dungeon = mInactiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                            if (dungeon.Terrain == WorldMapTerrainType.Grass && dungeon.SpecialDungeonId == "")
                            {
                                possibleDungeons.Add(mInactiveDungeons.transform.GetChild(i));
                            }
                        }
                        RemoveDungeonsCloseToDynamicEvents(possibleDungeons);
                        quest.HasLocation = true;
                        quest.DungeonLocation = possibleDungeons[UnityEngine.Random.Range(0, possibleDungeons.Count)].GetComponent<DungeonTravelDestinationObj>().Location;
                        break;
                }
            }
        }
        // Runs even for quests that are not ACTIVE; SetDungeonActive checks the state itself and
        // ignores those.
        SetDungeonActive(quest);
    }

    public TravelDestinationObj GetCurrentTravelNode()
    {
        return CurrentNode;
    }

    /// <summary>
    /// If a travel target is set and a city with that id lies within 15 units of the guild's
    /// position, the stop counts as an arrival. In every case the target is then cleared, the
    /// icon's pathing stops, and IsTraveling becomes false.
    /// </summary>
    public void StopWorldMapTravel()
    {
        if (WorldInfo.Instance.CurrentlyTravelingTo != null && WorldInfo.Instance.CurrentlyTravelingTo != "")
        {
            List<TravelDestinationObj> cities = GetCitiesWithinRange(GuildManager.Instance.GuildWorldMapLocation, 15);

            foreach (var city in cities)
            {
                // City ids are lowercase, so the target is lowercased before comparison.
                if (city.UniqueId == WorldInfo.Instance.CurrentlyTravelingTo.ToLowerInvariant())
                {
                    WorldInfo.Instance.WorldMap.ArrivedAtDestination();
                    break;
                }
            }
        }

        WorldInfo.Instance.CurrentlyTravelingTo = "";
        WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().canMove = false;
        IsTraveling = false;
    }

    /// <summary>
    /// Stops the simulation, enters the destination node, clears it, and then autosaves unless a
    /// scripted scene panel is open.
    /// </summary>
    public void ArrivedAtDestination()
    {
        // For example, calls at Time.time 10.00 and 10.05 run only once, while a further call at
        // 10.20 runs again.
        if (Time.time - TimeSinceLastArrival > 0.1f)  //just to stop multiple instances when arriving at nodes that gave the player multiple quests
        {
            TimeSinceLastArrival = Time.time;

            WorldInfo.Instance.StopSim();
            // When WorldInfo has no destination node, the pathing agent's destination fills it in
            // before the node is entered.
            if (WorldInfo.Instance.DestinationNode == null)
            {
                WorldInfo.Instance.UpdateCurrentDestinationNode(WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().Destination);
            }

            GuildManager.Instance.DestinationNode = WorldInfo.Instance.DestinationNode;
            GuildManager.Instance.DestinationNode.AttemptToEnter();
            WorldInfo.Instance.ClearDestination();

            if (TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() == null)
            {
                SaveLoadManager.Instance.DoAutoSave(false);
            }
        }
    }

    /// <summary>
    /// Stores the city id and destroys every drawn route line, emptying mTradeRoutes. RemoveAt(i--)
    /// keeps the index at 0, so each pass removes the next remaining route.
    /// </summary>
    public void ShowTradeRoutes(string cityid)
    {
        ShowTradeRoutesCityId = cityid;
        for (int i = 0; i < mTradeRoutes.Count; i++) {
            mTradeRoutes[i].AnimatedLine.Reset();
            Destroy(mTradeRoutes[i].AnimatedLine.gameObject);
            mTradeRoutes.RemoveAt(i--);
        }
    }

    void DrawActiveTradeRoutes()
    {
    }

    /// <summary>
    /// Returns the scene nodes of simulation cities within range of pos (inclusive, 2D). Cities
    /// without a City-tagged node are skipped, so the result can be empty.
    /// </summary>
    private List<TravelDestinationObj> GetCitiesWithinRange(Vector2 pos, float range)
    {
            List<TravelDestinationObj> result = new List<TravelDestinationObj>();
            IList<CityDetails> cities = RealmSimManager.Instance.GetCities();
            for (int i = 0; i < cities.Count; i++)
            {
            if (mCityNodes.ContainsKey(cities[i].UniqueId) && Vector2.Distance(pos, mCityNodes[cities[i].UniqueId].transform.position) <= range)
                {
                    result.Add(mCityNodes[cities[i].UniqueId]);
                }
            }
            return result;

    }

    /// <summary>
    /// For an ACTIVE quest, moves the first inactive dungeon whose Location equals the quest's
    /// DungeonLocation to the active parent, tags it with the quest node name, and shows it.
    /// Nothing happens if no inactive dungeon matches, for example when that dungeon is already
    /// shown.
    /// </summary>
    public void SetDungeonActive(CachedQuest quest)
    {
        if (quest != null && quest.CurrentQuestState == QuestState.ACTIVE)
        {
            string loc = quest.DungeonLocation;
            string questId = quest.Quest.NodeName;
            for (int i = 0; i < mInactiveDungeons.transform.childCount; i++)
            {
                DungeonTravelDestinationObj dungeon;
                if (mInactiveDungeons.transform.GetChild(i).TryGetComponent(out dungeon) && dungeon.Location == loc)
                {
                    dungeon.QuestNodeName = questId;
                    dungeon.transform.SetParent(mActiveDungeons.transform);
                    dungeon.ShowDungeon(quest);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reverses SetDungeonActive for the first shown dungeon tagged with questNodeName: it resets
    /// the dungeon, clears the tag, reparents it to the inactive parent, and hides it. The break
    /// matters, because reparenting shifts the child indexes.
    /// </summary>
    public void SetDungeonInactive(string questNodeName)
    {
        for (int i = 0; i < mActiveDungeons.transform.childCount; i++)
        {
            DungeonTravelDestinationObj dungeon = mActiveDungeons.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
            if (dungeon != null && dungeon.QuestNodeName == questNodeName)
            {
                dungeon.SetAsInactive();
                dungeon.QuestNodeName = "";
                dungeon.transform.SetParent(mInactiveDungeons.transform);
                dungeon.gameObject.SetActive(false);
                break;
            }
        }
    }
    private void Update()
    {
    }

    /// <summary>
    /// Handles pathfinding completion. It unsubscribes itself first, so each subscription yields
    /// exactly one route, then copies the path found by the AStarPathStart agent and draws it with
    /// a new animated line.
    /// </summary>
    private void FindTradeRoute()
    {
        EventManager.Instance.OnPathfindingComplete -= FindTradeRoute;
        var line = Instantiate(Loader.Instance.LoadAsset("Prefabs/Utility/AnimatedLineRenderer.prefab"), Vector3.zero, Quaternion.identity).GetComponent<AnimatedLineRenderer>();

        var nodes = new List<Vector3>(GameObject.Find("AStarPathStart").GetComponent<AIPath2DWorldMapPlayer>().CurrentPath);
        ResourceTradePath path = new ResourceTradePath();
        path.Resource = mCurrentResourcePathSearching;

        for (int i = 0; i < nodes.Count; i++)
        {
            // Each new route is lifted 5 units per existing route so overlapping routes stay
            // apart: with two routes already drawn, the third is drawn 10 units higher.
            nodes[i] = nodes[i] + new Vector3(0, 5 * mTradeRoutes.Count, 0);
            line.Enqueue(nodes[i]);
        }

        path.Path = nodes;
        path.AnimatedLine = line;
        mTradeRoutes.Add(path);
    }

    /// <summary>
    /// Target camera position. Writers set it freely, and PlaceCameraNow clamps it and hands it to
    /// CameraAnimManager.
    /// </summary>
    public Vector3 mCameraPos = Vector3.zero;

    /// <summary>
    /// A speed of 0 snaps the camera; any other value is passed to the tween as its duration.
    /// </summary>
    public void SetCameraPos(Vector3 camPos, float speed)
    {
        if (speed == 0)
        {
            mCameraPos = camPos;
        }
        else
        {
            StartCoroutine(_setCamPosTween(camPos, speed, ScaleFuncs.Linear));
        }
    }

    /// <summary>
    /// Clearing isCamAnimating and yielding a frame makes any tween loop already running here exit
    /// before the new one starts. The new tween then begins from the current mCameraPos.
    /// </summary>
    IEnumerator _setCamPosTween(Vector3 pos, float speed, ScaleFunc scaleFunc)
    {
        isCamAnimating = false;
        yield return null;

        isCamAnimating = true;
        var tween = new Vector3Tween();
        tween.Start(mCameraPos, pos, speed, scaleFunc);
        while (tween.State == TweenState.Running && isCamAnimating)
        {
            tween.Update(Time.deltaTime);
            mCameraPos = tween.CurrentValue;
            yield return null;
        }
        isCamAnimating = false;
    }

    public void SetCameraPos(Vector3 camPos)
    {
        SetCameraPos(camPos, 0);
    }

    /// <summary>
    /// On the world map, the camera eases toward the guild while the simulation runs. It is
    /// re-applied every step unless a zoom or the scourge cinematic controls it.
    /// </summary>
    void FixedUpdate()
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            if (WorldInfo.Instance.IsSimRunning)
            {
                // Moves a fraction 0.75 * Time.deltaTime of the remaining gap per step. Inside
                // FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 seconds the camera
                // closes 1.5% of the gap each step.
                mCameraPos = Vector3.Lerp(mCameraPos, GuildManager.Instance.GuildWorldMapLocation, 0.75f * Time.deltaTime);

                // Plays a trot sound at most once every 0.8 seconds while the simulation runs.
                if (Time.time - LastGallopSound > 0.8f)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.HorseTrot);
                    LastGallopSound = Time.time;
                }
            }
            if (!CameraAnimManager.Instance.Effects.IsZooming && !_animatingScourgeAttackCamera) {
                PlaceCameraNow();
            }
        }
    }

    private float LastGallopSound = 0;
    /// <summary>
    /// Clamps x to 0..4700 and y to -3300..-500, then gives the camera that point at z -10.
    /// Building a Vector2 drops z, so mCameraPos.z becomes 0. For example, (5000, -100) becomes
    /// (4700, -500), and the camera goes to (4700, -500, -10).
    /// </summary>
    public void PlaceCameraNow()
    {
        mCameraPos = new Vector2(Mathf.Min(4700, Mathf.Max(mCameraPos.x, 0)), Mathf.Max(-3300, Mathf.Min(mCameraPos.y, -500f)));
        CameraAnimManager.Instance.CameraPosition = mCameraPos + new Vector3(0,0,-10);
    }
    /// <summary>
    /// Forces normal time scale and starts the attack cinematic unless one is already running;
    /// _focusOnPosition also waits on the same flag.
    /// </summary>
    public void DoScourgeAttackonCity(CityDetails city)
    {
        Time.timeScale = 1;
        if (!_animatingScourgeAttackCamera)
        {
            StartCoroutine(_focusOnPosition(city));
        }
    }

    /// <summary>
    /// Shakes the camera in timed phases around the position it had on entry: a short strong
    /// jitter, a pause for the roar, four seconds of small tweened jitters, an ease back, and a
    /// final jitter. It then copies the camera position into mCameraPos. The waits keep their
    /// timing whether or not the ScreenShake option is on; only the camera moves are skipped.
    /// </summary>
    IEnumerator _doDragonScreenShake()
    {
        float start = Time.time;
        var camPos = mCameraPos;

        // up
        while (Time.time - start < 0.35)
        {
            // Integer Random.Range excludes the upper bound, so offsets run from -20 to 19;
            // subtracting 10 in z lowers the camera's z by 10.
            if (GlobalPrefabs.Instance.SystemOptions.ScreenShake)
                CameraAnimManager.Instance.CameraPosition = camPos - new Vector3(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20), 10);
            yield return new WaitForSeconds(0.002f);
        }
        CameraAnimManager.Instance.CameraPosition = camPos;

        // length of roar
        yield return new WaitForSeconds(6f);

        // down
        while (Time.time - start < 0.5)
        {
            if (GlobalPrefabs.Instance.SystemOptions.ScreenShake)
                CameraAnimManager.Instance.CameraPosition = camPos - new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 10);
            yield return new WaitForSeconds(0.0035f);
        }
        CameraAnimManager.Instance.CameraPosition = camPos;

        // len of flame
        start = Time.time;
        // The flame phase jitters around the camera's position as it stands at this point.
        camPos = CameraAnimManager.Instance.CameraPosition;
        while (Time.time - start < 4f)
        {
            if (GlobalPrefabs.Instance.SystemOptions.ScreenShake)
            {
                var tarPos = camPos - new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5), 10);
                var tween = new Vector3Tween();
                // Duration grows with distance, z included. An offset of (3, 4) with the z shift
                // of 10 gives a distance of about 11.18 and a tween of about 0.056 seconds.
                tween.Start(CameraAnimManager.Instance.CameraPosition, tarPos, Vector3.Distance(tarPos, camPos) * 0.005f, ScaleFuncs.Linear);

                while (tween.State == TweenState.Running)
                {
                    tween.Update(Time.deltaTime);
                    CameraAnimManager.Instance.CameraPosition = tween.CurrentValue;
                    yield return null;
                }
                CameraAnimManager.Instance.CameraPosition = tween.EndValue;
            }
            yield return new WaitForSeconds(0.0075f);
        }

        // return to normal
        var FinalTween = new Vector3Tween();
        // Eases back to the pre-flame position over one second.
        FinalTween.Start(CameraAnimManager.Instance.CameraPosition, camPos, 1, ScaleFuncs.SineEaseOut);

        while (FinalTween.State == TweenState.Running)
        {
            FinalTween.Update(Time.deltaTime);
            CameraAnimManager.Instance.CameraPosition = FinalTween.CurrentValue;
            yield return null;
        }
        CameraAnimManager.Instance.CameraPosition = FinalTween.EndValue;

        yield return new WaitForSeconds(4);
        start = Time.time;
        camPos = CameraAnimManager.Instance.CameraPosition;
        while (Time.time - start < 0.3)
        {
            if (GlobalPrefabs.Instance.SystemOptions.ScreenShake)
                CameraAnimManager.Instance.CameraPosition = camPos - new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 10);
            yield return new WaitForSeconds(0.004f);
        }
        CameraAnimManager.Instance.CameraPosition = camPos;
        // Syncs mCameraPos with the camera's final position so later placement continues from
        // there.
        mCameraPos = CameraAnimManager.Instance.CameraPosition;

    }

    /// <summary>
    /// After three seconds, zooms in twice and then out, running alongside the shake started at the
    /// same time.
    /// </summary>
    IEnumerator _doDragonScreenZoom()
    {
        yield return new WaitForSeconds(3f);

        CameraAnimManager.Instance.Effects.ZoomIn(1.5f, ScaleFuncs.SineEaseOut, CameraAnimManager.Instance.CameraPosition, false, 0.75f);
        yield return new WaitForSeconds(2.35f);
        CameraAnimManager.Instance.Effects.ZoomIn(1f, ScaleFuncs.Linear, CameraAnimManager.Instance.CameraPosition, false, 0.7f);
        yield return new WaitForSeconds(1f);

        CameraAnimManager.Instance.Effects.ZoomOut(0.2f, 0.7f, 0f, ScaleFuncs.Linear, false);
    }

    /// <summary>
    /// Starts the shake and zoom about three seconds in, then drives the global light. It drops to
    /// 0.35 in 0.035 seconds, falls to 0.25 over 1.5 seconds, returns to 0.35 after a 5-second
    /// hold, and rises to 0.5 after an 8-second hold. In demo mode it then triggers the end of the
    /// demo.
    /// </summary>
    IEnumerator _doDragonScreenAnimations()
    {
        yield return null;
        yield return new WaitForSeconds(2.95f);

        StartCoroutine(_doDragonScreenShake());
        StartCoroutine(_doDragonScreenZoom());

        var tween = new FloatTween();
        tween.Start(GlobalLight.intensity, 0.35f, 0.035f, ScaleFuncs.Linear);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            GlobalLight.intensity = tween.CurrentValue;
            yield return null;
        }

        tween = new FloatTween();
        tween.Start(GlobalLight.intensity, 0.25f, 1.5f, ScaleFuncs.SineEaseOut);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            GlobalLight.intensity = tween.CurrentValue;
            yield return null;
        }

        yield return new WaitForSeconds(5f);

        tween = new FloatTween();
        tween.Start(GlobalLight.intensity, 0.35f, 1f, ScaleFuncs.SineEaseOut);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            GlobalLight.intensity = tween.CurrentValue;
            yield return null;
        }

        yield return new WaitForSeconds(8f);

        tween = new FloatTween();
        tween.Start(GlobalLight.intensity, 0.5f, 1.5f, ScaleFuncs.SineEaseOut);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            GlobalLight.intensity = tween.CurrentValue;
            yield return null;
        }

        if (Boot.DEMO_MODE)
        {
            QuestAndDialogueLoader.Instance.TriggerEndOfDemo();
        }

    }

    /// <summary>
    /// Switches lights on every enabled city and faction stage object, then fades the player light
    /// to match.
    /// </summary>
    public void SetCityLights(bool vis)
    {
        foreach (CityDetails city in RealmSimManager.Instance.GetCities())
        {
            if (city.stageObject.isActiveAndEnabled)
            {
                city.stageObject.SetLightsVisible(vis);
            }
        }

        // Every faction must have a StageObject here, which _loadFactions assigns.
        foreach (var faction in DynamicDataManager.Instance.WorldFactions.Values)
        {
            if (faction.StageObject.isActiveAndEnabled)
            {
                faction.StageObject.SetLightsVisible(vis);
            }
        }

        StartCoroutine(ShowPlayerLight(vis));
    }

    /// <summary>
    /// Acts only when the light's active state must change. Turning it on raises intensity from 0
    /// to 0.7 over 1.5 seconds (the tween's 0..1 value times 0.7); turning it off deactivates the
    /// light at once.
    /// </summary>
    private IEnumerator ShowPlayerLight(bool vis)
    {
        if (PlayerLight.gameObject.activeInHierarchy != vis)
        {
            float from = vis ? 0 : 1;
            float to = 1;
            var tween = new FloatTween();
            tween.Start(from, to, 1.5f, ScaleFuncs.SineEaseOut);
            PlayerLight.gameObject.SetActive(vis);
            PlayerLight.intensity = from;
            while (tween.State == TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                PlayerLight.intensity = tween.CurrentValue * 0.7f;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Cleared by _setCamPosTween to stop a camera tween that is already running.
    /// </summary>
    private bool isCamAnimating = false;
    /// <summary>
    /// Set during the scourge and Dragate cinematics. Camera input, edge scrolling and
    /// FixedUpdate's camera placement all pause while it is true.
    /// </summary>
    public bool _animatingScourgeAttackCamera = false;

    /// <summary>
    /// Plays the scripted dragon attack on a city. It clears the city's festive regional events,
    /// waits for any other cinematic, pans to the city, and plays the attack. It then records a
    /// notification and a regional event, pans back, and either triggers a scripted scene or
    /// resumes travel.
    /// </summary>
    private IEnumerator _focusOnPosition(CityDetails city)
    {
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.ThrivingTrade, city);
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.NobleBanquet, city);
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Fair, city);
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.GreatHunt, city);
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Tournament, city);
        while (_animatingScourgeAttackCamera)
        {
            yield return null;
        }
        _animatingScourgeAttackCamera = true;

        // The pre-attack camera position is kept so the camera can return to it afterwards.
        var oldPos = mCameraPos;

        var ui = Instantiate(SystemsManager.Instance.ScourgeUiScreenPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
        var ScourgeScreen = ui.GetComponent<RectTransform>();
        ScourgeScreen.anchoredPosition = Vector2.zero;

        yield return new WaitForSeconds(0.5f);

        var position = city.stageObject.transform.position;
        // Clamps the pan target so the view stays on the map: x between -63 plus half the screen
        // width and 3816, and y between -2819 and minus half the screen height. On a 1920x1080
        // screen, a city at (200, -300) becomes (897, -540).
        position = new Vector2(Mathf.Min(3816, Mathf.Max(position.x, -63 + (Screen.width * 0.5f))), Mathf.Max(-2819, Mathf.Min(position.y, -(Screen.height * 0.5f))));
        float length = Vector2.Distance(mCameraPos, position);
        var camTween = new Vector2Tween();
        // Duration is distance / 1000, so a 1500-unit pan takes 1.5 seconds.
        camTween.Start(mCameraPos, position, length / 1000, ScaleFuncs.SineEaseInOut);
        while (camTween.State == TweenState.Running)
        {
            camTween.Update(Time.deltaTime);
            mCameraPos = new Vector3(camTween.CurrentValue.x, camTween.CurrentValue.y, -10);
            CameraAnimManager.Instance.CameraPosition = mCameraPos;
            yield return null;
        }
        mCameraPos = position;
        CameraAnimManager.Instance.CameraPosition = mCameraPos;

        city.stageObject.SetOverheadTextAlphaIsVisible(false);
        yield return new WaitForSeconds(0.8f);

        if (Boot.DEMO_MODE)
        {
            FModSounds.Instance.StopMusic();
        }
        FModSounds.Instance.PlayOneShot(FModEvents.ThunderCrack);
        yield return new WaitForSeconds(0.8f);
        FModSounds.Instance.PlayMusic(FModEvents.DragonAttack);
        Instantiate(DragonAttackPrefab, city.stageObject.transform.position, Quaternion.identity);
        FModSounds.Instance.PlayOneShot(FModEvents.DragonAppear);
        StartCoroutine(_doDragonScreenAnimations());
        // Birds are scattered 9.2 seconds after the dragon spawns, and the attack is concluded
        // 10.8 seconds after that.
        yield return new WaitForSeconds(9.2f);
        WorldMapWeather weather = GameObject.FindObjectOfType<WorldMapWeather>();
        if (weather != null)
        {
            weather.KillBirds(city.stageObject.transform.position);
        }
        yield return new WaitForSeconds(10.8f);
        RealmSimManager.Instance.ScourgeDragonManager.OnDragonAnimAttackConcluded();
        city.stageObject.SetOverheadTextAlphaIsVisible(true);

        yield return new WaitForSeconds(1f);
        NotificationManager.Instance.AddNotification(new NotificationEvent(NotificationType.WorldEvent, WorldInfo.Instance.CurrentDaySinceStartOfTime, "The dragon has attacked " + city.CityNameDisplay));

        WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.DragonAttack, city);

        length = Vector2.Distance(mCameraPos, oldPos);
        camTween = new Vector2Tween();
        camTween.Start(mCameraPos, oldPos, length / 1000, ScaleFuncs.SineEaseInOut);
        while (camTween.State == TweenState.Running)
        {
            camTween.Update(Time.deltaTime);
            mCameraPos = new Vector3(camTween.CurrentValue.x, camTween.CurrentValue.y, -10);
            CameraAnimManager.Instance.CameraPosition = mCameraPos;
            yield return null;
        }
        mCameraPos = oldPos;
        CameraAnimManager.Instance.CameraPosition = mCameraPos;

        FModSounds.Instance.PlayRegionalSpecificMusic(false);

        yield return new WaitForSeconds(0.5f);
        // Travel resumes only if no scripted scene claims the after-attack trigger.
        if (!ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.AFTER_DRAGON_ATTACK)) {
            WorldInfo.Instance.ResumeTravel();
        }


        // Cleared last, so camera input stays locked through the return pan and the scene check.
        _animatingScourgeAttackCamera = false;
    }

    public void EndScourge()
    {
        StartCoroutine(_endScourge());
    }

    /// <summary>
    /// Turns city lights off, raises the global light to full over 1.5 seconds, re-evaluates the
    /// lights against the new intensity, and autosaves.
    /// </summary>
    IEnumerator _endScourge()
    {
        SetCityLights(false);

        var tween = new FloatTween();
        tween.Start(GlobalLight.intensity, 1f, 1.5f, ScaleFuncs.SineEaseInOut);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            GlobalLight.intensity = tween.CurrentValue;
            yield return null;
        }
        SetCityLights(GlobalLight.intensity < 1);

        SaveLoadManager.Instance.DoAutoSave(true);

    }

    public void RevealDragate()
    {
        StartCoroutine(_revealDragate());
    }

    /// <summary>
    /// Follows the same pan-and-return pattern as _focusOnPosition, aimed at a fixed point and
    /// playing the reveal animation. It sets the lock flag immediately rather than waiting on it.
    /// </summary>
    IEnumerator _revealDragate()
    {
        _animatingScourgeAttackCamera = true;
        Vector3 position = new Vector3(3955, -1195, 0);

        var oldPos = mCameraPos;
        var ui = Instantiate(SystemsManager.Instance.ScourgeUiScreenPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
        var ScourgeScreen = ui.GetComponent<RectTransform>();
        ScourgeScreen.anchoredPosition = Vector2.zero;

        yield return new WaitForSeconds(0.35f);

        // Uses the same viewport clamp as _focusOnPosition.
        position = new Vector2(Mathf.Min(3816, Mathf.Max(position.x, -63 + (Screen.width * 0.5f))), Mathf.Max(-2819, Mathf.Min(position.y, -(Screen.height * 0.5f))));
        float length = Vector2.Distance(mCameraPos, position);
        var camTween = new Vector2Tween();
        camTween.Start(mCameraPos, position, length / 1000, ScaleFuncs.SineEaseInOut);
        while (camTween.State == TweenState.Running)
        {
            camTween.Update(Time.deltaTime);
            mCameraPos = new Vector3(camTween.CurrentValue.x, camTween.CurrentValue.y, -10);
            CameraAnimManager.Instance.CameraPosition = mCameraPos;
            yield return null;
        }
        mCameraPos = position;
        CameraAnimManager.Instance.CameraPosition = mCameraPos;

        FModSounds.Instance.PlayMusic(FModEvents.DragonAttack);
        FModSounds.Instance.PlayOneShot(FModEvents.DragateExplosion);
        yield return new WaitForSeconds(0.4f);
        WorldMapWeather weather = GameObject.FindObjectOfType<WorldMapWeather>();
        weather.DragateRevealAnimation.Play();
        yield return new WaitForSeconds(5f);
        if (weather != null)
        {
            weather.KillBirds(position);
        }
        yield return new WaitForSeconds(11f);

        length = Vector2.Distance(mCameraPos, oldPos);
        camTween = new Vector2Tween();
        camTween.Start(mCameraPos, oldPos, length / 1000, ScaleFuncs.SineEaseInOut);
        while (camTween.State == TweenState.Running)
        {
            camTween.Update(Time.deltaTime);
            mCameraPos = new Vector3(camTween.CurrentValue.x, camTween.CurrentValue.y, -10);
            CameraAnimManager.Instance.CameraPosition = mCameraPos;
            yield return null;
        }
        mCameraPos = oldPos;
        CameraAnimManager.Instance.CameraPosition = mCameraPos;

        yield return new WaitForSeconds(0.5f);
        FModSounds.Instance.PlayRegionalSpecificMusic(false);
        // The flag is cleared before the kingdom is made visible and the scripted scene is
        // triggered.
        _animatingScourgeAttackCamera = false;

        RealmSimManager.Instance.GetKingdom("Dragate").IsVisible = true;
        ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.AFTER_DRAGATE_REVEAL);
    }

    /// <summary>
    /// Swaps the scene pieces to their revealed state: both no-lava objects off and the broken wall
    /// on.
    /// </summary>
    public void SetDragateVisible()
    {
        DragateNoLava1.SetActive(false);
        DragateNoLava2.SetActive(false);
        DragateWallBroken.SetActive(true);
    }

    /// <summary>
    /// Writes the global light, the allowed-travel list, then a count followed by nine fields per
    /// dynamic destination. LoadData reads in exactly this order, so any change here needs a
    /// matching change there and in its version check.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(GlobalLight.intensity);
        writer.Write(DestinationsAllowedTravel);
        writer.Write(DynamicTravelDestinationNodes.Count);
        for (int i = 0; i < DynamicTravelDestinationNodes.Count; i++)
        {
            writer.Write(DynamicTravelDestinationNodes[i].QuestNodeName);
            writer.Write(DynamicTravelDestinationNodes[i].EventToPlayOnArrival);
            writer.Write(DynamicTravelDestinationNodes[i].transform.position);
            writer.Write(DynamicTravelDestinationNodes[i].Id);
            writer.Write(DynamicTravelDestinationNodes[i].DestroyOnArrival);
            writer.Write(DynamicTravelDestinationNodes[i].MetaData);
            writer.Write(DynamicTravelDestinationNodes[i].ExpirationDate);
            writer.Write(DynamicTravelDestinationNodes[i].Name);
            writer.Write(DynamicTravelDestinationNodes[i].CustomArt);
        }
    }

    /// <summary>
    /// Holds one destination read from a save until _finishLoadAfterLoaded recreates it.
    /// </summary>
    private class TempDynamicTraveObject
    {
        public string Quest = "";
        public string EventName = "";
        public Vector3 Pos = Vector3.zero;
        public string Id = "";
        public string MetaData = "";
        public string Name = "Point Of Interest";
        public bool DestroyOnArrival = true;
        public int Expiration = -1;
        public string CustomMarkerArt = "";
    }

    /// <summary>
    /// Restores the light and the travel list immediately but only records the destinations. They
    /// are recreated by a coroutine started on SystemsManager once the file has finished loading.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        GlobalLight.intensity = reader.Read<float>();
        DestinationsAllowedTravel = reader.ReadList<string>();
        int count = reader.Read<int>();
        List<TempDynamicTraveObject> pending = new List<TempDynamicTraveObject>();
        for (int i = 0; i < count; i++)
        {
            string quest = reader.Read<string>();
            string eventObj = reader.Read<string>();
            Vector3 pos = reader.Read<Vector3>();
            string id = reader.Read<string>();
            bool destroyOnArrival = reader.Read<bool>();
            string metaData = reader.Read<string>();
            int expire = -1;
            string destinationName = "";
            string art = "";
            // Saves older than the version constant lack expiration, name and art, so those keep
            // -1 and empty strings.
            if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8005BuildNumber) {
                expire = reader.Read<int>();
                destinationName = reader.Read<string>();
                art = reader.Read<string>();
            }

            TempDynamicTraveObject entry = new TempDynamicTraveObject();
            entry.Quest = quest;
            entry.EventName = eventObj;
            entry.Pos = pos;
            entry.Id = id;
            entry.MetaData = metaData;
            entry.DestroyOnArrival = destroyOnArrival;
            entry.Expiration = expire;
            entry.CustomMarkerArt = art;
            entry.Name = destinationName;
            pending.Add(entry);
        }
        SystemsManager.Instance.StartChildCoroutine(_finishLoadAfterLoaded(pending));
    }

    /// <summary>
    /// Waits for the load to end, then recreates each saved destination that belongs to an active
    /// quest or has an expiration; all others are dropped.
    /// </summary>
    IEnumerator _finishLoadAfterLoaded(List<TempDynamicTraveObject> pending)
    {
        while (SaveLoadManager.Instance.IsCurrentlyLoadingFile)
        {
            yield return null;
        }
        foreach (var entry in pending)
        {
            // Reset for each entry so a quest found for one entry is not applied to the next;
            // CreateDestination reads this field to choose the dungeon display.
            QuestAndDialogueLoader.Instance.cachedQuestForCommand = null;

            if (entry.Quest != "")
            {
                QuestAndDialogueLoader.Instance.cachedQuestForCommand = GuildManager.Instance.GetActiveQuestByNodeName(entry.Quest);
            }

            // An entry with neither an active quest nor an expiration (still -1) is not recreated.
            if (QuestAndDialogueLoader.Instance.cachedQuestForCommand != null || entry.Expiration != -1)
            {
                CreateDestination(entry.Pos, entry.EventName, entry.Id, entry.DestroyOnArrival, entry.MetaData, entry.Expiration, entry.Name, entry.CustomMarkerArt);
            }
        }

        yield return new WaitForSeconds(0.1f);

        // For an active baggage-raid quest whose arrival destination is missing from
        // DynamicTravelDestinationNodes, asks QuestAndDialogueLoader to spawn one.
        foreach (var quest in GuildManager.Instance.GetAllActiveQuests())
        {
            if (quest.Quest.NodeName == "Quest.CampaignBSWarRaidBaggage" && quest.CurrentQuestState == QuestState.ACTIVE)
            {
                bool found = false;
                foreach (var dest in DynamicTravelDestinationNodes)
                {
                    if (dest.EventToPlayOnArrival == "SE.CampaignBSRaidBaggageArrival")
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    QuestAndDialogueLoader.Instance.SpawnPointOfInterest("SE.CampaignBSRaidBaggageArrival", "RANDOM_IN_REGION_NOT_CURRENT_COUNTY", "999999", "Prince's Baggage Train");
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        WorldInfo.Instance.RefreshUiInfo();

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            foreach (var character in GuildManager.Instance.GetRoster())
            {
                // On the world map, calls ModifyHP with 99999 for every roster character once the
                // load has finished.
                character.ModifyHP(99999, false);
            }
        }
    }


}
