/*
 * Runs one dungeon scene. At startup it builds a floor from a JSON level layout, fills its rooms
 * with quest, random, combat and key content, shows the map, and walks the party figure from tile
 * to tile. Floor data lives in mFloorTiles, whose first entry backs TileGrid and OccupiedTiles,
 * while DungeonMapManager holds the map tiles and the path cells between rooms. GenerateFloor has
 * to run before InitNewFloor, and LoadData rebuilds the same state from a save instead. Entering a
 * tile that has an event or a battle goes through ShowParty into ShowDungeonVisuals, which swaps
 * the map for an instantiated tile scene, places the party on the combat grid and may start
 * combat; ShowTileView later reverses this. Input actions registered in OnEnable are routed
 * through HandleInput, and ExitDungeon closes the run and loads the world map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TinyTween;
using TIO;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TioDungeons : InputHandlerBase
{
    //=============================================================================

    private static TioDungeons _instance;
    /// <summary>
    /// World position of the floor, taken from the tileset details in GenerateFloor. Only its y is
    /// exposed, through FloorY.
    /// </summary>
    private Vector3 mFloorLocation = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Floor data. GenerateFloor and LoadData each replace this list, GenerateFloor with exactly
    /// one entry, and every reader in this class uses index 0. TileGrid, OccupiedTiles, the tileset
    /// and the theme therefore all come from the first floor, while SaveData writes every entry
    /// after a leading count.
    /// </summary>
    private List<DungeonFloor> mFloorTiles = new List<DungeonFloor>();
    /// <summary>
    /// Global 2D light. Its intensity comes from the tileset's ambient value, where -1 means a
    /// random value between 0.55 and 0.75 in both GenerateFloor and UpdateDungeonWeather.
    /// </summary>
    public Light2D AmbientLight;
    /// <summary>
    /// Gate for DoTransitionAnimation. Awake sets it false before starting that coroutine and
    /// ShowDungeonVisuals sets it true at its end, so the opening fade waits until the first tile
    /// scene has been shown.
    /// </summary>
    public bool READY_TO_TRANSITION_IN = true;
    /// <summary>
    /// The gold and XP multipliers, BonusResourceDrops and NextEncounterEnemiesHpReducedToX are
    /// written by SaveData and read back by LoadData in that order. Nothing in this class changes
    /// them after their initial values.
    /// </summary>
    public float BonusGoldMultiplier = 1.0f;
    public float BonusXpMultiplier = 1.0f;
    public float NextEncounterEnemiesHpReducedToX = 1;
    /// <summary>
    /// Found by name in Awake and kept disabled. FixedUpdate enables it, renders one frame and
    /// disables it again, so it never renders on its own.
    /// </summary>
    private Camera reflectionCamera;
    private DungeonDetails mDungeonDetails;
    /// <summary>
    /// Returned by PlayersFacingRightFromTile for every position; nothing in this class reassigns
    /// it.
    /// </summary>
    private bool mSpawnFacingRight = true;
    public List<TioDungeonTile> tempTileList = new List<TioDungeonTile>();
    /// <summary>
    /// Step added to mNumTilesToWaitForNextDialogueCheck each time a plain explored tile passes
    /// that threshold. With both at 4, the first section-explored dialogue fires on the first plain
    /// tile explored once the count is above 4, and the threshold then becomes 8.
    /// </summary>
    public int mNextPotentialDialogueInNumTiles = 4;
    /// <summary>
    /// Threshold compared against mNumTilesExplored in _newTileExplored. It grows only, never
    /// resets, and is not saved.
    /// </summary>
    public int mNumTilesToWaitForNextDialogueCheck = 4;

    public TioDungeons()
    {
    }

    public static int LARGE_TILE_WIDTH = 700;
    /// <summary>
    /// Both dimensions of every TileGrid. All layout cell coordinates, mirrored ones included, have
    /// to land in 0 to 63, or the grid writes in GenerateFloor throw.
    /// </summary>
    public static int MAPSIZEX = 64;
    public static int MAPSIZEY = 64;
    private static int HALLWAY_ID = 0;
    private static int ROOM_ID = 1;
    private static int BIG_ROOM_ID = 2;
    
    /// <summary>
    /// Scene tile component of the instantiated tile prefab. ShowDungeonVisuals instantiates a new
    /// prefab only when this is null, and both it and HidePartyView position the floor from its
    /// TileWidth and TileHeight.
    /// </summary>
    private DungeonTile mCurrentCombatTile = null;
    /// <summary>
    /// Tile the player is pointing at, set through SetHighlightedTile. _moveToTilesAlongPath
    /// compares it with the current map tile to choose between re-selecting the tile and walking.
    /// </summary>
    public TioDungeonTile CurHighlightedTile;
    public DungeonTile LastNonEndCapTile = null;
    public GameObject OnNewFloorTextPrefab;
    public GameObject AmbushAnimPrefab;
    public GameObject StartOfCombatAnimPrefab;
    public ExitDungeonUi ExitDungeonUi;

    public WorldInfoUi WorldInfoPrefab;
    public WorldInfoUi WorldInfoUi;

    [SerializeField] public GameObject CharacterPointerAllyPrefab;
    [SerializeField] public GameObject CharacterPointerEnemyPrefab;
    [SerializeField] public Transform PartyFigures;
    [SerializeField] public GameObject MapBgFog;
    [SerializeField] public GameObject ChannelingPreviewPrefab;
    [SerializeField] public CombatWeather Weather;
    [SerializeField] public GameObject Legend;
    [SerializeField] public TextMeshProUGUI ScoutingMessage;
    [SerializeField] public GameObject NewCodexEntry;
    [SerializeField] public GameObject MapGrid;
    public int CombatEncountersWon;

    /// <summary>
    /// Full-screen fader found under the object tagged Canvas. Awake makes it opaque and
    /// DoTransitionAnimation fades it out.
    /// </summary>
    private GameObject mFader;
    /// <summary>
    /// When true, WalkPartyToPosition skips the tween loop and snaps to the target, and
    /// FindValidPositionsOnTile turns the ambush check on.
    /// </summary>
    public bool NotInADungeon;
    [SerializeField] public DungeonUi DungeonUi;
    public GameObject mCellGrid;
    /// <summary>
    /// Stop request for _moveToTilesAlongPath, checked after each step. That coroutine clears it at
    /// its start and end; the menu action, scripted event checks and dialogue tiles raise it.
    /// </summary>
    public bool AbortTileTraversal;
    /// <summary>
    /// Count of tiles entered for the first time. It drives the section dialogue cadence, mutes the
    /// show-party sound on the very first tile, and is saved with the dungeon.
    /// </summary>
    public int mNumTilesExplored;
    [SerializeField] private SpriteRenderer SolidColorBg;
    /// <summary>
    /// True while ShowDungeonVisuals runs, from its first step to its last.
    /// </summary>
    public bool AnimatingInDungeonVisuals;

    private TinyTween.FloatTween SolidTween = new FloatTween();

    /// <summary>
    /// Looks the component up lazily with FindObjectOfType. If none exists the result is null, and
    /// the search repeats on the next access.
    /// </summary>
    public static TioDungeons Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TioDungeons)) as TioDungeons;
            }

            return _instance;
        }
    }

    public float FloorY => mFloorLocation.y;

    public DungeonMapManager MapManager { get; private set; }

    /// <summary>
    /// Like the other floor-0 accessors, this throws on an empty list until GenerateFloor or
    /// LoadData has filled mFloorTiles.
    /// </summary>
    public string LocationName => mFloorTiles[0].FloorName;

    public int CurrentFloor => mCurrentFloor;

    private float FloorYOffset = 1100f;

    /// <summary>
    /// Feeds the trap tag, ambush, job unlock and journal chance formulas in GenerateFloor, whose
    /// switches handle values 0 to 5.
    /// </summary>
    public int DungeonDifficulty => PartyManager.Instance.CurrentDungeonDifficulty;

    /// <summary>
    /// Live aliases of floor 0's grid and room list. Adding through OccupiedTiles writes into the
    /// current floor, and ShutdownCurrentFloor empties that same list in place.
    /// </summary>
    public TileObject[,] TileGrid => mFloorTiles[0].mTileGrid;

    public List<TileObject> OccupiedTiles => mFloorTiles[0].mOccupiedTiles;

    /// <summary>
    /// pos is ignored; every tile gets the same answer.
    /// </summary>
    public bool PlayersFacingRightFromTile(Vector3 pos)
    {
        return mSpawnFacingRight;
    }

    /// <summary>
    /// Maps difficulty to an elite chance; the battle argument is not read. Difficulties 1 and 2
    /// give 0, 3 gives 0.25, 4 gives 0.5, and 5 or any other value, including 0 or 6, falls through
    /// to 0.8.
    /// </summary>
    public float GetPercentElitesForEncounter(BattleEncounter battle, int difficulty)
    {
        var chanceToHaveVariant = 0.0f;

        switch (difficulty)
        {
            case 1:
                chanceToHaveVariant = 0.0f;
                break;
            case 2:
                chanceToHaveVariant = 0.0f;
                break;
            case 3:
                chanceToHaveVariant = 0.25f;
                break;
            case 4:
                chanceToHaveVariant = 0.5f;
                break;
            case 5:
            default:
                chanceToHaveVariant = 0.8f;
                break;
        }

        return chanceToHaveVariant;
    }

    public TilesetDetails GetCurrentTileSettingsDetails()
    {
        return mFloorTiles[0].TileSettingsDetails;
    }

    public void SetCurrentCombatTile(DungeonTile tile)
    {
        mCurrentCombatTile = tile;
    }

    public DungeonTile CurrentCombatTile
    {
        get
        {
            return mCurrentCombatTile;
        }
    }

    //--------------------------------------------------------------

    #region Gen New Floor 

    public void DebugForceTilsetChange(TileSetType tileset)
    {
        ChangeTilesetMidDungeon(tileset);
    }

    /// <summary>
    /// Changes floor 0's tileset type in place, then applies the ambient intensity from
    /// GetCurrentTileSettingsDetails to the light.
    /// </summary>
    public void ChangeTilesetMidDungeon(TileSetType tileset)
    {
        mFloorTiles[0].mTileSetType = tileset;
        AmbientLight.intensity = GetCurrentTileSettingsDetails().AmbientLightIntensity;
    }

    public void ChangeLighting(float f)
    {
        AmbientLight.intensity = f;
    }

    public void SetTheme(string theme)
    {
        mFloorTiles[0].Theme = theme;
    }

    public DungeonFloor CurrentDungeonFloorData()
    {
        return mFloorTiles[0];
    }

    #endregion

    /// <summary>
    /// Builds floor 0 from scratch. It picks a tileset, sets lighting and weather, loads a JSON
    /// level, fills the grid with rooms and paths, and reads the entity markers. When a quest is
    /// cached it then scatters quest, random, key, lock and blocked-path content, and finally
    /// places battles and tracks and switches to the tile view. Map visuals are not created here;
    /// InitNewFloor does that afterwards.
    /// </summary>
    private void GenerateFloor(string forcedLevelLayout = "")
    {
        // The level catalogue is reloaded so that FindLevel below works on current data.
        LevelManager.Instance.ClearData();
        LevelManager.Instance.LoadData();

        // The world state is set to dungeon before any floor data exists.
        GameSceneManager.Instance.CurrentWorldState = WorldState.DUNGEON;

        //************ FIRST CREATE THE NEW FLOOR DATA ********************
        var tempFloor = new DungeonFloor();

        // A fresh 64 by 64 grid. Cells the layout never names stay null and act as walls for the
        // neighbour, range and path timing checks.
        tempFloor.mOccupiedTiles = new List<TileObject>();
        tempFloor.mTileGrid = new TileObject[MAPSIZEX, MAPSIZEY];

        var curQuest = QuestEngine.Instance.CurrentlyActiveQuest;

        // Sets the easing option from the active quest before any other generation step.
        _UpdateIfThisIsInThePrologue();

        // find the tileset to be used in this dungeon
        TileSetType TileSetToUse;
        // Tileset priority: a regional town gets the snow or green city set by destination
        // terrain. A regional outdoors request, or no active quest, uses the forced type if one is
        // set, else a regional tileset. Every other case takes the active quest's tileset.
        TilesetToChoose tilesetToLoadInto = QuestAndDialogueLoader.Instance.TilesetToLoadInto;

        if (tilesetToLoadInto == TilesetToChoose.RegionalTown)
        {
            var terrain = GuildManager.Instance.DestinationNode.Terrain;
            if (terrain == WorldMapTerrainType.Snow)
            {
                TileSetToUse = TileSetType.citySnow;
            }
            else
            {
                TileSetToUse = TileSetType.cityGreen;
            }

        }
        else if(tilesetToLoadInto == TilesetToChoose.RegionalOutdoors || curQuest == null)
        {
            if (QuestAndDialogueLoader.Instance.ForceTilesetType != TileSetType.none)
            {
                TileSetToUse = QuestAndDialogueLoader.Instance.ForceTilesetType;
            }
            else
            {
                // The regional tileset comes from the destination only when that destination is a
                // DungeonTravelDestinationObj; any other destination falls back to the last world
                // map node.
                if (GuildManager.Instance.DestinationNode != null && GuildManager.Instance.DestinationNode is DungeonTravelDestinationObj)
                {
                    TileSetToUse = GuildManager.Instance.DestinationNode.GetRegionalTileset();
                }
                else
                {
                    TileSetToUse = GuildManager.Instance.LastWorldMapNode.GetRegionalTileset();
                }
            }
        }
        else
        {
            TileSetToUse = QuestEngine.Instance.CurrentlyActiveQuest.TileSet;
        }

        // The loader's choice is one-shot. Both fields are reset so the next generation defaults
        // to the quest tileset with nothing forced, which GenerateNewFloorAndGoToIt relies on.
        QuestAndDialogueLoader.Instance.TilesetToLoadInto = TIO.Quests.TilesetToChoose.QuestSpecific;
        QuestAndDialogueLoader.Instance.ForceTilesetType = TileSetType.none;

        // Any world info panel left from a previous floor is destroyed.
        if (this.WorldInfoUi != null)
        {
            GameObject.Destroy(this.WorldInfoUi.gameObject);
        }
        
        Debug.Log("Generating new floor - " + TileSetToUse);

        var tilesetDetails = TileEngineHelper.Instance.GetTilesetDetails(TileSetToUse);
        tilesetDetails.IsProcedurallyGenerated = false;
        tempFloor.mTileSetType = tilesetDetails.Type;
        mFloorLocation = tilesetDetails.FloorLocation;

        // A tileset intensity of -1 means random: a roll anywhere in 0.55 to 0.75, for example
        // 0.63.
        var ambientIntensity = tilesetDetails.AmbientLightIntensity;
        if (ambientIntensity == -1)
        {
            ambientIntensity = UnityEngine.Random.Range(0.55f, 0.75f);
        }

        AmbientLight.intensity = ambientIntensity;

        // Camera and solid background take the tileset colour. The solid background stays disabled
        // until ShowDungeonVisuals turns it on behind a tile scene.
        CameraAnimManager.GetCamera().backgroundColor = tilesetDetails.BackgroundColor;
        SolidColorBg.color = tilesetDetails.BackgroundColor;
        SolidColorBg.enabled = false;

        mCellGrid.transform.position = tilesetDetails.CellGridPosition;


        // Without an active quest the floor is named after the current kingdom; otherwise it takes
        // the quest's dungeon location name.
        if (curQuest == null)
        {
            tempFloor.FloorName = GuildManager.Instance.GetCurrentKingdom().Name;
        }
        else
        {
            tempFloor.FloorName = QuestEngine.Instance.CurrentlyActiveQuest.DungeonLocationName;
        }

        // From here on OccupiedTiles, TileGrid and GetCurrentTileSettingsDetails all resolve to
        // tempFloor. The weather, theme and grid filling steps below depend on that, so this step
        // has to come first.
        mFloorTiles = new List<DungeonFloor>();
        mFloorTiles.Add(tempFloor);
        
        // UpdateDungeonWeather sets the light again, so a -1 tileset intensity is rolled a second
        // time here.
        UpdateDungeonWeather();

        GetCurrentTileSettingsDetails().AllowDynamicHazards = true;

        if (curQuest == null)
        {
            SetTheme("Basic");
        }
        else
        {
            SetTheme(curQuest.Quest.Theme);
        }

        // A level already held by MapManager is reused. Otherwise LevelManager picks one for the
        // tileset, honouring forcedLevelLayout when it names a layout.
        LevelData level = null;
        if (MapManager.LevelData == null)
        {
            level = LevelManager.Instance.FindLevel(tempFloor.mTileSetType, forcedLevelLayout);
        }
        else
        {
            level = MapManager.LevelData;
        }

        TioLevelJson jsonData = null;

        // The whole level file is read as text and deserialised with Json.NET into TioLevelJson.
        jsonData = JsonConvert.DeserializeObject<TioLevelJson>(new System.IO.StreamReader(level.FilePath).ReadToEnd());

        var tempMapOccupyList = new List<TileObject>();

        // Stored so that later lookups, and a regenerate with the same MapManager, keep this
        // layout.
        MapManager.LevelData = level;

        // Layout sizes are in pixels with 32-pixel cells; for example, a width of 1536 gives 48
        // columns.
        var pixelTileWidth = (int)jsonData.Width / 32;
        var pixelTileHeight = (int)jsonData.Height / 32;
        // Cell ids in layer 1: 0 is an ordinary room, 2 is a path between rooms, and 3 is a room
        // on the critical path. Any other id stays null and acts as a wall.
        var pathVal = 2;
        var emptyVal = 0;
        var criticalPathVal = 3;

        int tileX = 0;
        int tileY = 0;

        // first generate the walls and empty spaces
        foreach (var id in jsonData.Layers[1].Data)
        {
            // Only room and path ids create cells; the index still advances for every value so
            // positions stay aligned.
            if (id == emptyVal || id == pathVal || id == criticalPathVal)
            {
                // since we are using fake map sizes that are too small, we need to adjust any tile type obj to fit it - we already generate an offset so lets actually use that.
                int adjustedTileX = tileX;
                int adjustedTileY = tileY;

                // A multiplier of -1 mirrors that axis: with 48 columns, column 10 becomes 38.
                // Entity markers below are mirrored the same way, so they land on the same cells.
                if (MapManager.MapMultiplierX == -1)
                {
                    adjustedTileX = pixelTileWidth - tileX;
                }

                if (MapManager.MapMultiplierY == -1)
                {
                    adjustedTileY = pixelTileHeight - tileY;
                }

                // Room cells become TileObjects and join OccupiedTiles, which is tempFloor's list
                // by now. Id 3 also marks them as critical path.
                if (id == emptyVal || id == criticalPathVal)
                {
                    Debug.Log("tileX = " + adjustedTileX + " | tileY = " + adjustedTileY);
                    //Idicates an empty area
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY] = new TileObject();
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].IsCriticalPath = (id == criticalPathVal);
                    OccupiedTiles.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);
                }
                else if (id == pathVal)
                {
                    // Path cells become TilePathObjects tracked in MapManager.TilesPaths and stay
                    // out of OccupiedTiles. Range checks, random picks and event assignment
                    // therefore see rooms only.
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY] = new TilePathObject();

                    MapManager.TilesPaths.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY] as TilePathObject);
                }
                
                // Every created cell is marked occupied with its own coordinates. Entrance and
                // exit flags start false and only markers set them.
                tempFloor.mTileGrid[adjustedTileX, adjustedTileY].occupied = true;
                tempFloor.mTileGrid[adjustedTileX, adjustedTileY].x = adjustedTileX;
                tempFloor.mTileGrid[adjustedTileX, adjustedTileY].y = adjustedTileY;
                tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isEntrance = false;
                tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isExit = false;
            }

            // The walk is row-major: with 48 columns the 49th value lands at column 0 of row 1.
            tileX++;
            if (tileX == pixelTileWidth)
            {
                tileX = 0;
                tileY++;
            }
        }


        // Working pools for the content passes below. A tile can sit in several pools at once, and
        // each pass rewrites scriptedEventName on the tiles it picks.
        var eligibleForOptEvents = new List<TileObject>();
        var optionalEventTiles = new List<TileObject>();
        var listChoiceTiles = new List<TileObject>();
        var pathsToLock = new List<TilePathObject>();
        var eligibleForNormalCombatEncounter = new List<TileObject>();
        var secretTiles = new List<TileObject>();
        var lockedPaths = new List<TilePathObject>();
        var blockedPaths = new List<TilePathObject>();
        // Set by the Start marker. The key placement reachability checks route from this tile.
        TileObject spawnPos = null;

        // Then get the NPC Events, Enemy Encounters, and entrance/exit locations
        var tileSize = 32;
        // Layer 0 entities carry pixel positions, converted with the same 32-pixel size and
        // mirroring as the walls. Markers are expected to sit on cells created above, since most
        // cases use the cell directly.
        foreach (var entity in jsonData.Layers[0].Entities)
        {
            var tileX1 = (int)entity.X / tileSize;
            var tileY1 = (int)entity.Y / tileSize;

            // since we are using fake map sizes that are too small, we need to adjust any tile type obj to fit it - we already generate an offset so lets actually use that.
            int adjustedTileX = tileX1;
            int adjustedTileY = tileY1;

            if (MapManager.MapMultiplierX == -1)
            {
                adjustedTileX = pixelTileWidth - tileX1;
            }

            if (MapManager.MapMultiplierY == -1)
            {
                adjustedTileY = pixelTileHeight - tileY1;
            }

            switch (entity.Name)
            {
                // Start marks the entrance, remembers it as the spawn tile and records its
                // coordinates as the floor's starting location.
                case "Start":
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isEntrance = true;
                    spawnPos = tempFloor.mTileGrid[adjustedTileX, adjustedTileY];
                    tempFloor.mStartingTileLoc = new Vector2(adjustedTileX, adjustedTileY);
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].scriptedEventName = entity.Values.ScriptedEventName;
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].Visual = TileVisual.LargeHallway;
                    break;
                case "Event":
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].scriptedEventName = entity.Values.ScriptedEventName;

                    // A fortified value is rewritten to the fortified scripted event, and the tile
                    // is flagged as fortified.
                    if (entity.Values.ScriptedEventName != null && entity.Values.ScriptedEventName == "fortified")
                    {
                        UnityEngine.Debug.LogError("Are we forcing a fortified event?");
                        tempFloor.mTileGrid[adjustedTileX, adjustedTileY].scriptedEventName = "SE.FortifiedArea"; 
                        tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isFortified = true;
                    }

                    int isNumber;
                    // Purely numeric names such as 0 or 2 are placeholders for the quest's
                    // per-floor dungeon events. They are collected here for substitution below.
                    if (int.TryParse(tempFloor.mTileGrid[adjustedTileX, adjustedTileY].scriptedEventName, out isNumber))
                    {
                        eligibleForOptEvents.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);
                    }

                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].Visual = TileVisual.LargeHallway;
                    // IsGoal on an event marker marks that tile as the exit.
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isExit = entity.Values.IsGoal;
                    break;
                // Candidate slots for the quest's optional events.
                case "OptionalEvent":
                    optionalEventTiles.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);
                    break;
                // Repeatable markers feed the random event pool and are also key candidates.
                // Positive ones also become secret tiles, which are overwritten with a positive
                // event near the end.
                case "RepeatableEvent":
                    listChoiceTiles.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);
                    eligibleForNormalCombatEncounter.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);

                    if (entity.Values.EventClassification == EventClassificationEnum.Positive.ToString())
                    {
                        secretTiles.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);
                    }
                    break;

                case "Dialogue":
                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].dialogueEventName = entity.Values.Dialogue;
                    break;

                case "Config":
                    // Locked and Blocked are read through .Value, so Config markers need both set.
                    // The as cast gives null on a non-path cell, and the null checks in the lock
                    // and block loops skip such entries.
                    if (entity.Values.Locked.Value)
                    {
                        var path = tempFloor.mTileGrid[adjustedTileX, adjustedTileY] as TilePathObject;
                        lockedPaths.Add(path);
                    }

                    if (entity.Values.Blocked.Value)
                    {
                        var path = tempFloor.mTileGrid[adjustedTileX, adjustedTileY] as TilePathObject;
                        blockedPaths.Add(path);
                    }

                    // A value such as changeTileset:snow is split on the colon and the part after
                    // it is parsed to TileSetType. The scripted event is then cleared, so the tile
                    // gets an empty event name.
                    if (entity.Values.ScriptedEvent != null && entity.Values.ScriptedEvent.Contains("changeTileset"))
                    {
                        var split = entity.Values.ScriptedEvent.Split(':');
                        tempFloor.mTileGrid[adjustedTileX, adjustedTileY].changeTileset = Utility.GetEnumFromString<TileSetType>(split[1]);
                        entity.Values.ScriptedEvent = "";
                    }

                    tempFloor.mTileGrid[adjustedTileX, adjustedTileY].scriptedEventName = entity.Values.ScriptedEvent;
                    break;

                // Combat markers go to tempMapOccupyList, which later receives the battles, and
                // become potential battles and key candidates.
                case "Combat":
                    tempMapOccupyList.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);

                    if (tempFloor.mTileGrid.GetValue(adjustedTileX, adjustedTileY) != null)
                    {
                        tempFloor.mTileGrid[adjustedTileX, adjustedTileY].isPotentialBattleEncounter = true;
                    }

                    eligibleForNormalCombatEncounter.Add(tempFloor.mTileGrid[adjustedTileX, adjustedTileY]);

                    break;
            }
        }

        // Receives the tile chosen to hold the key, either a battle tile or one given a key event.
        TileObject tileForBossEnemyEncounter = null;

        var cachedQuest = PartyManager.Instance.CurrentCachedQuest;
        // All random content is placed only when a quest is cached. Without one, the floor keeps
        // its layout events and goes straight on to path timing and battle placement.
        if (cachedQuest != null)
        {
            // Set when any assigned event name contains lock. in any case. It forces the key
            // placement step even if no locked path was chosen.
            var go = false;

            // We can overwrite any existing tile we like with a custom event for certain quests
            foreach (var tile in eligibleForOptEvents)
            {
                // Numeric placeholders are hidden unless the loop below replaces them with a real
                // event.
                tile.showScriptedEvents = false;
            }

            // DungeonEvents is indexed by the current floor number, so the quest needs an entry
            // for every floor it reaches.
            if (cachedQuest.Quest.DungeonEvents.Count > 0)
            {
                int eventIndex = 0;
                // eventIndex walks the floor's quest events in order. Event k replaces the tile whose
                // name is the number k, and the break stops at the first tile that matches.
                foreach (var eventName in cachedQuest.Quest.DungeonEvents[Instance.CurrentFloor])
                {
                    // Example: with events A and B for this floor, the first tile named 0 becomes
                    // A and the first tile named 1 becomes B, and both are shown.
                    foreach (var tile in eligibleForOptEvents)
                    {
                        if (tile.scriptedEventName == eventIndex.ToString())
                        {
                            tile.showScriptedEvents = true;
                            tile.scriptedEventName = eventName;
                            break;
                        }
                    }

                    ++eventIndex;
                }
            }

            // clear out any unused numbers
            foreach (var tile in eligibleForOptEvents)
            {
                int test;
                if (int.TryParse(tile.scriptedEventName, out test))
                {
                    tile.scriptedEventName = "";
                    break;
                }
            }

            // Then put down some random stuff around this dungeon
            Utility.Shuffle(listChoiceTiles);

            // Unity's integer Range excludes its maximum, so this allows 3 or 4 critical-path
            // placements.
            var maxCombatEncounters = UnityEngine.Random.Range(3,5);
            var numCurEncounters = 0;

            // put any dead end tiles on the start
            var deadEnds = new List<TileObject>();
            // A tile with exactly one neighbouring path is a dead end. RemoveAt(i--) keeps the
            // index on the next element: in A, B, C with B a dead end, B is removed and i returns
            // to 1 so C is still checked.
            for (var i = 0; i < listChoiceTiles.Count; i++)
            {
                if (MapManager.GetNeighborPaths(listChoiceTiles[i]).Count == 1)
                {
                    deadEnds.Add(listChoiceTiles[i]);
                    listChoiceTiles.RemoveAt(i--);
                }
            }

            // Dead ends go to the front in shuffled order, so quest optional events and the first
            // random slots land on them first.
            listChoiceTiles.InsertRange(0, deadEnds);

            // Assign out the custom events
            if (cachedQuest.Quest.OptionalDungeonEvents.Count > 0)
            {
                // Each optional event takes a random optional-event tile while any remain, then
                // falls back to the head of listChoiceTiles. That fallback expects listChoiceTiles
                // to hold a tile.
                foreach (var eventName in cachedQuest.Quest.OptionalDungeonEvents[CurrentFloor])
                {
                    // Usually we opt to store these events in the optional event tiles
                    if (optionalEventTiles.Count > 0)
                    {
                        var tile = optionalEventTiles[UnityEngine.Random.Range(0, optionalEventTiles.Count)];
                        optionalEventTiles.Remove(tile);
                        tile.scriptedEventName = eventName;
                    }
                    else
                    {
                        var tile = listChoiceTiles[0];
                        listChoiceTiles.Remove(tile);
                        tile.scriptedEventName = eventName;
                    }
                }
            }

            // total caps how many list positions the random passes below touch.
            var total = listChoiceTiles.Count;
            var numRepeatablePositiveEvents = 0;
            int NumUniqueDungeonSpecificEventsForDifficultyOnly = 0;

            // Read from PartyManager's cached quest, the same object as cachedQuest above.
            var dungeonLength = PartyManager.Instance.CurrentCachedQuest.DungeonLength;

            switch (dungeonLength)
            {
                case DungeonLength.Short:
                    // Integer Range excludes the maximum, so a Short dungeon always gets 2 unique
                    // positive events, and Medium or Long gets 3 or 4. total is the configured
                    // event count capped by the tiles available.
                    NumUniqueDungeonSpecificEventsForDifficultyOnly = UnityEngine.Random.Range(2, 3);
                    total = Mathf.Min(DynamicDataManager.Instance.MiscConfigData.ShortDungeonEvents, listChoiceTiles.Count);
                    break;
                case DungeonLength.Medium:
                case DungeonLength.Long:
                    NumUniqueDungeonSpecificEventsForDifficultyOnly = UnityEngine.Random.Range(3, 5);
                    total = Mathf.Min(DynamicDataManager.Instance.MiscConfigData.MediumDungeonEvents, listChoiceTiles.Count);
                    break;
            }
            
            // List positions up to this index may take ambushes or negative events in the second
            // pass. Example: a Medium config of 10 with 12 tiles gives total 10, and with 3 unique
            // events this is 7.
            numRepeatablePositiveEvents = total - NumUniqueDungeonSpecificEventsForDifficultyOnly;

            // Each flag blocks a second Fortified or Unknown event once one has been placed.
            var wasFortifiedEncountered = false;
            var wasUnknownEncountered = false;

            // The quest tags are copied into a new list, so the additions below don't change the
            // quest. The tileset name and the generic classification and trap tags let repeatable
            // events match this dungeon.
            var tags = new List<string>(cachedQuest.Quest.DungeonTags);

            var tileSet = tempFloor.mTileSetType;

            tags.Add(tileSet.ToString());
            tags.Add("positive");
            tags.Add("negative");
            tags.Add("neutral");
            tags.Add("rune");
            tags.Add("fortified");
            tags.Add(EventClassificationEnum.Hazard.ToString());

            // Trap tags by difficulty: 0 to 2 add easy, 3 adds easy and medium, 4 adds medium, and
            // 5 adds medium and hard. Other values add none.
            switch (DungeonDifficulty)
            {
                case 0:
                case 1:
                    tags.Add("TrapEasy");
                    break;
                case 2:
                    tags.Add("TrapEasy");
                    break;
                case 3:
                    tags.Add("TrapEasy");
                    tags.Add("TrapMedium");
                    break;
                case 4:
                    tags.Add("TrapMedium");
                    break;
                case 5:
                    tags.Add("TrapMedium");
                    tags.Add("TrapHard");
                    break;
            }

            // The repeatable event pool is built from these tags before any
            // GetRepeatableEventForDungeon call below.
            ScriptedDialogueSceneManager.Instance.InitRepeatableEventsForCurrentDungeon(tags);

            // With this world event effect, the first pass puts one void breach on the first free
            // position after the shrines.
            var alreadyHasVoidEncounter = GuildManager.Instance.GetHasEventEffect(WorldEventEffectsEnum.IncreasedChanceOfVoidSpawnEncounters);
            // Candidate pools are copied and shuffled, so taking index 0 picks at random and
            // removing it prevents repeats.
            var locationNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetCodexJournalEvents());
            Utility.Shuffle<string>(locationNodes);
            var jobNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetJobUnlockEvents());
            Utility.Shuffle<string>(jobNodes);
            var miningNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetMiningEvent());
            Utility.Shuffle(miningNodes);
            var legendaryNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetLegendaryEvents());
            Utility.Shuffle(legendaryNodes);

            var mapRevealNumber = 2;

            // Range(0, 100) gives 0 to 99 and the test is inclusive. At difficulty 3 with no
            // bonus, rolls up to 11 win, 12 percent. Legendary rewards need 35 or less, 36
            // percent. Both also need a non-empty pool.
            bool giveJobUnlockReward = (UnityEngine.Random.Range(0, 100) <= 5 + (2 * DungeonDifficulty) + GuildManager.Instance.JobUnlockBonus) && jobNodes.Count > 0;
            bool giveLegendaryReward = UnityEngine.Random.Range(0, 100) <= 35 + GuildManager.Instance.LegendaryShowingBonus && legendaryNodes.Count > 0;

            bool forceLocationNode = false;

            // The journal bonus shifts the roll down. At difficulty 3 with no bonus, 0 to 46
            // forces a journal node, 47 percent; difficulties 0 and 1 never force one.
            var randForLocationNodes = UnityEngine.Random.Range(0, 100) - GuildManager.Instance.JournalUnlockBonus;

            Debug.Log("num journals entries possible = " + locationNodes.Count + " | rand = " + randForLocationNodes);

            if (randForLocationNodes <= 40 + (2 * DungeonDifficulty) && locationNodes.Count > 0 && DungeonDifficulty > 1)
            {
                forceLocationNode = true;
            }

            // The forced journal node is dropped when the current city's kingdom has no new
            // journal entry, or when its id matches the one kingdom named in the check.
            if (GuildManager.Instance.GetCurrentCity() != null)
            {
                var id = GuildManager.Instance.GetCurrentCity().kingdom.IdName;
                
                if( (CodexDatabase.Instance.GetNewJournalEntry(id) == null) || 
                    GuildManager.Instance.GetCurrentCity().kingdom.IdName == "Dragate")
                {
                    forceLocationNode = false;
                }
            }
            

            var value = 0;

            // At difficulty 2 the first roll succeeds below 87. A second roll of 91 to 99 then
            // gives 2 shrines, any other roll gives 1. A failed first roll still gives 1 shrine
            // with the PresenceOfGods modifier, otherwise none.
            if (UnityEngine.Random.Range(0, 100) < (83 + (DungeonDifficulty * 2)) )
            {
                value = UnityEngine.Random.Range(0, 100) > 90 ? 2 : 1; // 10 percent of there being 2 encounters,otherwise 1
            }
            else if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.PresenceOfGods))
            {
                value = 1;
            }

            var numShrinesToInsert = value;
            // Walks the first total positions and gives each at most one special, in priority
            // order: shrines, void breach, job unlock, journal, legendary. Once all are used,
            // later positions are left to the next passes. Example: one shrine plus a job unlock
            // puts the shrine at position 0 and the job event at 1.
            for (var i = 0; i < total; i++)
            {
                if (i >= listChoiceTiles.Count)
                {
                    break;
                }

                if (numShrinesToInsert > 0)
                {
                    numShrinesToInsert--;
                    var eventScriptName = ScriptedDialogueSceneManager.Instance.GetEventByIconType(TileEventIcon.Shrine);
                    listChoiceTiles[i].scriptedEventName = eventScriptName;
                }
                else if (alreadyHasVoidEncounter)
                {
                    // The void breach counts against the budget of positions open to ambushes and
                    // negative events.
                    numRepeatablePositiveEvents--;
                    var eventScriptName = ScriptedDialogueSceneManager.Instance.GetEventByIconType(TileEventIcon.VoidBreach);
                    listChoiceTiles[i].scriptedEventName = eventScriptName;
                    alreadyHasVoidEncounter = false;
                }
                else if (giveJobUnlockReward)
                {
                    giveJobUnlockReward = false;
                    listChoiceTiles[i].scriptedEventName = jobNodes[0];
                    jobNodes.RemoveAt(0);
                }
                else if (forceLocationNode)
                {
                    forceLocationNode = false;
                    listChoiceTiles[i].scriptedEventName = locationNodes[0];
                    locationNodes.RemoveAt(0);
                }
                else if (giveLegendaryReward)
                {
                    giveLegendaryReward = false;
                    listChoiceTiles[i].scriptedEventName = legendaryNodes[0];
                    legendaryNodes.RemoveAt(0);
                    
                }
            }

            // Both pools keep their last entry when used below, so that entry can be handed out
            // more than once.
            var dungeonSpecificNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetHazards());
            Utility.Shuffle(dungeonSpecificNodes);

            var combatNodes = new List<string>(ScriptedDialogueSceneManager.Instance.GetTraps());
            Utility.Shuffle(combatNodes);

            // 15 percent for one critical-path combat or hazard node, and 5 percent for one
            // critical-path mining node.
            var spawnCombatEncounter = UnityEngine.Random.Range(0, 100) >= 85;
            var spawnTrap = UnityEngine.Random.Range(0, 100) >= 95;

            // Critical-path pass: only critical tiles with no event yet, until 3 or 4 have been
            // handled. Each visited tile counts and is removed even if every roll fails. The
            // RemoveAll afterwards drops the rest, so critical tiles never reach the second pass.
            for (int i = 0; i < listChoiceTiles.Count && numCurEncounters < maxCombatEncounters; i++)
            {
                if (listChoiceTiles[i].IsCriticalPath && listChoiceTiles[i].scriptedEventName.Length == 0)
                {
                    // A successful mining roll also lowers mapRevealNumber by 15.
                    if (spawnTrap && miningNodes.Count > 0)
                    {
                        spawnTrap = false;
                        listChoiceTiles[i].scriptedEventName = miningNodes[0];
                        mapRevealNumber -= 15;
                        miningNodes.RemoveAt(0);
                    }
                    else  if (UnityEngine.Random.Range(0, 100) > 90)
                    {
                        // About a 9 percent roll (91 to 99) for a neutral event, never Unknown,
                        // and no second Fortified.
                        var disallowed = new List<TileEventIcon>() { TileEventIcon.Unknown};

                        if (wasFortifiedEncountered)
                        {
                            disallowed.Add(TileEventIcon.Fortified);
                        }

                        listChoiceTiles[i].scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(listChoiceTiles[i], EventClassificationEnum.Neutral, disallowed);
                        if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(listChoiceTiles[i].scriptedEventName) == TileEventIcon.Fortified)
                        {
                            wasFortifiedEncountered = true;
                        }
                    }
                    else if (NumUniqueDungeonSpecificEventsForDifficultyOnly > 0)
                    {
                        // Next come the unique positive events, kept away from rune, locked loot,
                        // reading, mining, loot and unknown icons.
                        var disallowed = new List<TileEventIcon>()
                        {
                            TileEventIcon.Runes, TileEventIcon.LootLocked,TileEventIcon.Reading, 
                            TileEventIcon.Mining, TileEventIcon.Loot, TileEventIcon.Unknown
                        };

                        if (wasFortifiedEncountered)
                        {
                            disallowed.Add(TileEventIcon.Fortified);
                        }

                        NumUniqueDungeonSpecificEventsForDifficultyOnly--;
                        var eventScriptName =
                            ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(
                                listChoiceTiles[i], EventClassificationEnum.Positive, disallowed);

                        if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(eventScriptName) == TileEventIcon.Fortified)
                        {
                            wasFortifiedEncountered = true;
                        }

                        listChoiceTiles[i].scriptedEventName = eventScriptName;
                    }
                    else if (spawnCombatEncounter && combatNodes.Count > 0)
                    {
                        spawnCombatEncounter = false;

                        // Rolls of 81 to 99 pick a dungeon-specific hazard, otherwise a trap.
                        // RemoveAt runs only while more than one entry is left, so the last one
                        // can be reused.
                        if (dungeonSpecificNodes.Count > 0 && UnityEngine.Random.Range(0, 100) > 80)
                        {
                            listChoiceTiles[i].scriptedEventName = dungeonSpecificNodes[0];
                            if (dungeonSpecificNodes.Count > 1)
                            {
                                dungeonSpecificNodes.RemoveAt(0);
                            }
                        }
                        else
                        {
                            listChoiceTiles[i].scriptedEventName = combatNodes[0];
                            if (combatNodes.Count > 1)
                            {
                                combatNodes.RemoveAt(0);
                            }
                        }
                    }

                    // Names containing lock. in any case set go, forcing the key step below, and
                    // remove the tile from the key candidates.
                    if (listChoiceTiles[i].scriptedEventName.ToLowerInvariant().Contains("lock."))
                    {
                        go = true;
                        eligibleForNormalCombatEncounter.Remove(listChoiceTiles[i]);
                    }

                    // RemoveAt(i--) keeps i on the element that shifts into this slot.
                    numCurEncounters++;
                    listChoiceTiles.RemoveAt(i--);
                }
            }

            // Critical-path tiles not reached above are dropped from further random assignment.
            listChoiceTiles.RemoveAll((c) => { return c.IsCriticalPath; });

            // ========================= Enemy Encouters ======================
            var numAmbushNodes = 0;

            // Ambush budgets, skipped in the intro dungeon: 1 or 2 at difficulty 0 to 2, 2 or 3 at
            // difficulty 3, and 2 to 4 at difficulties 4 and 5.
            if (SystemsManager.Instance.DifficultyOptions.IsInTutorialIntroDungeon == false)
            {
                switch (DungeonDifficulty)
                {
                    case 0:
                    case 1:
                        numAmbushNodes = UnityEngine.Random.Range(1, 3);
                        break;
                    case 2:
                        numAmbushNodes = UnityEngine.Random.Range(1, 3);
                        break;
                    case 3:
                        numAmbushNodes = UnityEngine.Random.Range(2, 4);
                        break;
                    case 4:
                        numAmbushNodes = UnityEngine.Random.Range(2, 5);
                        break;
                    case 5:
                        numAmbushNodes = UnityEngine.Random.Range(2, 5);
                        break;
                }
            }
            

            // Second pass over the first total positions that still have no event. The index test
            // against numRepeatablePositiveEvents below decides where ambushes and negative events
            // may go.
            for (int i = 0; i < total; i++)
            {
                if (i >= listChoiceTiles.Count)
                {
                    break;
                }

                if (listChoiceTiles[i].scriptedEventName != "")
                {
                    continue;
                }
                
                // Rolls 0 to 4, about 5 percent, give a mining node while any remain.
                if (UnityEngine.Random.Range(0, 100) <= 4 && miningNodes.Count > 0)
                {
                    listChoiceTiles[i].scriptedEventName = miningNodes[0];
                    mapRevealNumber -= 15;
                    miningNodes.RemoveAt(0);
                }
                else if (UnityEngine.Random.Range(0, 100) > 90)
                {
                    // A neutral event with the Fortified and Unknown limits applied.
                    var disallowed = new List<TileEventIcon>();

                    if (wasFortifiedEncountered)
                    {
                        disallowed.Add(TileEventIcon.Fortified);
                    }
                    if (wasUnknownEncountered)
                    {
                        disallowed.Add(TileEventIcon.Unknown);
                    }

                    listChoiceTiles[i].scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(listChoiceTiles[i], EventClassificationEnum.Neutral, disallowed);

                    if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(listChoiceTiles[i].scriptedEventName) == TileEventIcon.Fortified)
                    {
                        wasFortifiedEncountered = true;
                    }
                    if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(listChoiceTiles[i].scriptedEventName) == TileEventIcon.Unknown)
                    {
                        wasUnknownEncountered = true;
                    }

                    if (listChoiceTiles[i].scriptedEventName == "")
                    {
                        // An empty result retries the same index with fresh rolls on the next
                        // iteration.
                        i--; // reprocess this tile if we got no event for it
                    }
                }
                else if (i <= numRepeatablePositiveEvents && GetTilesWithinRange(listChoiceTiles[i], 1).Count > 1)
                {
                    // The post-decrement spends one ambush per check: a budget of 2 allows two,
                    // and the third check sees 0 and places a negative event instead. This branch
                    // also needs more than one other room within range 1.
                    if (combatNodes.Count > 0 && numAmbushNodes-- > 0)
                    {
                        if (dungeonSpecificNodes.Count > 0 && UnityEngine.Random.Range(0, 100) > 80)
                        {
                            listChoiceTiles[i].scriptedEventName = dungeonSpecificNodes[0];
                            if (dungeonSpecificNodes.Count > 1)
                            {
                                dungeonSpecificNodes.RemoveAt(0);
                            }
                        }
                        else
                        {
                            listChoiceTiles[i].scriptedEventName = combatNodes[0];
                            if (combatNodes.Count > 1)
                            {
                                combatNodes.RemoveAt(0);
                            }
                        }
                    }
                    else
                    {
                        // Negative events here exclude the rewarding icons such as loot, shrine,
                        // runes, tracks and fortified.
                        var disallowed = new List<TileEventIcon>()
                        {
                            TileEventIcon.Reading, TileEventIcon.Fortified, TileEventIcon.Runes, 
                            TileEventIcon.Shrine, TileEventIcon.Tracks, TileEventIcon.Loot, 
                            TileEventIcon.LootLocked
                        };

                        if (wasUnknownEncountered)
                        {
                            disallowed.Add(TileEventIcon.Unknown);
                        }

                        listChoiceTiles[i].scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(listChoiceTiles[i], EventClassificationEnum.Negative, disallowed);

                        if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(listChoiceTiles[i].scriptedEventName) == TileEventIcon.Unknown)
                        {
                            wasUnknownEncountered = true;
                        }
                    }
                }
                else
                {
                    // Remaining positions get a positive event other than weak loot.
                    var disallowed = new List<TileEventIcon>() { TileEventIcon.WeakLoot };

                    if (wasFortifiedEncountered)
                    {
                        disallowed.Add(TileEventIcon.Fortified);
                    }
                    if (wasUnknownEncountered)
                    {
                        disallowed.Add(TileEventIcon.Unknown);
                    }

                    var eventScriptName =
                        ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(
                            listChoiceTiles[i], EventClassificationEnum.Positive, disallowed);

                    if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(eventScriptName) == TileEventIcon.Fortified)
                    {
                        wasFortifiedEncountered = true;
                    }
                    if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(eventScriptName) == TileEventIcon.Unknown)
                    {
                        wasUnknownEncountered = true;
                    }

                    listChoiceTiles[i].scriptedEventName = eventScriptName;
                }

                // Same lock. check as the critical-path pass, applied to whatever this pass
                // placed.
                if (listChoiceTiles[i].scriptedEventName != "")
                {
                    if (listChoiceTiles[i].scriptedEventName.ToLowerInvariant().Contains("lock."))
                    {
                        go = true;
                        eligibleForNormalCombatEncounter.Remove(listChoiceTiles[i]);
                    }
                }
            }

            // Assign guaranteed positive outcome for secret events, but could lead to combat since its just one session of encounters
            foreach (var t in secretTiles)
            {
                // Every secret tile is overwritten with a positive event without icon limits,
                // whatever the passes above gave it.
                t.scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(t, EventClassificationEnum.Positive, new List<TileEventIcon>());
            }

            //==================================================

            eligibleForNormalCombatEncounter.RemoveAll((d) => { return d.IsCriticalPath; });
     

            // randomly assign a locked event somewhere 
            Utility.Shuffle(lockedPaths);
            // Locks exactly one path, the first non-null entry of the shuffled list, and only
            // while a key candidate exists.
            if (eligibleForNormalCombatEncounter.Count > 0)
            {
                for (int i = 0; i < lockedPaths.Count; i++)
                {
                    if (lockedPaths[i] != null)
                    {
                        lockedPaths[i].Locked = true;
                        pathsToLock.Add(lockedPaths[i]);
                        break;
                    }
                }
            }

            // Key placement runs when a path was locked or any lock event was placed.
            if (pathsToLock.Count > 0 || go)
            {
                // --- Make sure that there is some ligit path walkability for locked
                // stuff to access so people dont get stuck or softlocked.
                for (int i = 0; i < eligibleForNormalCombatEncounter.Count; i++)
                {
                    // Candidates with no route from the spawn tile are removed, so the key is not
                    // put where the party cannot reach it.
                    if (MapManager.GetTilesToDestination(spawnPos, eligibleForNormalCombatEncounter[i], true).Count == 0)
                    {
                        eligibleForNormalCombatEncounter.RemoveAt(i--);
                    }
                }


                // Runs only when the party holds no key. With no candidate left, the key goes
                // straight into the guild inventory. Otherwise a random candidate gets it as a
                // battle reward if it is a potential battle, or gets a key event.
                if (PartyManager.Instance.GetItemFromInventory("tio_DungeonKey") == null)
                {
                    if (eligibleForNormalCombatEncounter.Count == 0)
                    {
                        Debug.LogError("Yikes! Couldnt find a place for a key in the dungeo so just give it to the user so we dont get stuck potentially");
                        GuildManager.Instance.AddNewItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_DungeonKey"));
                    }
                    else
                    {
                        Utility.Shuffle(eligibleForNormalCombatEncounter);
                        tileForBossEnemyEncounter = eligibleForNormalCombatEncounter[0];
                        if (tileForBossEnemyEncounter.isPotentialBattleEncounter)
                        {
                            tileForBossEnemyEncounter.combatRewards.Add("tio_DungeonKey");
                        }
                        else
                        {
                            tileForBossEnemyEncounter.scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableKeyEventForDungeon();
                        }
                    }
                }

                // if there is no path, force an event behind a locked path to reward the player for achieving it
                foreach (var tile in listChoiceTiles)
                {
                    // Only the first empty room with no route from spawn and exactly one
                    // neighbouring room gets the event; the break stops after one.
                    if (tile.IsEmpty)
                    {
                        if (MapManager.GetTilesToDestination(spawnPos, tile, true).Count == 0)
                        {
                            Debug.LogWarning("Checking to see if we should force an event behind a locked door");
                            if (GetTilesWithinRange(tile, 1).Count == 1)
                            {
                                Debug.LogWarning("Now actually forcing an event behind a locked door");
                                tile.scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableEventForDungeon(tile, EventClassificationEnum.Positive, new List<TileEventIcon>()
                                { TileEventIcon.MapFragment, TileEventIcon.Tracks, TileEventIcon.WeakLoot});
                                break;
                            }
                        }
                    }
                }
            }

            // ================================
            // pick out locked paths
            for (int i = 0; i < blockedPaths.Count; i++)
            {
                // A path that is already locked is not also blocked.
                if (pathsToLock.Contains(blockedPaths[i]))
                {
                    blockedPaths.RemoveAt(i--);
                }
            }
            Utility.Shuffle(blockedPaths);

            // 0 to 2 blocked paths, or 2 in the intro dungeon. Cave-ins add 2 with a floor of 3: 0
            // becomes 3, and 2 becomes 4.
            int blockedPathsAvail = UnityEngine.Random.Range(0, 3);


            if(SystemsManager.Instance.DifficultyOptions.IsInTutorialIntroDungeon == true)
            {
                blockedPathsAvail = 2;
            }

            if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.CaveIns))
            {
                blockedPathsAvail += 2;
                blockedPathsAvail = Mathf.Max(3, blockedPathsAvail);
            }

            // Blocks the first blockedPathsAvail entries of the shuffled list; a null entry uses
            // up a slot without blocking anything.
            for (int i = 0; i < blockedPaths.Count && i < blockedPathsAvail; i++)
            {
                if (blockedPaths[i] != null)
                {
                    blockedPaths[i].Blocked = true;
                }
            }
        }

        // number crunching to finallize the animation speeds of walking with that unusul grid system setup we have so there isnt a warp 
        // of a speed if things go from moving long to short distance to move
        foreach (var path in MapManager.TilesPaths)
        {
            // Checks the four orthogonal neighbours of each path cell; the non-null ones are the
            // rooms it connects.
            var closeTiles = new List<TileObject>();
            closeTiles.Add(TileGrid[path.x - 1, path.y]);
            closeTiles.Add(TileGrid[path.x + 1, path.y]);
            closeTiles.Add(TileGrid[path.x, path.y - 1]);
            closeTiles.Add(TileGrid[path.x, path.y + 1]);
            // Walls are null cells, so only rooms or paths survive this filter.
            closeTiles = closeTiles.FindAll((d) => { return d != null; });

            // InitTilePath receives the first two neighbours in left, right, down, up order, so
            // every path cell is expected to touch two rooms.
            path.InitTilePath(closeTiles[0], closeTiles[1]);
        }

        // Called once the floor's content is in place.
        MapManager.SetBountyEvent();

        // Then add in some combat encounters, the enemies are randomised in the combat encounter itself
        tempFloor.numCombatEncounters = tempMapOccupyList.Count;
        // A boss tile stands in for one battle: five Combat markers plus a boss give four battles.
        // IsThereABossTileAvailable also marks that boss tile as scouted.
        if (IsThereABossTileAvailable() == true)
        {
            tempFloor.numCombatEncounters--;
        }

        var placedCombatEncounters = new List<TileObject>();
        // Battles go to random Combat markers without repeats. Enemies come from the active
        // quest's enemy category group.
        for (int i = 0; i < tempFloor.numCombatEncounters; i++)
        {
            if (tempMapOccupyList.Count == 0)
            {
                break;
            }

            // Each pick is removed from the list, so no tile gets two battles in this loop.
            var index = UnityEngine.Random.Range(0, tempMapOccupyList.Count);
            var tile = tempMapOccupyList[index];
            var newBattle = new BattleEncounter();
            tile.battleEncounter.Add(newBattle);

            newBattle.SetEnemies(
                CombatEncounterManager.Instance.GetEncounter(curQuest.EnemyCategoryGroup), new List<EnemyVariantType>()
            );

            tempMapOccupyList.RemoveAt(index);
            placedCombatEncounters.Add(tile);
        }

        // put down some tracks on empty tiles
        var numTracks = UnityEngine.Random.Range(0, 100) >= 50 ? 2 : 1;
        // One or two draws from a shuffled copy of the rooms. A drawn tile that isn't empty is
        // skipped, so fewer tracks can appear. The Tracker job marks placed tracks as scouted.
        var shuffledTiles = new List<TileObject>(OccupiedTiles);
        Utility.Shuffle(shuffledTiles);
        for (int i = 0; i < numTracks && i < shuffledTiles.Count; i++)
        {
            if (shuffledTiles[i].IsEmpty)
            {
                if (PartyManager.Instance.HasJob(CharacterJobEnum.Tracker))
                {
                    shuffledTiles[i].wasScouted = true;
                }

                shuffledTiles[i].scriptedEventName = "SE.DungeonTracks";
            }
        }

        // The Scavenger job reveals every loot and weak loot room on the map.
        if (PartyManager.Instance.HasJob(CharacterJobEnum.Scavenger))
        {
            foreach (var tile in OccupiedTiles)
            {
                var icon = ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName);
                if (icon == TileEventIcon.Loot || icon == TileEventIcon.WeakLoot)
                {
                    tile.wasScouted = true;

                    var tempTile = MapManager.GetMapTile(tile);
                    if (tempTile != null)
                    {
                        tempTile.BeenScouted = true;
                        tempTile.EventIcon.ShowIcon(tile, true);
                    }
                }
            }
        }

        // Switches to the tile view only after all generation is complete.
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);
    }

    /// <summary>
    /// Finishes a save load once the loader reports it is fully loaded. After a 0.1 s wait it runs
    /// MapManager.PostLoad and then handles saves older than Boot.DungeonUpdate7005BuildNumber.
    /// </summary>
    private IEnumerator _finishedLoading()
    {
        while (TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        MapManager.PostLoad();

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.DungeonUpdate7005BuildNumber)
        {
            if (SystemsManager.Instance.DifficultyOptions.IsInTutorialIntroDungeon == false)
            {
                // Outside the intro dungeon the party is sent out, and this flag makes ExitDungeon
                // leave the travel destination in place.
                FORCING_EXIT_DUNGEON_WITHOUT_NEGATIVES = true;

                var p = PopupManager.Instance.SpawnGenPop("ALERT", "Patch 0.7.000 heavily modified the way dungeon exploration " +
                    "works. You will need to be sent back to the worldmap and restart the current dungeon. The usual negative effects " +
                    "of leaving a dungeon early will not apply.");

                // The Exit button prepares the end of the dungeon in PartyManager before running
                // ExitDungeon.
                p.AddButton("Exit", () => 
                { 
                    PartyManager.Instance.PrepareForEndOfDungeon();
                    ExitDungeon();
                });

                p.Show();
            }
            else
            {
                // In the intro dungeon play continues, with the time mod frequency re-applied from
                // the difficulty options and the time text refreshed.
                MapManager.DungeonTime.NumPipsPerMod = SystemsManager.Instance.DifficultyOptions.TimeModFrequency;
                MapManager.DungeonTime.UpdateText();
            }
        }
    }

    /// <summary>
    /// Linear scan of OccupiedTiles for rooms within range of tile, leaving out tile itself. Path
    /// cells are never counted because they aren't in that list.
    /// </summary>
    public List<TileObject> GetTilesWithinRange(TileObject tile, int range)
    {
        var tempList = new List<TileObject>();

        foreach (var otherTile in OccupiedTiles)
        {
            if (TileDistance(otherTile, tile) <= range && tile != otherTile)
            {
                tempList.Add(otherTile);
            }
        }

        return tempList;
    }

    public int TileDistance(TileObject t0, TileObject t1)
    {
        // Manhattan distance halved with integer division, since rooms joined by a path cell sit
        // two cells apart. Rooms at (10,10) and (12,10) are 1 apart; (10,10) and (11,12) also give
        // (2+1)/2 = 1.
        return (Mathf.Abs(t1.y - t0.y) + Mathf.Abs(t1.x - t0.x)) / 2;
    }

    public void RevealExit()
    {
        var tileVis = MapManager.GetExitTile();
        if (tileVis != null)
        {
            // Shows the exit tile's connections and its icon without the party visiting it.
            tileVis.UpdateConnections(true, true);
            tileVis.EventIcon.ShowIcon(tileVis.TileObject, true);
        }
    }

    /// <summary>
    /// Reveals every room whose event maps to icon and marks its map tile scouted; rooms without a
    /// map tile are skipped.
    /// </summary>
    public void RevealAllOfIcon(TileEventIcon icon)
    {
        foreach (var tile in OccupiedTiles)
        {
            if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName) == icon)
            {
                var tempTile = MapManager.GetMapTile(tile);
                if (tempTile != null)
                {
                    tempTile.BeenScouted = true;
                    tempTile.EventIcon.ShowIcon(tile, true);
                }
            }
        }
    }

    public void RevealShrines()
    {
        var hasShrine = false;
        foreach (var tile in OccupiedTiles)
        {
            if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName) == TileEventIcon.Shrine)
            {
                hasShrine = true;
                var tempTile = MapManager.GetMapTile(tile);
                if (tempTile != null)
                {
                    tempTile.BeenScouted = true;
                    tempTile.EventIcon.ShowIcon(tile, true);
                }
            }
        }

        // A popup reports when no room holds a shrine.
        if (hasShrine == false)
        {
            var popup = PopupManager.Instance.SpawnGenPop("Shrines", "There are no Shrines to be found.");
            popup.AddOkButton();
            popup.Show(true);
        }
    }

    /// <summary>
    /// Builds a weather list for the tileset, starts the matching ambience, reapplies the ambient
    /// light and hands the list to CombatWeather. Sewer, city and fort tilesets get an empty list
    /// and no ambience here.
    /// </summary>
    private void UpdateDungeonWeather()
    {
        var weather = new List<WeatherConditions>();

        switch (mFloorTiles[0].mTileSetType)
        {
            case TileSetType.crypt:
            case TileSetType.cave:
                weather.Add(WeatherConditions.MediumDarkFog);
                FModSounds.Instance.PlayAmbience(FModEvents.CaveAmbience);
                break;
            case TileSetType.snow:
                // An active blizzard regional event forces blizzard and skips the day or night
                // roll.
                var RW_HasBlizzard = GuildManager.Instance.GetCurrentRegionalWorldEvents().Find(d => d.EventData.EventId == RegionalWorldEventEnum.Blizzard) != null;

                if (RW_HasBlizzard == true)
                {
                    weather.Add(WeatherConditions.SnowBlizzard);
                }
                else
                {
                    var rand = UnityEngine.Random.Range(0, 100);

                    // Rolls 0 to 10 give fog only, 11 to 70 light snow and 71 to 99 heavy snow:
                    // 11, 60 and 29 percent. A second roll then gives daytime 86 percent of the
                    // time.
                    if (rand <= 10)
                    {
                        weather.Add(WeatherConditions.SnowFogOnly);
                    }
                    else if (rand <= 70)
                    {
                        weather.Add(WeatherConditions.SnowLight);
                    }
                    else
                    {
                        weather.Add(WeatherConditions.SnowHeavy);
                    }

                    rand = UnityEngine.Random.Range(0, 100);
                    if (rand <= 85)
                    {
                        weather.Add(WeatherConditions.Daytime);
                    }
                    else
                    {
                        weather.Add(WeatherConditions.Nighttime);
                    }
                }
                break;
            case TileSetType.plains:
            case TileSetType.marsh:
            case TileSetType.sand:
                // Rolls 0 to 85 give daytime, 86 percent; the rest give nighttime.
                var rand2 = UnityEngine.Random.Range(0, 100);
                if (rand2 <= 85)
                {
                    weather.Add(WeatherConditions.Daytime);
                }
                else
                {
                    weather.Add(WeatherConditions.Nighttime);
                }
                FModSounds.Instance.PlayAmbience(FModEvents.ForestAmbience);
                break;
            case TileSetType.sewer:
                break;
            case TileSetType.cityGreen:
                break;
            case TileSetType.citySnow:
                break;
            case TileSetType.fort:
                break;
        }

        // Same -1 rule as in GenerateFloor. LoadData also calls this, and there nothing else sets
        // the light.
        var ambientIntensity = GetCurrentTileSettingsDetails().AmbientLightIntensity;
        if (ambientIntensity == -1)
        {
            ambientIntensity = UnityEngine.Random.Range(0.55f, 0.75f);
        }

        AmbientLight.intensity = ambientIntensity;

        Weather.SetWeather(weather);
    }

    /// <summary>
    /// Two-argument form with forcePos false.
    /// </summary>
    public void SetPartyFiguresPosition(TioDungeonTile tile)
    {
        SetPartyFiguresPosition(tile, false);
    }

    public void SetPartyFiguresPosition(TioDungeonTile tile, bool forcePos)
    {
        // Teleports when forced or when farther than 500 units, clearing fog at the target.
        // Shorter moves walk there.
        if (forcePos || Vector3.Distance(PartyFigures.transform.position, tile.CachedWorldPosition) > 500)
        {
            PartyFigures.transform.position = tile.CachedWorldPosition;
            tile.ClearFog();
        }
        else
        {
            StartCoroutine(WalkPartyToPosition(tile));
        }
    }

    private IEnumerator WalkPartyToPosition(TioDungeonTile tile)
    {
        var posToBe = tile.CachedWorldPosition;
        TinyTween.Vector3Tween tween = new TinyTween.Vector3Tween();
        // A faded-out screen gives a zero duration, so the move completes at once.
        tween.Start(PartyFigures.transform.position, posToBe, Loader.Instance.IsScreenFadedOut ? 0 : DungeonMapManager.MoveToTileTimeLength, TinyTween.ScaleFuncs.SineEaseInOut);
        tile.ClearFog();
        // With NotInADungeon set the loop is skipped and the party snaps straight to the end
        // position.
        if (NotInADungeon == false)
        {
            while (tween.State == TinyTween.TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                // x and y are rounded to whole units each frame; z is taken as it is.
                PartyFigures.transform.position = new Vector3(Mathf.Round(tween.CurrentValue.x), Mathf.Round(tween.CurrentValue.y), tween.CurrentValue.z);
                yield return null;
            }
        }

        // The party ends exactly on the target whether or not the loop ran, and fog is cleared
        // again there.
        PartyFigures.transform.position = tween.EndValue;
        tile.ClearFog();
        yield break;

    }

    /// <summary>
    /// With requireNoEvent, only rooms with no event, secret, entrance flag, battle marker or
    /// shrine flag qualify, and the result is null when none do.
    /// </summary>
    public TileObject GetRandomTile(bool requireNoEvent)
    {
        if (requireNoEvent)
        {
            var tiles = OccupiedTiles.Where((d) => { return d.scriptedEventName == "" && d.secret == null && !d.isEntrance && !d.isPotentialBattleEncounter && !d.potentialShrine; }).ToList();
            if (tiles.Count == 0)
            {
                return null;
            }

            var i = UnityEngine.Random.Range(0, tiles.Count);
            return tiles[i];
        }

        // Any room at all. OccupiedTiles must not be empty here, or the index access throws.
        var index = UnityEngine.Random.Range(0, OccupiedTiles.Count);
        return OccupiedTiles[index];
    }

    /// <summary>
    /// Adds one battle from group to a random room that holds nothing and reveals its icon. Nothing
    /// happens when no room qualifies.
    /// </summary>
    public void AddRandomNewEncounter(string group)
    {
        var eligible = new List<TileObject>();

        // The current tile, the entrance, the exit, and rooms with a dialogue, event, battle,
        // secret or trap are all excluded.
        for (int i = 0; i < Instance.OccupiedTiles.Count; i++)
        {
            var tile = Instance.OccupiedTiles[i];

            if (Instance.MapManager.CurrentTile.TileObject == tile) { continue; }
            if (tile.isEntrance) { continue; }
            if (tile.dialogueEventName != "") { continue; }
            if (tile.scriptedEventName != "") { continue; }
            if (tile.battleEncounter.Count > 0) { continue; }
            if (tile.isExit != false) { continue; }
            if (tile.secret != null) { continue; }
            if (tile.trap != null) { continue; }

            eligible.Add(tile);
        }

        if (eligible.Count > 0)
        {
            var rand = eligible[UnityEngine.Random.Range(0, eligible.Count)];

            var newBattle = new BattleEncounter();
            newBattle.SetEnemies(CombatEncounterManager.Instance.GetEncounter(group), new List<EnemyVariantType>());

            rand.battleEncounter.Add(newBattle);

            // The chosen room is expected to have a map tile, since its icon is shown directly.
            Instance.MapManager.GetMapTile(rand).EventIcon.ShowIcon(rand, true);
        }
    }

    /// <summary>
    /// Parses a bracketed metadata string. Each &lt;...&gt; segment becomes a lootable object whose
    /// (...) parts hold loot and whose rest is name|keyIndex. After those segments are removed, the
    /// header is start|end|key|event|enemy|shrine. Empty data leaves every output at its default.
    /// </summary>
    private void ParseTileMetaData(string data, 
        out bool isStartPoint, out bool isEndPoint, out int keyRequired, out string ScriptedEventTrigger, out bool PotentialEnemyEncounter, out bool PotentialShrine, List<LootableObjectData> lootableObjects)
    {
        isStartPoint = false;
        isEndPoint = false;
        keyRequired = -1;
        ScriptedEventTrigger = "";
        PotentialEnemyEncounter = false;
        PotentialShrine = false;

        LootDetails tempLootDetail;

        if (data != "")
        {
            // Square brackets are stripped first, so only the angle and round bracket segments and
            // the header remain.
            data = data.Replace("[", "");
            data = data.Replace("]", "");

            var enumer = Utility.GetSubStrings(data, "<", ">");

            foreach (var s in enumer)
            {
                var copy = s;

                var newLootableObject = new LootableObjectData();

                // Loot strings are taken from the segment and then cut out, leaving name|keyIndex.
                var getlootstrings = Utility.GetSubStrings(copy, "(", ")");
                copy = Utility.RemoveBetween(copy, '(', ')');

                foreach (var lootString in getlootstrings)
                {
                    var split = lootString.Split('|');

                    foreach (var splitString in split)
                    {
                        tempLootDetail = new LootDetails();

                        int goldAmount = 0;
                        // Entries ending in the coin letter with a number before it, and without
                        // key, are recognised as gold but only log a warning.
                        if (splitString != ""
                            && !splitString.ToLowerInvariant().Contains("key")
                            && splitString[splitString.Length - 1] == Utility.CoinAbbrev.ToCharArray()[0]
                            && int.TryParse(splitString.Substring(0, splitString.Length - 1), out goldAmount))
                        {
                            Debug.LogWarning("Need to add in gold as a lootable thing");
                        }

                        if (tempLootDetail.uniqueItemId != ShortGuid.Empty)
                        {
                            newLootableObject.Contents.Add(tempLootDetail);
                        }
                    }
                }

                var split2 = copy.Split('|');
                newLootableObject.ObjectName = split2[0];
                // int.Parse throws when the key index is missing or not a number.
                newLootableObject.KeyIndexRequired = int.Parse(split2[1]);

                lootableObjects.Add(newLootableObject);
            }

            data = Utility.RemoveBetween(data, '<', '>');

            // Example: header 1|0|-1|SE.X|1|0 gives start true, end false, key -1, event SE.X,
            // enemy true and shrine false. Fields that fail TryParse keep their defaults.
            var splitData = data.Split('|');

            int parsed = 0;
            if (int.TryParse(splitData[0], out parsed))
            {
                isStartPoint = (parsed == 1);
            }
            if (int.TryParse(splitData[1], out parsed))
            {
                isEndPoint = (parsed == 1);
            }
            if (int.TryParse(splitData[2], out parsed))
            {
                keyRequired = parsed;
            }
            if (splitData.Length > 2)
            {
                ScriptedEventTrigger = splitData[3];
            }
            if (int.TryParse(splitData[4], out parsed))
            {
                PotentialEnemyEncounter = (parsed == 1);
            }
            if (int.TryParse(splitData[5], out parsed))
            {
                PotentialShrine = (parsed == 1);
            }
        }
    }

    /// <summary>
    /// Scene setup. MapManager has to exist before the coroutines started here use it, and the
    /// fader starts opaque so the first fade reveals the scene.
    /// </summary>
    private void Awake()
    {
        NewCodexEntry.SetActive(false);

        // Weather is stopped until ShowDungeonVisuals starts it inside a tile scene.
        Weather.StopWeather();

        // Built with the scene's DungeonTime; GenerateNewFloorAndGoToIt later replaces it for each
        // new floor.
        MapManager = new DungeonMapManager(FindObjectOfType<DungeonTime>());
        // Found by name and disabled. FixedUpdate renders it manually and copies the main camera's
        // background colour into it first.
        reflectionCamera = GameObject.Find("ReflectionCamera").GetComponent<Camera>();
        reflectionCamera.backgroundColor = CameraAnimManager.GetCamera().backgroundColor;
        reflectionCamera.enabled = false;


        mFader = GameObject.FindGameObjectWithTag("Canvas").transform.Find("Fader").gameObject;
        mFader.GetComponent<CanvasGroup>().alpha = 1.0f;

        // Cleared before DoTransitionAnimation starts; after its 0.5 s delay that coroutine waits
        // until ShowDungeonVisuals sets this again.
        READY_TO_TRANSITION_IN = false;
        StartCoroutine(DoTransitionAnimation(0.5f, 0.8f));

        mDungeonDetails = new DungeonDetails(DungeonSize.LARGE, 1);
        mDungeonDetails.GenerateLoot();

        ScoutingMessage.gameObject.SetActive(false);

        // Reseeds Unity's generator with a value drawn from the generator itself.
        UnityEngine.Random.InitState(UnityEngine.Random.Range(0, int.MaxValue));

        GlobalPrefabs.Instance.SceneInit("Dungeons");

        // Floor generation waits for the quest and dialogue loader inside this coroutine.
        StartCoroutine(DoTileEnginePostInit());
    }

    /// <summary>
    /// Pathfinds between the current map tile and destination in both directions, keeps the shorter
    /// route and maps grid tiles to map tiles, dropping any without one. Exceptions are logged and
    /// give back whatever was collected.
    /// </summary>
    private List<TioDungeonTile> GetTilesToDestination(TioDungeonTile destination)
    {
        var tilesToDeestination = new List<TioDungeonTile>();
        try
        {
            if (MapManager != null && MapManager.CurrentTile != null && destination != null && destination.TileObject != null)
            {
                var path = Utility.Pathfind(TileGrid, new Vector2(MapManager.CurrentTile.TileObject.x, MapManager.CurrentTile.TileObject.y),
                    new Vector2(destination.TileObject.x, destination.TileObject.y), false);

                var path2 = Utility.Pathfind(TileGrid, new Vector2(destination.TileObject.x, destination.TileObject.y),
                   new Vector2(MapManager.CurrentTile.TileObject.x, MapManager.CurrentTile.TileObject.y), false);

                // path2 runs from destination to current, so it is reversed to keep the
                // current-to-destination order.
                if (path2.Count < path.Count)
                {
                    path2.Reverse();
                    path = path2;
                }

                foreach (var tile in path)
                {
                    var tempTile = MapManager.GetMapTile(tile);
                    if (tempTile != null)
                    {
                        tilesToDeestination.Add(tempTile);
                    }
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        return tilesToDeestination;
    }

    public void IfCanMoveToTileThenDo()
    {
        StartCoroutine(_moveToTilesAlongPath());
    }

    /// <summary>
    /// Walks the party along the highlighted route one tile at a time. Nothing happens unless the
    /// map is idle.
    /// </summary>
    IEnumerator _moveToTilesAlongPath()
    {
        AbortTileTraversal = false;

        if (MapManager.IsIdle == true)
        {
            // Selecting the tile the party is standing on re-selects it instead of moving.
            if (CurHighlightedTile == MapManager.CurrentTile)
            {
                CurHighlightedTile.SetAsCurrent(true);
            }
            else
            {
                var tiles = MapManager.HighlightingTiles;
                // List.Reverse works in place on the list HighlightingTiles returns, and the walk
                // follows that reversed order.
                tiles.Reverse();

                foreach (var tile in tiles)
                {
                    if (tile != MapManager.CurrentTile)
                    {
                        // A refused move ends the walk at once.
                        var couldWeMove = MapManager.TryMoveToMapTile(tile);
                        if (couldWeMove == false)
                        {
                            break;
                        }

                        FModSounds.Instance.PlayOneShot(FModEvents.DungeonTilesWalkSewer);

                        tile.MoveToTile();

                        // Waits while the step is in progress, unless an event starts or the map
                        // is hidden.
                        while (MapManager.IsIdle == false && ScriptedDialogueSceneManager.Instance.IsEventRunning == false && MapManager.ShowingMap == true)
                        {
                            yield return null;
                        }

                        // Stops after any step that started an event, hid the map, was aborted, or
                        // brought up a tutorial tooltip.
                        if (ScriptedDialogueSceneManager.Instance.IsEventRunning == true
                            || MapManager.ShowingMap == false
                            || AbortTileTraversal == true || TutorialTooltip.IsShown)
                        {
                            break;
                        }
                    }
                }
            }
        } 

        // Cleared so a stale abort doesn't stop the next walk.
        AbortTileTraversal = false;
    }

    public void ToggleLegend()
    {
        SetLegendVisible(!Legend.activeInHierarchy);
    }

    public void SetLegendVisible(bool vis)
    {
        Legend.SetActive(vis);
    }

    /// <summary>
    /// Toggles scouting mode by flipping the message's visibility. It then starts or ends scouting
    /// on every room's map tile and refreshes the hints.
    /// </summary>
    public void ToggleScoutingMode()
    {
        NewCodexEntry.SetActive(false);
        ScoutingMessage.gameObject.SetActive(!ScoutingMessage.gameObject.activeSelf);

        if (ScoutingMessage.gameObject.activeSelf)
        {
            var tilesFound = 0;
            foreach (var tile in OccupiedTiles)
            {
                // Counts the rooms whose map tile accepted scouting, to choose between the prompt
                // and the nothing-in-range text.
                if (MapManager.GetMapTile(tile).StartScoutingMode())
                {
                    ++tilesFound;
                }
            }
            if (tilesFound > 0)
            {
                if (TioInputManager.UsingController)
                {
                    ScoutingMessage.SetText("<sprite name=\"XboxOne-a\"> Select Tile To Scout");
                }
                else
                {
                    ScoutingMessage.SetText("<sprite name=\"PC-leftClick\"> Select Tile To Scout");
                }
            }
            else
            {
                ScoutingMessage.SetText("<color=red>No tiles to Scout in range</color>");
            }
        }
        else
        {
            foreach (var tile in OccupiedTiles)
            {
                MapManager.GetMapTile(tile).EndScoutingMode();
            }
        }

        UpdateHints();
    }

    public void ScoutTile(TioDungeonTile tile)
    {
        MapManager.ScoutTile(tile);
    }

    public bool AreWeInScoutingMode()
    {
        return this.ScoutingMessage.gameObject.activeSelf;
    }

    /// <summary>
    /// Handles the actions registered in OnEnable. It returns true only when the camping popup or
    /// escape options open, or a walk abort is requested; every other path returns false, including
    /// Confirm, which has no case.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        switch(action)
        {
            case "OpenCodex":
                if(inputValue.AsBool)
                {
                    // The codex opens either on an idle map or during combat.
                    if( (MapManager.ShowingMap == true && MapManager.IsIdle == true) || CombatEngineTIO.Instance.IsCombatActive)
                    {
                        CodexDatabase.Instance.ShowCodex(EnemyStatsUI.CODEX_FORCED);
                    }
                }
                break;
            case "Open Quest Journal":
                // Journal, legend, company, camping and inventory need the map shown and idle;
                // journal and legend also need combat inactive.
                if (inputValue.AsBool && MapManager.ShowingMap == true && MapManager.IsIdle == true && CombatEngineTIO.Instance.IsCombatActive == false)
                {
                    SystemsManager.Instance.ShowHideQuestJournal(PartyManager.Instance.CurrentlActiveQuestBeingRun);
                }
                break;
            case "Show Legend":
                if (inputValue.AsBool && MapManager.ShowingMap == true && MapManager.IsIdle == true && CombatEngineTIO.Instance.IsCombatActive == false)
                {
                    SetLegendVisible(!Legend.activeInHierarchy);
                }
                break;
            case "Open Company Management":
                if (inputValue.AsBool && MapManager.ShowingMap == true && MapManager.IsIdle == true)
                {
                    SystemsManager.Instance.ShowHideCharacterSystem();
                }
                break;
            case "Begin Camping":
                if (inputValue.AsBool && MapManager.ShowingMap == true && MapManager.IsIdle == true)
                {
                    RestingManager.Instance.ShowPreCampingPopup();
                    return true;
                }
                break;
            case "ScoutDungeon":             
                if (inputValue.AsBool && MapManager.ShowingMap == true)
                {
                    if(MapManager.IsIdle)
                    {
                        // Scouting toggles only on an idle map when PartyManager allows it.
                        if (PartyManager.Instance.CanWeScout() == true)
                        {
                            this.ToggleScoutingMode();
                        }
                    }
                }

                break;
            case "Open Inventory":
                if (inputValue.AsBool && MapManager.ShowingMap == true && MapManager.IsIdle == true)
                {
                    SystemsManager.Instance.ShowHideInventory();
                }
                break;
            case "OpenMenu":
                if (inputValue.AsBool)
                {
                    // During scouting, the menu action only leaves scouting mode.
                    if (AreWeInScoutingMode())
                    {
                        ToggleScoutingMode();
                    }
                    else
                    {

                        if (SystemsManager.Instance.GetCanExitCleanly())
                        {
                            // Escape options open when the map is idle and shown, or when the map
                            // is hidden.
                            if ((MapManager.IsIdle == true && MapManager.ShowingMap == true) || MapManager.ShowingMap == false)
                            {
                                SystemsManager.Instance.ShowEscapeOptions();
                                return true;
                            }
                        }

                        // When escape options can't open, the first press requests a walk abort;
                        // another press while the flag is still set does nothing.
                        if (AbortTileTraversal == false)
                        {
                            AbortTileTraversal = true;
                            return true;
                        }
                    }
                }
                break;
        }
        return false;
    }

    public void SetHighlightedTile(TioDungeonTile tile)
    {
        CurHighlightedTile = tile;
    }

    public void OnStateChanged(GameState oldState, GameState newState)
    {
        if (oldState == GameState.InTransitionTonNewArea)
        {
            return;
        }
    }

    /// <summary>
    /// Subscriptions made here are matched by OnDisable. The input list is rebuilt, binding each
    /// action to HandleInput.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        EventManager.Instance.OnEnterNewDungeonFloor += OnNewDungeonFloor;
        EventManager.Instance.OnGameStateChanged += OnStateChanged;
        EventManager.Instance.OnStatusTextEnded += Instance_OnStatusTextEnded;

        this.Inputs = new List<TioInputRegister>();
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Open Inventory", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Open Company Management", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("ScoutDungeon", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Begin Camping", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("OpenMenu", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Show Legend", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("Open Quest Journal", HandleInput, this));
        this.Inputs.Add(TioInputManager.Instance.RegisterInput("OpenCodex", HandleInput, this));
        
        TioInputManager.Instance.SetReticleVisible(true);
        SetLegendVisible(false);
    }

    /// <summary>
    /// A morale failure status text starts the matching dynamic dialogue for that unit.
    /// </summary>
    private void Instance_OnStatusTextEnded(BaseClass bc, string data)
    {
        if(data == "moraleFailed")
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MORALE_CHECK_FAIL, bc);
        }
    }

    protected override void OnDisable()
    {
        EventManager.Instance.OnEnterNewDungeonFloor -= OnNewDungeonFloor;
        EventManager.Instance.OnGameStateChanged -= OnStateChanged;
        EventManager.Instance.OnStatusTextEnded -= Instance_OnStatusTextEnded;

        // Dungeon exit bookkeeping and the ambience stop run only while PartyManager exists and
        // the game isn't shutting down.
        if (PartyManager.Instance != null && !Boot.IsShuttingDown) // IsShuttingDown is a hack for the editor toggling between pc and mobile, keeping a reference of the destroyed partymanager in point
        {
            PartyManager.Instance.OnExitDungeon();
            FModSounds.Instance.StopAmbience();
        }

        base.OnDisable();
    }

    private void OnNewDungeonFloor(bool isStartOfDungeon)
    {
        StartCoroutine(ShowNewFloorText(isStartOfDungeon));
    }

    /// <summary>
    /// Plays the floor-entry dialogue once the tile view is active.
    /// </summary>
    private IEnumerator ShowNewFloorText(bool isStartOfDungeon)
    {
        float timeWaiting = 0;

        // Waits until the state is the tile view and at least one second has passed, then another
        // 0.35 s.
        while (SystemsManager.Instance.StateManager.CurrentGameState != GameState.DungeonTileView || timeWaiting < 1) // the timeWaiting component of the statement ensures that the dialogue happens after light/core uiw ants itno place
        {
            timeWaiting += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.35f); //for fade out/dialogue arrow to collapse

        // The enter-dungeon trigger fires for the leader only at the start of a dungeon; queued
        // dialogue plays either way.
        if (isStartOfDungeon)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_ENTER_DUNGEON, PartyManager.Instance.GetLeader());
        }
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    /// <summary>
    /// New games generate floor 0 and show it from its starting tile. While a save is loading,
    /// LoadData builds the floor and only the prologue flag is updated here. finishedLoading stays
    /// false until this completes.
    /// </summary>
    private IEnumerator DoTileEnginePostInit()
    {
        finishedLoading = false;

        while (TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED == false)
        {
            yield return null;
        }

        if (SaveLoadManager.Instance.IsCurrentlyLoadingFile == false)
        {
            GenerateFloor("");
            InitNewFloor(false, true, mFloorTiles[0].StartingTile);

            PartyManager.Instance.OnEnterDungeon();
            SystemsManager.Instance.OnEnterDungeon();
        }
        else
        {
            _UpdateIfThisIsInThePrologue();
        }

        finishedLoading = true;
    }

    private void _UpdateIfThisIsInThePrologue()
    {
        var curQuest = QuestEngine.Instance.CurrentlyActiveQuest;
        // Easing is on only in the campaign prologue quest and off everywhere else.
        if (curQuest != null && curQuest.Quest != null && curQuest.Quest.NodeName == "Quest.CampaignPrologue")
        {
            SystemsManager.Instance.DifficultyOptions.IsEasingEnabled = true;
        }
        else
        {
            SystemsManager.Instance.DifficultyOptions.IsEasingEnabled = false;
        }
    }

    public bool finishedLoading = false;
    public bool PartyTileVisualsShowing = false;

    #region New Journal Entry
    public void OnNewCodexClicked()
    {
        NewCodexEntry.SetActive(false);
    }

    /// <summary>
    /// Lists recent codex unlocks in the badge tooltip, clears that list, optionally moves the
    /// badge and hides it after six seconds.
    /// </summary>
    public void ShowRecentCodexMessage(UnityEngine.Transform newParent, Vector2 pos)
    {
        NewCodexEntry.SetActive(true);
        var str = "New Codex Entries Added\n";

        foreach (var s in CodexDatabase.Instance.recentUnlocked)
        {
            str += "\n" + s;
        }

        // Cleared so the next message lists only newer unlocks.
        CodexDatabase.Instance.recentUnlocked = new List<string>();

        if (newParent != null)
        {
            NewCodexEntry.transform.SetParent(newParent);
            (NewCodexEntry.transform as RectTransform).anchoredPosition = pos;
        }

        NewCodexEntry.GetComponentInChildren<UiElementWithTooltip>().SetTooltip(str);

        StartCoroutine(_codexAnimOut());
    }

    private IEnumerator _codexAnimOut()
    {
        yield return new WaitForSeconds(6f);

        NewCodexEntry.SetActive(false);
    }
    #endregion

    #region Gen new floor
    /// <summary>
    /// Replaces the current floor with a new one. Optional arguments rename the floor and switch
    /// the quest's enemy group; an active quest is required.
    /// </summary>
    public void GenerateNewFloorAndGoToIt(TileSetType t = TileSetType.fort, string layoutName = "", string locationName = "", string newEnemyGroup = "")
    {
        if (locationName != "")
        {
            mFloorTiles[0].FloorName = locationName;
        }

        if (newEnemyGroup != "")
        {
            QuestEngine.Instance.CurrentlyActiveQuest.EnemyCategoryGroup = newEnemyGroup;
        }

        // Clamped to the last event list: with 3 lists, moving on from floor 2 stays on 2.
        mCurrentFloor = Mathf.Min(QuestEngine.Instance.CurrentlyActiveQuest.Quest.DungeonEvents.Count - 1, mCurrentFloor + 1);

        // The old floor is torn down before MapManager is replaced, because teardown reads its
        // path list.
        ShutdownCurrentFloor();

        MapManager = new DungeonMapManager(FindObjectOfType<DungeonTime>());

        // Writing the quest tileset lets GenerateFloor's quest branch pick t, since the loader
        // choice was reset to quest-specific.
        QuestEngine.Instance.CurrentlyActiveQuest.TileSet = t;
        GenerateFloor(layoutName);
        InitNewFloor(false, false, mFloorTiles[0].StartingTile);
    }

    /// <summary>
    /// Destroys the current floor's visuals: snow particles, path and room stage objects, and every
    /// TioDungeonTile. TilesPaths and OccupiedTiles end up empty.
    /// </summary>
    public void ShutdownCurrentFloor()
    {
        // The object tagged SnowChange may be missing; a failing lookup is swallowed.
        try
        {
            // a try catch for quest event options that would otherwise cause uncaught null references with the snow
            GameObject.FindGameObjectWithTag("SnowChange").GetComponent<ParticleSystem>().Clear(true);
        }
        catch { }

        // The camera's Snow child is cleared and stopped only when it exists.
        CameraAnimManager.GetCamera().transform.Find("Snow")?.gameObject.GetComponent<ParticleSystem>()?.Clear(true);
        CameraAnimManager.GetCamera().transform.Find("Snow")?.gameObject.GetComponent<ParticleSystem>()?.Stop();

        // Any Tile paths
        while (MapManager.TilesPaths.Count > 0)
        {
            // kill everything that is above the path
            if (MapManager.TilesPaths[0].TileA != null && MapManager.TilesPaths[0].TileA.stageObject != null)
            {
                // Stage objects at both ends of each path are destroyed before the path's own
                // objects.
                GameObject.Destroy(MapManager.TilesPaths[0].TileA.stageObject);
            }

            if (MapManager.TilesPaths[0].TileB != null && MapManager.TilesPaths[0].TileB.stageObject != null)
            {
                GameObject.Destroy(MapManager.TilesPaths[0].TileB.stageObject);
            }

            // destroy the actual path itself
            GameObject.Destroy(MapManager.TilesPaths[0].stageObject);
            GameObject.Destroy(MapManager.TilesPaths[0].TilePath);
            MapManager.TilesPaths.RemoveAt(0);
        }

        // Empty Tile Stage Objects - all of the tiles that are not
        // paths
        while (OccupiedTiles.Count > 0)
        {
            // Empties floor 0's list in place.
            GameObject.Destroy(OccupiedTiles[0].stageObject);
            OccupiedTiles.RemoveAt(0);
        }

        // Then we need to destroy and tiles
        List<TioDungeonTile> tiles = new List<TioDungeonTile>(GameObject.FindObjectsOfType<TioDungeonTile>());

        while (tiles.Count > 0)
        {
            GameObject.Destroy(tiles[0].gameObject);
            tiles.RemoveAt(0);
        }
    }

    /// <summary>
    /// Displays the map around tile and spawns the party. The staircase searches look for a stairs
    /// tile matching the direction of travel.
    /// </summary>
    private void InitNewFloor(bool goingUp, bool isNewDungeon, TileObject tile)
    {
        TileObject tileToOpenAt = null;
        if (isNewDungeon)
        {
            tileToOpenAt = mFloorTiles[0].StartingTile;
        }
        else if (goingUp)
        {
            //place at down staircase
            for (int i = 0; i < mFloorTiles[0].mOccupiedTiles.Count; ++i)
            {
                if (mFloorTiles[0].mOccupiedTiles[i].tileTypeClassification == TileTypeClassification.STAIRS_DOWN)
                {
                    tileToOpenAt = mFloorTiles[0].mOccupiedTiles[i];
                    break;
                }
            }
        }
        else
        {
            //place at up staircase
            for (int i = 0; i < mFloorTiles[0].mOccupiedTiles.Count; ++i)
            {
                if (mFloorTiles[0].mOccupiedTiles[i].tileTypeClassification == TileTypeClassification.STAIRS_UP)
                {
                    tileToOpenAt = mFloorTiles[0].mOccupiedTiles[i];
                    break;
                }
            }
        }

        WorldInfo.Instance.RefreshUiInfo();

        MapManager.DisplayMap(OccupiedTiles, tile);

        // Party figures spawn only when the party has members.
        if (PartyManager.Instance.GetCurrentParty().Count > 0)
        {
            SpawnPlayers(isNewDungeon);
        }

        // Dungeon-start steps run one frame later.
        StartCoroutine(CheckForStageSetUpBeforeFinished(isNewDungeon));
    }




    public void PlayWalkSound(BaseUnitStageObject unit)
    {
        if (mFloorTiles[0].TileSettingsDetails.Type == TileSetType.snow)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.SnowFootsteps);
        }
        else
        {
            FModSounds.Instance.PlayOneShot(FModEvents.ConcreteFootsteps);
        }
    }
    #endregion

    #region Accessibility
    public TileObject GetTile(int x, int y)
    {
        // Bounds-checked; returns null for out-of-range or wall cells.
        if (x >= 0 && y >= 0 && x < TileGrid.GetLength(0) && y < TileGrid.GetLength(1))
        {
            return TileGrid[x, y];
        }

        return null;
    }

    public List<TileObject> GetOccupiedTiles()
    {
        return OccupiedTiles;
    }

    public TileObject[,] GetTileGrid()
    {
        return TileGrid;
    }

    /// <summary>
    /// False for out-of-range, wall or unoccupied cells.
    /// </summary>
    public bool IsTileOccupied(int x, int y)
    {
        if (x >= 0 && x < TileGrid.GetLength(0) && y >= 0 && y < TileGrid.GetLength(1))
        {
            if (TileGrid[x, y] != null && TileGrid[x, y].occupied)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True for occupied tiles classified VOID, STAIRS_UP or STAIRS_DOWN.
    /// </summary>
    public bool IsHallwayTile(TileObject t)
    {
        if (t != null && t.occupied && (t.tileTypeClassification == TileTypeClassification.VOID || t.tileTypeClassification == TileTypeClassification.STAIRS_UP || t.tileTypeClassification == TileTypeClassification.STAIRS_DOWN))
        {
            return true;
        }

        return false;
    }

    public TileSetType GetTileType()
    {
        return mFloorTiles[0].mTileSetType;
    }

    // ============================================================= BOSS SPAWINING ===============================================================

    public bool IsThereABossTileAvailable()
    {
        // Returns at the first boss-icon room and marks it scouted, so calling this also reveals
        // the boss.
        foreach (var tile in OccupiedTiles)
        {
            if (tile.scriptedEventName != "")
            {
                var icon = ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName);
                if (icon == TileEventIcon.Boss)
                {
                    tile.wasScouted = true;
                    return true;
                }
            }
        }

        return false;
    }

    //========================================================= END BOSS SPAWINING ===============================================================

    public void UncoverRandomTile(bool unlockCombatToo = false)
    {
        Utility.Shuffle(new List<TileObject>(OccupiedTiles));

        var EncounterShownFlag = false;

        // Reveals the first unscouted, unvisited room with an event, or with a battle when
        // unlockCombatToo is set, in OccupiedTiles order. Boss and entrance icons are passed over,
        // and battle-only rooms count as Unknown.
        foreach (var tile in OccupiedTiles)
        {
            if (tile.scriptedEventName != "" || (unlockCombatToo && tile.battleEncounter.Count > 0))
            {
                if (tile.wasScouted == false && tile.hasPartyVisitedHere == false)
                {
                    var icon = tile.scriptedEventName != "" ? ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName) : TileEventIcon.Unknown;
                    switch (icon)
                    {
                        case TileEventIcon.Boss: // can be a set key event
                        case TileEventIcon.Entrance:
                            break;
                        default:
                            tile.wasScouted = true;

                            var tempTile = MapManager.GetMapTile(tile);
                            tempTile.EventIcon.ShowIcon(tile, true);
                            tempTile.FlashIcon();

                            EncounterShownFlag = true;
                            break;
                    }

                    // Stops after one reveal.
                    if (EncounterShownFlag)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks and shows every room whose event maps to ic; each match needs a map tile.
    /// </summary>
    public void UncoverTilesByType(TileEventIcon ic)
    {
        foreach (var tile in OccupiedTiles)
        {
            if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(tile.scriptedEventName) == ic)
            {
                tile.wasScouted = true;
                MapManager.GetMapTile(tile).EventIcon.ShowIcon(tile, true);
            }
        }
    }

    private IEnumerator CheckForStageSetUpBeforeFinished(bool isNewDungeon)
    {
        // Read before the yield, so it reflects the loading state when the call was made.
        var comingFromLoad = SaveLoadManager.Instance.IsCurrentlyLoadingFile;

        yield return null;

        // Dungeon start only: hints, then PartyManager.StartDungeon, then for non-load starts the
        // load scene and advanced scouting, then the new-floor event.
        if (isNewDungeon)
        {
            ShowHints(true);

            PartyManager.Instance.StartDungeon();

            if (comingFromLoad == false)
            {
                ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_DUNGEON_LOAD, false);

                if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.AdvancedScouting))
                {
                    // Advanced scouting tries three reveals, battles included.
                    for (int i = 0; i < 3; i++)
                    {
                        this.UncoverRandomTile(true);
                    }
                }
            }

            EventManager.Instance.TriggerEnterNewDungeonFloor(isNewDungeon);
        }

        // Wait for any current event to finish
        while (ScriptedDialogueSceneManager.Instance.IsEventRunning == true)
        {
            yield return null;
        }

        // START_WITH_FIGHT quests begin combat once events end.
        if (QuestEngine.Instance.CurrentlyActiveQuest != null && QuestEngine.Instance.CurrentlyActiveQuest.Quest.DungeonStartScenario == DungeonStartScenario.START_WITH_FIGHT)
        {
            UnityEngine.Object.FindObjectOfType<CombatEncounter>().ManuallyTriggerCombat(true, true);
        }
    }

    public void SpawnPlayers(bool enteringDungeon = false)
    {
        var rings = GameObject.FindGameObjectWithTag("Systems").GetComponent<PlayerControl>().SpawnParty(enteringDungeon, Vector2.zero);
    }
    #endregion

    #region Utility
    public bool GetIsOccupied(TileObject t)
    {
        if (t != null && t.occupied)
        {
            return true;
        }

        return false;
    }
    #endregion

    private int mCurrentFloor = 0;
    public int CurrentCampingIndex = 0;
    #region Floor Progression
    public void CheckForEndOfDungeon()
    {
        if (QuestEngine.Instance.GetQuestByNodeName(PartyManager.Instance.CurrentlActiveQuestBeingRun) != null)
        {
            PartyManager.Instance.CheckForQuestCompletion();
        }
    }
    #endregion

    public float BonusResourceDrops = 0;

    /// <summary>
    /// The map updates only while it is shown.
    /// </summary>
    private void Update()
    {
        if (MapManager.ShowingMap == true)
        {
            MapManager.Update();
        }

        // Holding Shift and Left Ctrl and pressing K adds a dungeon key item to the guild
        // inventory.
        if( Keyboard.current.shiftKey.isPressed && Keyboard.current.leftCtrlKey.isPressed && Keyboard.current.kKey.wasPressedThisFrame)
        {
            GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_DungeonKey"));
        }
    }

    #region Reflections
    /// <summary>
    /// Renders water reflections each physics step when the tileset enables them, unless the combat
    /// tile turns them off.
    /// </summary>
    private void FixedUpdate()
    {
        if (mFloorTiles.Count > 0 && mFloorTiles[0].TileSettingsDetails.ReflectionsEnabled == true)
        {
            if( CurrentCombatTile != null && CurrentCombatTile.OverrideShutoffReflectionToOff == true)
            {
                return;
            }

            // Water objects are hidden during the render so they don't appear in their own
            // reflection.
            var objects = GameObject.FindGameObjectsWithTag("WaterElement");

            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(false);
            }

            reflectionCamera.enabled = true;
            // The reflection view is centred on the main camera's x and z at y -600, with an
            // orthographic size of 540.
            reflectionCamera.transform.position = new Vector3(CameraAnimManager.GetCamera().transform.position.x, -600, CameraAnimManager.GetCamera().transform.position.z);
            reflectionCamera.orthographicSize = 540;
            reflectionCamera.Render();
            reflectionCamera.enabled = false;

            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(true);
            }
        }
    }
    #endregion

    #region Transition animation

    /// <summary>
    /// After delay, waits for READY_TO_TRANSITION_IN, pauses 0.85 s, then moves the fader alpha by
    /// speed per second until it reaches 0.
    /// </summary>
    public IEnumerator DoTransitionAnimation(float delay, float speed)
    {
        yield return new WaitForSeconds(delay);

        while (READY_TO_TRANSITION_IN == false)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.85f);
        
        var canvasGroup = mFader.GetComponent<CanvasGroup>();

        while (true)
        {
            canvasGroup.alpha += (Time.deltaTime * speed);
            if (canvasGroup.alpha >= 1)
            {
                // Reaching 1 reverses the direction and speeds it up: 0.8 becomes -1.0, so the
                // fader empties in about one second.
                speed *= -1.25f;
            }
            else if (canvasGroup.alpha <= 0)
            {
                // If the state is still the transition state when alpha reaches 0, it is switched
                // to the tile view; the coroutine ends either way.
                if (SystemsManager.Instance.StateManager.CurrentGameState != GameState.InTransitionTonNewArea)
                {
                    break;
                }
                else
                {
                    SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);
                }
                break;
            }

            yield return null;
        }
    }
    #endregion

    public override void UpdateHints()
    {
        this.Hints = new List<HintObject>();

        this.Hints.Add(new HintObject("Confirm", "Move"));
        this.Hints.Add(new HintObject("ScoutDungeon", "Toggle Scouting"));
        this.Hints.Add(new HintObject("Begin Camping", "Camp"));
        this.Hints.Add(new HintObject("Show Legend", "Legend"));

        base.UpdateHints();
    }

    #region Optional quests
    private OptionalDungeonQuest OptionalQuest = new OptionalDungeonQuest();
    /// <summary>
    /// A single optional quest slot; adding a new one replaces the previous.
    /// </summary>
    public void AddOptionalQuest(string tempQuestName, string description)
    {
        OptionalQuest = new OptionalDungeonQuest();
        OptionalQuest.Name = tempQuestName;
        OptionalQuest.Description = description;

        GameObject.FindGameObjectWithTag("ObjectiveTracker").GetComponent<ObjectiveTrackerUi>().AddOptionalQuest(OptionalQuest);
    }

    public void EndOptionalQuest(string name, bool success)
    {
        // Only the active optional quest's name ends it, and the slot then resets.
        if (OptionalQuest.Name == name)
        {
            GameObject.FindGameObjectWithTag("ObjectiveTracker").GetComponent<ObjectiveTrackerUi>().EndOptionalQuest(OptionalQuest);
            OptionalQuest = new OptionalDungeonQuest();
        }
    }
    #endregion

    #region Camping stuff
    public void ShowHints(bool visible)
    {
        this.HintBar.gameObject.SetActive(visible);
        UpdateHints();
    }

    public void ShowTileView()
    {
        // A forced exit after combat completes the dungeon instead of returning to the map.
        if (PartyManager.Instance.ForceExitAfterCombat == true)
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.TriggerDungeonComplete("true");
            return;
        }

        SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);

        StartCoroutine(HidePartyView());
    }

    /// <summary>
    /// Leaves a tile scene for the map. It slides the floor, zooms out behind a fade, rebuilds the
    /// map, zooms back in and returns the shared objects to the floor and camera.
    /// </summary>
    private IEnumerator HidePartyView()
    {
        DungeonUi.UpdateText();
        PartyTileVisualsShowing = true;

        SetLegendVisible(false);

        GetCurrentTileSettingsDetails().AllowDynamicHazards = true; // THIS MUST BE SET ON THE SAME CYCLE AS VISUAL CHANGES FOR CERTAIN BUFF THINGIES

        var floor = GameObject.FindGameObjectWithTag("DungeonFloor").transform;
        var camSize = Loader.Instance.GetFullScreenOrthoSize();

        CameraAnimManager.Instance.ForceOrthoSize = false;

        TinyTween.Vector3Tween posTween = new TinyTween.Vector3Tween();
        // Same offset as ShowDungeonVisuals, taken from the combat tile's size, moved over 0.5 s.
        posTween.Start(floor.position, new Vector3(CameraAnimManager.Instance.CameraPosition.x, CameraAnimManager.Instance.CameraPosition.y, 0) 
            + new Vector3(-CurrentCombatTile.TileWidth * 0.5f, -50 + CurrentCombatTile.TileHeight * 0.5f, 0)
            , 0.5f, TinyTween.ScaleFuncs.SineEaseInOut);

        while (posTween.State == TinyTween.TweenState.Running)
        {
            posTween.Update(Time.deltaTime);
            floor.position = posTween.CurrentValue;

            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        TinyTween.FloatTween tween = new TinyTween.FloatTween();
        // Zooms to 1.5 times full-screen size over 0.4 s while the screen fades out.
        tween.Start(CameraAnimManager.GetCamera().orthographicSize, camSize * 1.5f, 0.4f, TinyTween.ScaleFuncs.SineEaseIn);

        Loader.Instance.FadeOut(null, 0.05f, 0.35f);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            CameraAnimManager.GetCamera().orthographicSize = tween.CurrentValue;

            yield return null;
        }

        // Waits until the fade finishes before swapping any visuals.
        while (Loader.Instance.IsScreenFadedOut == false)
        {
            yield return true;
        }

        CameraAnimManager.GetCamera().orthographicSize = tween.EndValue;
        MapGrid.transform.position = Vector3.zero;

        yield return null;

        // The floor is moved far off-screen.
        floor.position = new Vector3(-50000, -50000, 0);

        Weather.StopWeather();
        PartyFigures.gameObject.SetActive(true);
        PartyFigures.GetComponent<Animator>().SetBool("Visible", true);
        // Starts tiny for the zoom in: a full size of 540 gives 8.1.
        CameraAnimManager.GetCamera().orthographicSize = camSize * 0.015f;

        CameraAnimManager.Instance.CameraPosition = MapManager.CurrentTile.CachedWorldPosition;

        // Rebuilds the map around the combat tile's room.
        MapManager.DisplayMap(OccupiedTiles, CurrentCombatTile.mTileObject);

        SolidColorBg.enabled = false;

        Loader.Instance.FadeIn(null, 0.1f, 0.0f);

        tween = new TinyTween.FloatTween();
        // Zooms back to full size over 0.75 s.
        tween.Start(CameraAnimManager.GetCamera().orthographicSize, camSize, 0.75f, TinyTween.ScaleFuncs.SineEaseOut);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            CameraAnimManager.GetCamera().orthographicSize = tween.CurrentValue;

            yield return null;
        }
        CameraAnimManager.GetCamera().orthographicSize = tween.EndValue;
        CameraAnimManager.Instance.ForceOrthoSize = true;

        ShowHints(true);

        CombatEngineTIO.Instance.OnCombatVisualsHidden();
        // Units, weather and the cell grid return to the floor and camera before the scene
        // instance is destroyed.
        GameObject.FindGameObjectWithTag("Units").transform.SetParent(floor, false);
        Weather.gameObject.transform.SetParent(Camera.main.transform, false);
        Weather.gameObject.transform.localPosition = Vector3.zero;

        CombatEngineTIO.Instance.CellGrid.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform);
        // Destroys the object two levels above the combat tile's transform.
        GameObject.Destroy(CurrentCombatTile.transform.parent.parent.gameObject);
        PartyTileVisualsShowing = false;

        RestingManager.Instance.WereWeCamping = false;
    }

    public void NewTileExplored(TioDungeonTile tile)
    {
        StartCoroutine(_newTileExplored(tile));
    }

    /// <summary>
    /// On revisits, scripted events run again, or the party is shown when the last battle entry is
    /// enabled.
    /// </summary>
    public void VisitingOldTile(TioDungeonTile tile)
    {
        if (tile.TileObject.scriptedEventName != "")
        {
            StartCoroutine(_doScriptedEventChecks(tile));
        }
        else if (tile.TileObject.battleEncounter.Count > 0 && tile.TileObject.battleEncounter[tile.TileObject.battleEncounter.Count - 1].battleEnabled == true)
        {
            ShowParty();
        }
    }

    /// <summary>
    /// Runs a tile's quest event if it is marked to be shown. Long names or names with Conv. or SE.
    /// start directly; numeric names index the floor's DungeonEvents.
    /// </summary>
    private IEnumerator _doScriptedEventChecks(TioDungeonTile tile)
    {
        if (tile.TileObject.showScriptedEvents == true)
        {
            // Stops the walk so the party halts on the event tile.
            AbortTileTraversal = true;
            // No delay on the entrance.
            if (!tile.TileObject.isEntrance)
            {
                yield return new WaitForSeconds(0.2f);
            }

            // potential manual localized event like a new unique dungeon event
            if (tile.TileObject.scriptedEventName.Length > 4 || tile.TileObject.scriptedEventName.Contains("Conv.") || tile.TileObject.scriptedEventName.Contains("SE."))
            {
                if (tile.TileObject.scriptedEventName != EventClassificationEnum.OptionalEvent.ToString())
                {
                    NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, tile.TileObject.scriptedEventName);
                    yield break;
                }
            }

            // need to check both for the index valid, and the floor above or less than and also make sure its a number just in case of a misclick
            int eventIndex = 0;
            if (int.TryParse(tile.TileObject.scriptedEventName, out eventIndex))
            {
                // Indexes past the end of the floor's list are ignored.
                if (eventIndex < QuestEngine.Instance.CurrentlyActiveQuest.Quest.DungeonEvents[Instance.CurrentFloor].Count)
                {
                    NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, QuestEngine.Instance.CurrentlyActiveQuest.Quest.DungeonEvents[Instance.CurrentFloor][eventIndex]);
                }
            }

            // optional event
            eventIndex = 0;
            if (int.TryParse(tile.TileObject.scriptedEventName == EventClassificationEnum.OptionalEvent.ToString() ? tile.TileObject.scriptedEventName.Substring(8) : "junk", out eventIndex))
            {
                if (eventIndex < QuestEngine.Instance.CurrentlyActiveQuest.Quest.OptionalDungeonEvents[CurrentFloor].Count)
                {
                    NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, QuestEngine.Instance.CurrentlyActiveQuest.Quest.OptionalDungeonEvents[Instance.CurrentFloor][eventIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Handles a first visit. A secret is searched first; then the tile runs its event, battle or
    /// dialogue in that priority, and plain tiles may trigger section dialogue.
    /// </summary>
    private IEnumerator _newTileExplored(TioDungeonTile tile)
    {
        mNumTilesExplored++;

        if( tile.TileObject.secret != null)
        {
            if( tile.TileObject.secret.DoSearch() == true)
            {
                tile.TileObject.secret.ActivateSecret(tile);
            }
        }

        if (tile.TileObject.scriptedEventName != "" && tile.TileObject.showScriptedEvents == true)
        {
            yield return _doScriptedEventChecks(tile);
        }
        else if (tile.TileObject.battleEncounter.Count > 0)
        {
            yield return new WaitForSeconds(0.2f);

            // This avoids the tutorial rule from firing off the encounter check screen
            if (mNumTilesExplored != 1)
            {
                FModSounds.Instance.PlayOneShot(FModEvents.EventTileShowParty);
            }

            ShowParty();
        }
        else if (tile.TileObject.dialogueEventName != "")
        {
            DoDialogueTileCheck(tile);
        }
        else if (mNumTilesExplored > mNumTilesToWaitForNextDialogueCheck)
        {
            // Raises the threshold: 4 becomes 8, so the next check needs the count to pass 8.
            mNumTilesToWaitForNextDialogueCheck += mNextPotentialDialogueInNumTiles;

            foreach (var bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.DUNGEON_SECTION_EXPLORED, bc);
            }

            DynamicDialogueManager.Instance.PlayDialogue();
        }

        // Cleared so the map waits only for the start of the transition.
        Instance.MapManager.IsCamAnimating = false; //we are only waiting for the animation to start, not finsih
        DungeonUi.UpdateText();
    }

    private void DoDialogueTileCheck(TioDungeonTile tile)
    {
        // Looked up with trigger NONE and the tile's dialogue name.
        var dialogue = DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, tile.TileObject.dialogueEventName);
        if (dialogue != null)
        {
            // A dialogue found here stops the walk.
            AbortTileTraversal = true;
            DynamicDialogueManager.Instance.ForceDialogueToPlayNow(new DynamicDialogueObjectPrepared(dialogue));
        }
    }

    /// <summary>
    /// Checks whether a tile's name is a quest event index: numeric names against DungeonEvents,
    /// and optional names by the text after their first eight characters.
    /// </summary>
    public bool DoesTileHaveValidEvent(TileObject tile)
    {
        int eventIndex = 0;
        if (int.TryParse(tile.scriptedEventName, out eventIndex) && eventIndex < QuestEngine.Instance.CurrentlyActiveQuest.Quest.DungeonEvents.Count)
        {
            return true;
        }

        eventIndex = 0;
        if (int.TryParse(tile.scriptedEventName.Contains("optional") ? tile.scriptedEventName.Substring(8) : "junk", out eventIndex)
            && eventIndex < QuestEngine.Instance.CurrentlyActiveQuest.Quest.OptionalDungeonEvents[CurrentFloor].Count)
        {
            return true;
        }

        return false;
    }

    public void ShowParty()
    {
        ShowParty("");
    }

    #region Vision Change
    public void ShowParty(string tileName)
    {
        DungeonUi.UpdateText();
        CameraAnimManager.Instance.Effects.UnDoBlur();
        // Movement and the map are disabled, hints hidden and deployment enabled before the tile
        // scene is built.
        MapManager.IsReadyToMove = false;
        MapManager.ShowingMap = false;
        ShowHints(false);
        CombatEngineTIO.Instance.DeploymentEnabled = true;
        StartCoroutine(ShowDungeonVisuals(tileName));
    }

    /// <summary>
    /// Builds the current tile's scene. It waits for the map, chooses and caches the prefab, zooms
    /// in behind a fade, instantiates it if needed, places the party on the grid, may start combat,
    /// then fades and zooms back.
    /// </summary>
    private IEnumerator ShowDungeonVisuals(string tileName)
    {
        ParallaxObject.UpdateParallax = false;
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish = true;

        AnimatingInDungeonVisuals = true;
        SetLegendVisible(false);
        // Waits until a current tile exists.
        while (MapManager.CurrentTile == null)
        {
            yield return null;
        }

        // Waits for the camera move, except on the entrance or a faded screen.
        if (MapManager.CurrentTile.TileObject.isEntrance == false && Loader.Instance.IsScreenFadedOut == false)
        {
            while (MapManager.IsCamAnimating == true)
            {
                yield return null;
            }
        }

        var floor = GameObject.FindGameObjectWithTag("DungeonFloor").transform;

        // A stored prefab name is reused so revisits show the same scene; otherwise
        // TileEngineHelper chooses one by tileset, tileName and theme.
        var tilePrefab = Instance.MapManager.CurrentTile.TileObject.tilePrefabName != "" ? Instance.MapManager.CurrentTile.TileObject.tilePrefabName : "";

        if (tilePrefab == "")
        {
            tilePrefab = TileEngineHelper.Instance.GetTilePrefab(mFloorTiles[0].mTileSetType, tileName, mFloorTiles[0].Theme);
        }

        // Without a prefab, only the cleanup after this block runs.
        if (tilePrefab == "")
        {
            Debug.LogError("No prefab to load! ERROR!");
        }
        else
        {
            var curTile = MapManager.CurrentTile.TileObject;
            curTile.tilePrefabName = tilePrefab;

            PartyFigures.GetComponent<Animator>().SetBool("Visible", false);

            yield return new WaitForSeconds(0.25f);

            CameraAnimManager.Instance.ForceOrthoSize = false;
            var camSize = Loader.Instance.GetFullScreenOrthoSize();

            TinyTween.FloatTween camTween = new TinyTween.FloatTween();
            // Zooms to a tenth of full size over 0.75 s with a 0.65 s fade.
            camTween.Start(CameraAnimManager.GetCamera().orthographicSize, camSize * 0.1f, 0.75f, TinyTween.ScaleFuncs.SineEaseIn);

            Loader.Instance.FadeOut(null, 0.05f, 0.65f);

            while (camTween.State == TinyTween.TweenState.Running)
            {
                camTween.Update(Time.deltaTime);
                CameraAnimManager.GetCamera().orthographicSize = camTween.CurrentValue;
                yield return null;
            }

            while (Loader.Instance.IsScreenFadedOut == false)
            {
                yield return true;
            }

            // The map grid is moved off-screen.
            MapGrid.transform.position = new Vector3(-99999, -99999, 0);

            Weather.StartWeather();

            // A new prefab is instantiated only when no combat tile is held.
            if (CurrentCombatTile == null)
            {
                var prefabInstance = GameObject.Instantiate(Loader.Instance.LoadAsset(tilePrefab, BundleEnum.Dungeons),
                                                            new Vector3(0, 0, 0),
                                                            Quaternion.identity);

                // Units are parented into the prefab.
                GameObject.FindGameObjectWithTag("Units").transform.SetParent(prefabInstance.transform, false);

                var dungeonTile = prefabInstance.GetComponent<TioDungeonSceneTheme>().Layout.Scene;
                SetCurrentCombatTile(dungeonTile);

                prefabInstance.transform.SetParent(floor, false);
                curTile.stageObject = prefabInstance;

                dungeonTile.SetTileObject(MapManager.CurrentTile.TileObject);

                // The floor waits 5000 units to the left until the party is placed.
                floor.position = new Vector3(CameraAnimManager.Instance.CameraPosition.x - 5000, CameraAnimManager.Instance.CameraPosition.y, 0)
                    + new Vector3(-CurrentCombatTile.TileWidth * 0.5f, -50 + CurrentCombatTile.TileHeight * 0.5f, 0);

                Weather.gameObject.transform.SetParent(prefabInstance.transform, false);
                // Weather sits at the tile's bottom centre.
                Weather.gameObject.transform.localPosition = new Vector2(dungeonTile.TileWidth * 0.5f, -dungeonTile.TileHeight);

                var sandstorm = GameObject.FindGameObjectWithTag("Sandstorm");
                if (sandstorm != null)
                {
                    // The sandstorm shows only with VFX option 1.
                    sandstorm.SetActive(GlobalPrefabs.Instance.SystemOptions.VFX == 1);
                }
            }

            yield return null;

            // Waits for any grid setup already in progress.
            if (CombatEngineTIO.Instance.CellGrid.IsSettingUpGrid)
            {
                while (CombatEngineTIO.Instance.CellGrid.IsCellGridSetup == false)
                {
                    yield return null;
                }
            }

            SpawnPartyOnField(CurrentCombatTile);

            while (CombatEngineTIO.Instance.CellGrid.IsCellGridSetup == false)
            {
                yield return null;
            }

            // IsCamAnimating is set and the loader released.
            Instance.MapManager.IsCamAnimating = true;
            TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish = false;

            // When the last encounter has enemies and is enabled, a CombatEncounter is spawned,
            // given the encounter by ref, and combat is triggered.
            if (MapManager.CurrentTile.TileObject.battleEncounter.Count > 0 && MapManager.CurrentTile.TileObject.battleEncounter[MapManager.CurrentTile.TileObject.battleEncounter.Count - 1].EnemyIds.Count > 0)
            {
                var encounter = MapManager.CurrentTile.TileObject.battleEncounter[MapManager.CurrentTile.TileObject.battleEncounter.Count - 1];

                if (encounter.battleEnabled == true)
                {
                    var dt = MapManager.CurrentTile.TileObject.stageObject.GetComponent<DungeonTile>();
                    var encounterObject = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/CombatEncounter.prefab"), 
                        Vector3.zero, 
                        Quaternion.identity);
                    encounterObject.transform.SetParent(UnityEngine.GameObject.Find("CombatEncounters").transform, true);

                    CombatEncounter.AllowDifficultyAdjusting = true;
                    encounterObject.GetComponent<CombatEncounter>().SetBattle(ref encounter, false);
                    encounterObject.GetComponent<CombatEncounter>().ManuallyTriggerCombat(true, true);
                }
            }

            // The floor moves into view with the same offset HidePartyView uses.
            floor.position = new Vector3(CameraAnimManager.Instance.CameraPosition.x, CameraAnimManager.Instance.CameraPosition.y, 0) 
                + new Vector3(-CurrentCombatTile.TileWidth * 0.5f, -50 + CurrentCombatTile.TileHeight * 0.5f, 0);
            SolidColorBg.enabled = true;
            
            // Non-entrance tiles fade in while zooming from 1.6 times to full size over 0.6 s; the
            // entrance appears at once.
            if (MapManager.CurrentTile.TileObject.isEntrance == false)
            {
                Loader.Instance.FadeIn(null, 0.1f, 0.55f);
                CameraAnimManager.GetCamera().orthographicSize = camSize * 1.6f;

                TinyTween.FloatTween camTween2 = new TinyTween.FloatTween();
                camTween2.Start(CameraAnimManager.GetCamera().orthographicSize, camSize, 0.6f, TinyTween.ScaleFuncs.SineEaseOut);

                while (camTween2.State == TinyTween.TweenState.Running)
                {
                    camTween2.Update(Time.deltaTime);
                    CameraAnimManager.GetCamera().orthographicSize = camTween2.CurrentValue;
                    yield return null;
                }
                CameraAnimManager.GetCamera().orthographicSize = camTween2.EndValue;
            }
            else
            {
                Loader.Instance.FadeIn(null, 0, 0.0f);
                CameraAnimManager.GetCamera().orthographicSize = camSize;
            }

            CameraAnimManager.Instance.ForceOrthoSize = true;

            Instance.MapManager.IsCamAnimating = false; //we are only waiting for the animation to start, not finsih
        }

        // A last encounter with no enemies hides the grid.
        if (MapManager.CurrentTile.TileObject.battleEncounter.Count > 0 && MapManager.CurrentTile.TileObject.battleEncounter[MapManager.CurrentTile.TileObject.battleEncounter.Count - 1].EnemyIds.Count == 0)
        {
            CombatEngineTIO.Instance.CellGrid.gameObject.SetActive(false);
        }

        ParallaxObject.UpdateParallax = true;
        // Releases DoTransitionAnimation.
        Instance.READY_TO_TRANSITION_IN = true;

        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish = false;
        AnimatingInDungeonVisuals = false;
    }
    #endregion

    public void RemoveHints()
    {
        HintBar.ClearHints();
    }

    #region Enemy Spawnings
    /// <summary>
    /// Spawns hazards each combat round. Each tileset or special hazard rolls its chance and places
    /// up to its spawn count near units.
    /// </summary>
    public void OnNewRoundInCombat()
    {
        var details = GetCurrentTileSettingsDetails();

        // Last round's hazards are cleared first.
        CombatEngineTIO.Instance.ClearHazards();

        if (details.AllowDynamicHazards == true)
        {
            var tempList = new List<TileSpecificHazard>(details.Hazards);
            tempList.AddRange(QuestAndDialogueLoader.Instance.SpecialHazards);

            foreach (var hazard in tempList)
            {
                // The maximum is raised by one so it is included: min 1 and max 3 give 1 to 3.
                var spawnNum = UnityEngine.Random.Range(hazard.NumToSpawnMin, hazard.NumToSpawnMax + 1);
                // ChancePerRound is a fraction: 0.25 wins on rolls up to 25.
                if (UnityEngine.Random.Range(0f, 100f) <= (hazard.ChancePerRound * 100f))
                {
                    // Falling arrows also add archer props on every WallArcher object.
                    if (hazard.Type == HazardsType.FallingArrows)
                    {
                        var walls = GameObject.FindGameObjectsWithTag("WallArcher");

                        foreach (var wall in walls)
                        {
                            var newArchers = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Dungeons/CommonProps/WindowArchers/WindowArchers.prefab", BundleEnum.Dungeons));
                            newArchers.transform.SetParent(wall.transform, false);
                            newArchers.transform.localPosition = Vector3.zero;
                        }
                    }

                    var hazards = new List<HazardTileBase>();
                    for (var i = 0; i < spawnNum; i++)
                    {
                        var unitsToCheck = new List<BaseClass>(CombatEngineTIO.Instance.GetEnemiesAsBaseClass().Concat(PartyManager.Instance.GetCurrentAliveParty(false, true)));
                        // Only units whose stage object stands on a cell can serve as anchors.
                        unitsToCheck.RemoveAll((d) => { return d.StageObject == null || d.StageObject.Cell == null; });

                        if (unitsToCheck.Count > 0)
                        {
                            var ourUnitToCheck = unitsToCheck[UnityEngine.Random.Range(0, unitsToCheck.Count)];
                            // Candidate cells within 3 of a random unit.
                            var possibleCells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(ourUnitToCheck.StageObject.Cell, 3);

                            // Removes invalid cells, cells holding an object but no unit, and
                            // cells already used this batch.
                            possibleCells.RemoveAll((d) =>
                            {
                                return !d.ValidHexInCombat || d.OccupyingObject != null && d.Unit == null || hazards.Find(c => c.OurCell == d) != null;
                            });

                            if (possibleCells.Count > 0)
                            {
                                var cell = possibleCells[UnityEngine.Random.Range(0, possibleCells.Count)];
                                var tempHazard = GameObject.Instantiate(Loader.Instance.LoadAsset(hazard.HazardPrefab, BundleEnum.Dungeons)).GetComponent<HazardTileBase>();

                                tempHazard.OurCell = cell;
                                tempHazard.transform.SetParent(cell.transform, false);
                                tempHazard.transform.localPosition = Vector3.zero;

                                hazards.Add(tempHazard);
                            }
                        }
                    }

                    // The batch is added to the turn order in one call.
                    if (hazards.Count > 0)
                    {
                        CombatEngineTIO.Instance.AddHazardToTurnOrder(hazards, HazardsType.FallingRocks, -1);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Places the party onto the combat grid in a coroutine.
    /// </summary>
    public void SpawnPartyOnField( DungeonTile dungeonTile)
    {
        var tile = dungeonTile.mTileObject;
        
        StartCoroutine(FindValidPositionsOnTile());
    }

    /// <summary>
    /// Waits for the combat tile and its stage object, sets up the grid, decides the ambush check,
    /// then moves the party to spawn markers and cells.
    /// </summary>
    public IEnumerator FindValidPositionsOnTile()
    {
        while (Instance.CurrentCombatTile == null)
        {
            yield return null;
        }

        while (Instance.MapManager.CurrentTile == null || Instance.MapManager.CurrentTile.TileObject == null || Instance.MapManager.CurrentTile.TileObject.stageObject == null)
        {
            yield return null;
        }

        CombatEngineTIO.Instance.PositionCellGrid();
        yield return CombatEngineTIO.Instance.CellGrid.Initialize();
        CombatEngineTIO.Instance.CellGrid.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        
        while (CombatEngineTIO.Instance.CellGrid.IsCellGridSetup == false)
        {
            yield return CombatEngineTIO.Instance.CellGrid.CheckIfGridSetup();
        }

        // The ambush check is skipped unless an NPC event is running, NotInADungeon is set, or a
        // scripted scene panel is open.
        var skipAmbushCheck = true;

        if( (NpcEventManager.Instance != null && NpcEventManager.Instance.CurrentEvent != null && NpcEventManager.Instance.CurrentEvent.gameObject != null) ||
            Instance.NotInADungeon == true)
        {
            skipAmbushCheck = false;
        }

        if(TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null)
        {
            skipAmbushCheck = false;
        }
        
        CombatEngineTIO.Instance.DoAmbushCheck(skipAmbushCheck);
        CombatEngineTIO.Instance.CellGrid.PostInit(false);

        var psGameObjects = new List<GameObject>();

        // Move to the preferred locations if there are any
        if ( PartyManager.Instance.GetCurrentParty().Count > 0)
        {
            GameObject.FindGameObjectWithTag("Systems").GetComponent<PlayerControl>().CreatePartyObjects();

            var index = 0;
            foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                if (CurrentCombatTile.SpawnLocation != null)
                {
                    // Markers PC0, PC1 and so on match party members by index and snap each to the
                    // closest cell.
                    var t = Instance.CurrentCombatTile.SpawnLocation.Find("PC" + index);

                    if (t != null)
                    {
                        psGameObjects.Add(t.gameObject);

                        bc.BattlePositionSet = true;
                        var cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(t.position, true);
                        if (cell != null)
                        {
                            bc.StageObject.transform.position = cell.transform.position;
                        }
                    }
                }

                index++;
            }

            foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                // Waits until each member has a cell, then snaps them onto it.
                while (bc.StageObject.Cell == null)
                {
                    yield return null;
                }

                bc.StageObject.transform.position = bc.StageObject.Cell.transform.position;
            }
        }

        for (int i = 0; i < psGameObjects.Count; i++)
        {
            GameObject.Destroy(psGameObjects[i]);
        }

        // SpawnLocation is removed, so later calls keep the current positions.
        if (CurrentCombatTile.SpawnLocation != null)
        {
            GameObject.Destroy(CurrentCombatTile.SpawnLocation.gameObject);
            CurrentCombatTile.SpawnLocation = null;
        }
    }
    #endregion

    #region Exit
    /// <summary>
    /// Unless forced, destroys the dynamic travel destination unless the quest says never to. It
    /// then clears the id, runs each member's exit, ends fatigue at 0 days and exits.
    /// </summary>
    public void ExitDungeon()
    {
        if (!FORCING_EXIT_DUNGEON_WITHOUT_NEGATIVES)
        {
            var shouldDestroyDestinationIfHasNegativeResult = true;
            if (PartyManager.Instance.CurrentCachedQuest != null)
            {
                // With no cached quest the destination is still destroyed.
                shouldDestroyDestinationIfHasNegativeResult = !(PartyManager.Instance.CurrentCachedQuest.Quest.OnPartyWipe == OnPartyWipeType.NEVER_DESTROY_NO_MATTER_WHAT);
            }

            if (PartyManager.Instance.DynamicTravelDestNodeId != "" && shouldDestroyDestinationIfHasNegativeResult)
            {
                var temp = WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes.Find(d => d.Id == PartyManager.Instance.DynamicTravelDestNodeId);
                if (temp != null)
                    temp.DestroyNode();
            }

        }

        PartyManager.Instance.DynamicTravelDestNodeId = "";

        foreach (var bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            bc.ExitDungeon();
            if (bc.FatigueDays == 0)
            {
                bc.OnFatigueEnded();
            }
        }

        StartCoroutine(_exitAsap());
    }

    private IEnumerator _exitAsap()
    {
        var ef = CameraAnimManager.Instance.Effects;

        // Waits for camera effects to end.
        while (ef == null || ef.IsZooming || ef.AreWeDoingEffect())
        {
            yield return null;
        }

        bool success = false;

        // Turns in the quest when it is complete and flagged for turn-in, then waits for the
        // callback.
        if (PartyManager.Instance.IsPrimaryObjectiveComplete == true && PartyManager.Instance.TurnInQuestOnExit == true)
        {
            success = true;

            var wait = true;
            GuildManager.Instance.TurnInQuest(PartyManager.Instance.CurrentCachedQuest,
                () => { wait = false; },
                PartyManager.Instance.TurnInQuestOnExitAndSkipResults,
                PartyManager.Instance.TurnInQuestOnExitAndSkipResults);

            while (wait)
            {
                yield return null;
            }
        }

        // success is true only when the quest was turned in.
        EventManager.Instance.TriggerOnDungeonExit(success);

        GameSceneManager.Instance.LoadWorldMap();
    }
    #endregion

    /// <summary>
    /// Write order must match LoadData exactly.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        mDungeonDetails.SaveData(writer);

        writer.Write(mFloorTiles.Count);
        for (int i = 0; i < mFloorTiles.Count; ++i)
        {
            mFloorTiles[i].SaveData(writer);
        }

        MapManager.SaveData(writer);
        // A current map tile must exist here.
        writer.Write(MapManager.CurrentTile.TileObject.x);
        writer.Write(MapManager.CurrentTile.TileObject.y);
        writer.Write(mCurrentFloor);
        writer.Write(CurrentCampingIndex);

        writer.Write(BonusGoldMultiplier);
        writer.Write(BonusXpMultiplier);
        writer.Write(BonusResourceDrops);
        writer.Write(NextEncounterEnemiesHpReducedToX);

        MapManager.SavePathsData(writer);

        ExitDungeonUi.SaveData(writer);

        writer.Write(mNumTilesExplored);

        writer.Write(CombatEncountersWon);
    }

    /// <summary>
    /// Reads in the same order SaveData writes.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        mDungeonDetails.LoadData(reader);

        mFloorTiles = new List<DungeonFloor>();

        var tileArraySize = reader.Read<int>();
        for (int i = 0; i < tileArraySize; ++i)
        {
            var newFloorData = new DungeonFloor();
            newFloorData.LoadData(reader);

            mFloorTiles.Add(newFloorData);
        }

        MapManager.LoadData(reader);

        var x = reader.Read<int>();
        var y = reader.Read<int>();

        mCurrentFloor = reader.Read<int>();
        CurrentCampingIndex = reader.Read<int>();
        BonusGoldMultiplier = reader.Read<float>();
        BonusXpMultiplier = reader.Read<float>();
        BonusResourceDrops = reader.Read<float>();
        NextEncounterEnemiesHpReducedToX = reader.Read<float>();

        TileObject tile = null;
        // Finds the saved tile by its coordinates; null if none matches.
        foreach (var t in mFloorTiles[0].mOccupiedTiles)
        {
            if (t.x == x && t.y == y)
            {
                tile = t;
                break;
            }
        }

        // Rebuilds the map from the loaded data.
        InitNewFloor(true, true, tile);
        Loader.Instance.FadeIn(null);

        var tilesetDetails = GetCurrentTileSettingsDetails();
        CameraAnimManager.GetCamera().backgroundColor = tilesetDetails.BackgroundColor;
        SolidColorBg.color = tilesetDetails.BackgroundColor;
        SolidColorBg.enabled = false;

        MapManager.LoadPathsData(reader);
        UpdateDungeonWeather();
        ExitDungeonUi.LoadData(reader);

        PartyManager.Instance.OnEnterDungeon(true);

        SystemsManager.Instance.OnEnterDungeon(true);

        SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);

        // Version-gated reads come after ExitDungeonUi, matching the write order.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            mNumTilesExplored = reader.Read<int>();
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7009BuildNumber)
        {
            CombatEncountersWon = reader.Read<int>();
        }

        DungeonUi.UpdateText();

        // Finishing waits for the loader.
        StartCoroutine(_finishedLoading());
    }

    /// <summary>
    /// Set for outdated saves so that exiting skips its negative effects.
    /// </summary>
    public bool FORCING_EXIT_DUNGEON_WITHOUT_NEGATIVES = false;
}
