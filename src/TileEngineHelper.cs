/*
 * Builds and serves a registry of dungeon tile sets, each holding lighting, placement and
 * background settings, tile and path prefabs loaded through Loader, and named themes that list
 * layout prefab file names. The constructor fills the registry in one pass, sets hazard strength
 * from whether the party has the unstable-environment dungeon mod, and then calls Shuffle on every
 * theme's name list. GetTilePrefab turns a tile set type plus either a theme or an explicit tile
 * name into a prefab path under Prefabs/Dungeons. For a theme, it walks that theme's list in its
 * current order and calls Shuffle again when the list runs out. GetRandomTile separately picks one
 * entry from a weighted list. All of this state lives on the instance that Instance holds, so
 * replacing that instance also resets the order and read position of every theme list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class TileEngineHelper
{
    /// <summary>
    /// Keyed by tile set type and filled only in the constructor. Two keys, cave and none, hold the
    /// same TileSet object, so a lookup through either key shares that set's themes and their read
    /// positions.
    /// </summary>
    Dictionary<TileSetType, TileSet> mTileSets = new Dictionary<TileSetType, TileSet>();
    /// <summary>
    /// Holds the prefab string returned by the most recent GetRandomTile call. It is reset to empty
    /// when that call picks nothing.
    /// </summary>
    string mLastPrefab = ""; 
    int debugNum;
    /// <summary>
    /// Snapshot of the mod state taken in the constructor. The same snapshot fixes the hazard
    /// multiplier, so within one instance this flag and the crypt hazard values always agree.
    /// </summary>
    bool mUnstableEnvironment;

    /// <summary>
    /// Stays null until Instance is first read.
    /// </summary>
    private static TileEngineHelper _instance;
    /// <summary>
    /// One-shot layout file name. When Boot.ALLOW_DEBUG is set and this is non-empty, the next
    /// themed GetTilePrefab call appends it in place of the theme's next name and then clears it
    /// back to empty.
    /// </summary>
    public static string PREFAB_DEBUG_OVERRIDE = "";


    /// <summary>
    /// Created lazily on first access, so the constructor's asset loading and dungeon-mod check
    /// happen at that moment rather than at startup. It is built again once the party gains or
    /// loses the unstable-environment mod.
    /// </summary>
    public static TileEngineHelper Instance {
        get {
            // HasDungeonMod is queried on every access. A rebuild replaces the whole registry:
            // LoadAsset is called again for every set, and every theme list goes through Shuffle
            // again with a fresh TilesetPrefabTheme.
            if (_instance == null || _instance.mUnstableEnvironment != PartyManager.Instance.HasDungeonMod(DungeonModsEnum.UnstableEnvironment))
            {
                _instance = new TileEngineHelper();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Only cave maps to the Cave art type. Every other value, none included, falls to Outpost.
    /// </summary>
    public static MissionLocationEnum GetLocationArtTypeFromTileset(TileSetType tileset)
    {
        if (tileset == TileSetType.cave)
            return MissionLocationEnum.Cave;
        else
            return MissionLocationEnum.Outpost;
    }

    public TileEngineHelper()
    {
        // Read when the instance is built; Instance builds a new one when the mod changes.
        float hazardModifier = 1f;
        mUnstableEnvironment = PartyManager.Instance.HasDungeonMod(DungeonModsEnum.UnstableEnvironment);
        // The multiplier is 1 normally and 3 with the mod. In this constructor it feeds only the
        // crypt falling-rocks hazard.
        if (mUnstableEnvironment)
        {
            hazardModifier = 3f;
        }

        // Each block below follows the same order: create a TileSet and a TilesetDetails, fill in
        // the details, attach them, then store the set under its type. Any field a block does not
        // set keeps whatever value TilesetDetails starts with.
        string curPath = "Prefabs/Dungeons/StoneDungeon1/";
        TileSet set = new TileSet();
        set.TileSetType = TileSetType.stone;
        TilesetDetails stone1 = new TilesetDetails();
        stone1.Name = "Debug";
        stone1.FloorLocation = new Vector3(0, 40, 0);
        stone1.AmbientLightIntensity = .8f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.stone;
        stone1.CellGridPosition = new Vector3(0, 0);
        stone1.VignetteIntensity = 0.6f;
        set.Details = stone1;
        // This uses indexer assignment rather than Add. Storing the same type a second time
        // replaces the earlier set instead of throwing.
        mTileSets[set.TileSetType] = set;

        // The monastery, mountain and prison blocks below, like stone above, set details only. No
        // tile prefabs, path prefabs or themes are added to them here.
        curPath = "Prefabs/Dungeons/StoneDungeon1/";
        set = new TileSet();
        set.TileSetType = TileSetType.monastery;
        stone1 = new TilesetDetails();
        stone1.Name = "Monastery";
        stone1.FloorLocation = new Vector3(0, 300, 0);
        stone1.AmbientLightIntensity = .8f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 24));
        stone1.Type = TileSetType.monastery;
        // CellGridPosition varies by set. It is 0 for stone and mountain, -560 here, -630 for
        // prison, and -640 for plains, snow, marsh, sand and both city sets. Crypt, fort, sewer,
        // cave and ruins use -559 minus CellGrid.HEIGHT_OF_CELL.
        stone1.CellGridPosition = new Vector3(0, -560);
        stone1.VignetteIntensity = 0.6f;
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/StoneDungeon1/";
        set = new TileSet();
        set.TileSetType = TileSetType.snowMountain;
        stone1 = new TilesetDetails();
        stone1.Name = "Mountain";
        stone1.FloorLocation = new Vector3(0, 150, 0);
        stone1.AmbientLightIntensity = 1f;
        stone1.BackgroundColor = Utility.HexToColor(22 + 256 * (12 + 256 * 19));
        stone1.Type = TileSetType.snowMountain;
        stone1.CellGridPosition = new Vector3(0, 0);
        stone1.VignetteIntensity = 0.6f;
        // Only this set and snow set IsCold to true. Crypt, fort, sewer, cave and ruins set it to
        // false explicitly.
        stone1.IsCold = true;
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/StoneDungeon1/";
        set = new TileSet();
        set.TileSetType = TileSetType.prison;
        stone1 = new TilesetDetails();
        stone1.Name = "Prison";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = 1f;
        stone1.BackgroundColor = Utility.HexToColor(13 + 256 * (10 + 256 * 10));
        stone1.Type = TileSetType.prison;
        stone1.CellGridPosition = new Vector3(0, -630);
        stone1.VignetteIntensity = 0.6f;
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Crypt/";
        set = new TileSet();
        set.TileSetType = TileSetType.crypt;
        stone1 = new TilesetDetails();
        stone1.Name = "Crypt";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = .65f;
        stone1.BackgroundColor = Utility.HexToColor(13 + 256 * (10 + 256 * 10));
        stone1.Type = TileSetType.crypt;
        stone1.CellGridPosition = new Vector3(0, -559 - CellGrid.HEIGHT_OF_CELL);
        stone1.VignetteIntensity = 0.6f;
        stone1.IsCold = false;

        // The multiplier scales three of the arguments. Without the mod it passes .25, 3 and 6.
        // With the mod, hazardModifier is 3, which gives .75, 2+3=5 and 5+3=8. The two .5 values
        // are not scaled.
        stone1.Hazards.Add(new TileSpecificHazard(HazardsType.FallingRocks, .5f, .5f, .25f * hazardModifier, 2 + (int)hazardModifier, 5 + (int)hazardModifier, "Prefabs/Dungeons/Crypt/_SCENES/Props/hazards/fallingRocks.prefab"));

        stone1.ReflectionsEnabled = false;

        // LoadAsset runs inside the constructor, so the first read of Instance, and every rebuild,
        // triggers these loads. Crypt is the only set here with its own TilePathCrypt path prefab.
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Crypt/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCrypt.prefab", BundleEnum.Dungeons));

        // Theme keys are the names callers pass to GetTilePrefab. That method also uses the key as
        // the folder name under _SCENES/Layouts, so a key must match a folder of the same name.
        stone1.Themes["Basic"] = new TilesetPrefabTheme();

        // Only bare file names are stored. GetTilePrefab adds the tile set and theme folders in
        // front when it hands a name out.
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "crypt0_layout0_ThemeBasic.prefab",
                "crypt0_layout1_ThemeBasic.prefab",
                "crypt0_layout2_ThemeBasic.prefab",
                "crypt0_layout3_ThemeBasic.prefab",
                "crypt0_layout4_ThemeBasic.prefab",
                "crypt0_layout5_ThemeBasic.prefab",
                "crypt0_layout6_ThemeBasic.prefab",
                "crypt0_layout7_ThemeBasic.prefab",
                "crypt0_layout8_ThemeBasic.prefab",
                "crypt0_layout9_ThemeBasic.prefab",
                });

        // Themes differ in length. Overgrown has three layouts, so GetTilePrefab starts a new pass
        // over it after three calls, while Basic lasts ten.
        stone1.Themes["Overgrown"] = new TilesetPrefabTheme();

        stone1.Themes["Overgrown"].StagePrefabNames = new List<string>(new string[]
            {
                "crypt0_layout0_Overgrown.prefab",
                "crypt0_layout1_Overgrown.prefab",
                "crypt0_layout2_Overgrown.prefab",
                });

        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Fort/";
        set = new TileSet();
        set.TileSetType = TileSetType.fort;
        stone1 = new TilesetDetails();
        stone1.Name = "Fort";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = .75f;
        stone1.BackgroundColor = Utility.HexToColor(13 + 256 * (10 + 256 * 10));
        stone1.Type = TileSetType.fort;
        stone1.CellGridPosition = new Vector3(0, -559 - CellGrid.HEIGHT_OF_CELL);
        stone1.VignetteIntensity = 0.7f;
        stone1.IsCold = false;
        // Fort is the only set that turns on ReducedEnemiesPerEncounter.
        stone1.ReducedEnemiesPerEncounter = true;

        stone1.ReflectionsEnabled = false;
        // Fort and marsh build their tile prefab path from curPath. The other blocks write the
        // full path out.
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset(curPath + "_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathFort.prefab", BundleEnum.Dungeons));

        // Only the fort details set these map offsets.
        stone1.TileSizeOffsetMapX = 120;
        stone1.TileSizeOffsetMapY = 70;


        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "fort0_layout0_ThemeBasic.prefab",
                "fort1_layout0_ThemeBasic.prefab",
                "fort2_layout0_ThemeBasic.prefab",
                "fort0_layout1_ThemeBasic.prefab",
                "fort1_layout1_ThemeBasic.prefab",
                "fort2_layout1_ThemeBasic.prefab",
                "fort0_layout2_ThemeBasic.prefab",
                "fort1_layout2_ThemeBasic.prefab",
                "fort2_layout2_ThemeBasic.prefab",
                });

        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Sewer/";
        set = new TileSet();
        set.TileSetType = TileSetType.sewer;
        stone1 = new TilesetDetails();
        stone1.Name = "Sewer";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = .8f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.sewer;
        stone1.CellGridPosition = new Vector3(0, -559 - CellGrid.HEIGHT_OF_CELL);
        stone1.VignetteIntensity = 0.6f;
        stone1.IsCold = false;
        stone1.ReflectionsEnabled = true;
        // Sewer, plains, snow, sand and both city sets all load the cave Tile0 prefab and the
        // TilePathCave path prefab.
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "sewer0_layout0_ThemeBasic.prefab",
                });


        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Cave/";
        set = new TileSet();
        set.TileSetType = TileSetType.cave;
        stone1 = new TilesetDetails();
        stone1.Name = "Cave";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = .65f;
        stone1.BackgroundColor = Utility.HexToColor(13 + 256 * (10 + 256 * 10));
        stone1.Type = TileSetType.cave;
        stone1.CellGridPosition = new Vector3(0, -559-CellGrid.HEIGHT_OF_CELL);
        stone1.VignetteIntensity = 0.6f;
        stone1.IsCold = false;
        stone1.ReflectionsEnabled = true;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "cave0_layout0_ThemeBasic.prefab",
                "cave0_layout1_ThemeBasic.prefab",
                "cave0_layout2_ThemeBasic.prefab",
                "cave0_layout3_ThemeBasic.prefab",
                "cave0_layout4_ThemeBasic.prefab",
                "cave0_layout5_ThemeBasic.prefab",
                "cave0_layout6_ThemeBasic.prefab",
                "cave0_layout7_ThemeBasic.prefab",
                "cave0_layout8_ThemeBasic.prefab",
                "cave0_layout9_ThemeBasic.prefab",
                });
        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "cave0_layout0_ThemeBandits.prefab",
                "cave0_layout1_ThemeBandits.prefab",
                "cave0_layout2_ThemeBandits.prefab",
                "cave0_layout3_ThemeBandits.prefab",
                "cave0_layout4_ThemeBandits.prefab",
                "cave0_layout5_ThemeBandits.prefab",
                "cave0_layout6_ThemeBandits.prefab",
                "cave0_layout7_ThemeBandits.prefab",
                "cave0_layout8_ThemeBandits.prefab",
                "cave0_layout9_ThemeBandits.prefab",
                });
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;
        // none is registered as the very same cave TileSet object. GetTilesetDetails(none)
        // therefore returns the cave details, and reading a cave theme through either key advances
        // the same position.
        mTileSets[TileSetType.none] = set;


        curPath = "Prefabs/Dungeons/Dragate/";
        set = new TileSet();
        set.TileSetType = TileSetType.dragateRuins;
        stone1 = new TilesetDetails();
        stone1.Name = "Ruins";
        stone1.FloorLocation = new Vector3(0, 250, 0);
        stone1.AmbientLightIntensity = .65f;
        stone1.BackgroundColor = Utility.HexToColor(13 + 256 * (10 + 256 * 10));
        stone1.Type = TileSetType.dragateRuins;
        stone1.CellGridPosition = new Vector3(0, -559 - CellGrid.HEIGHT_OF_CELL);
        stone1.VignetteIntensity = 0.6f;
        stone1.IsCold = false;
        stone1.ReflectionsEnabled = true;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Dragate/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathRuins.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "dragate0_layout0_ThemeBasic.prefab",
                "dragate0_layout1_ThemeBasic.prefab",
                "dragate0_layout2_ThemeBasic.prefab",
                });
        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "dragate0_layout0_ThemeBandits.prefab",
                "dragate0_layout1_ThemeBandits.prefab",
                "dragate0_layout2_ThemeBandits.prefab",
                });
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Plains/";
        set = new TileSet();
        set.TileSetType = TileSetType.plains;
        stone1 = new TilesetDetails();
        stone1.Name = "Plains";
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = 1f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.plains;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "plains0_layout0_ThemeBasic.prefab",
                "plains0_layout1_ThemeBasic.prefab",
                "plains0_layout2_ThemeBasic.prefab",
                "plains0_layout3_ThemeBasic.prefab",
                "plains0_layout4_ThemeBasic.prefab",
                "plains0_layout5_ThemeBasic.prefab",
                "plains0_layout6_ThemeBasic.prefab",
                "plains0_layout7_ThemeBasic.prefab",
                "plains0_layout8_ThemeBasic.prefab",
                "plains0_layout9_ThemeBasic.prefab",
                });

        stone1.Themes["TradeCart"] = new TilesetPrefabTheme();
        stone1.Themes["TradeCart"].StagePrefabNames = new List<string>(new string[]
            {
                "plains0_layout0_TradeCart.prefab",
                "plains0_layout1_TradeCart.prefab",
                "plains0_layout2_TradeCart.prefab",
                "plains0_layout3_TradeCart.prefab",
                "plains0_layout4_TradeCart.prefab",
                "plains0_layout5_TradeCart.prefab",
                "plains0_layout6_TradeCart.prefab",
                "plains0_layout7_TradeCart.prefab",
                "plains0_layout8_TradeCart.prefab",
                "plains0_layout9_TradeCart.prefab",
                });

        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "plains0_layout0_ThemeBandits.prefab",
                "plains0_layout1_ThemeBandits.prefab",
                "plains0_layout2_ThemeBandits.prefab",
                "plains0_layout3_ThemeBandits.prefab",
                "plains0_layout4_ThemeBandits.prefab",
                "plains0_layout5_ThemeBandits.prefab",
                "plains0_layout6_ThemeBandits.prefab",
                "plains0_layout7_ThemeBandits.prefab",
                "plains0_layout8_ThemeBandits.prefab",
                "plains0_layout9_ThemeBandits.prefab",
                });

        // A single-entry theme such as CityOutskirts always yields the same file. Once its one
        // name has been read, each later call finds the index past the end, calls Shuffle on the
        // one-item list and resets to index 0.
        stone1.Themes["CityOutskirts"] = new TilesetPrefabTheme();
        stone1.Themes["CityOutskirts"].StagePrefabNames = new List<string>(new string[]
            {
                "PlainsCityOutskirts.prefab",
                });

        stone1.Themes["ScourgeDefense"] = new TilesetPrefabTheme();
        stone1.Themes["ScourgeDefense"].StagePrefabNames = new List<string>(new string[]
            {
                "PlainsScourgeDefense.prefab",
                });

        stone1.Themes["Warcamp"] = new TilesetPrefabTheme();
        stone1.Themes["Warcamp"].StagePrefabNames = new List<string>(new string[]
            {
                "PlainsWarcampTheme0.prefab",
                });

        // Plains, snow, marsh and sand all list the same Courtyard file name. GetTilePrefab places
        // it under each tile set's own folder, so the four resolve to different paths.
        stone1.Themes["Courtyard"] = new TilesetPrefabTheme();
        stone1.Themes["Courtyard"].StagePrefabNames = new List<string>(new string[]
            {
                "CourtyardBattle0.prefab",
                });


        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Snow/";
        set = new TileSet();
        set.TileSetType = TileSetType.snow;
        stone1 = new TilesetDetails();
        stone1.Name = "Snow";
        stone1.IsCold = true;
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = 1f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.snow;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "snow0_layout0_ThemeBasic.prefab",
                "snow0_layout1_ThemeBasic.prefab",
                "snow0_layout2_ThemeBasic.prefab",
                "snow0_layout3_ThemeBasic.prefab",
                "snow0_layout4_ThemeBasic.prefab",
                "snow0_layout5_ThemeBasic.prefab",
                "snow0_layout6_ThemeBasic.prefab",
                "snow0_layout7_ThemeBasic.prefab",
                "snow0_layout8_ThemeBasic.prefab",
                "snow0_layout9_ThemeBasic.prefab",
                });

        stone1.Themes["TradeCart"] = new TilesetPrefabTheme();
        stone1.Themes["TradeCart"].StagePrefabNames = new List<string>(new string[]
            {
                "snow0_layout0_TradeCart.prefab",
                "snow0_layout1_TradeCart.prefab",
                "snow0_layout2_TradeCart.prefab",
                "snow0_layout3_TradeCart.prefab",
                "snow0_layout4_TradeCart.prefab",
                "snow0_layout5_TradeCart.prefab",
                "snow0_layout6_TradeCart.prefab",
                "snow0_layout7_TradeCart.prefab",
                "snow0_layout8_TradeCart.prefab",
                "snow0_layout9_TradeCart.prefab",
                });

        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "snow0_layout0_ThemeBandits.prefab",
                "snow0_layout1_ThemeBandits.prefab",
                "snow0_layout2_ThemeBandits.prefab",
                "snow0_layout3_ThemeBandits.prefab",
                "snow0_layout4_ThemeBandits.prefab",
                "snow0_layout5_ThemeBandits.prefab",
                "snow0_layout6_ThemeBandits.prefab",
                "snow0_layout7_ThemeBandits.prefab",
                "snow0_layout8_ThemeBandits.prefab",
                "snow0_layout9_ThemeBandits.prefab",
                });

        stone1.Themes["ScourgeDefense"] = new TilesetPrefabTheme();
        stone1.Themes["ScourgeDefense"].StagePrefabNames = new List<string>(new string[]
            {
                "SnowScourgeDefense.prefab",
                });

        stone1.Themes["Warcamp"] = new TilesetPrefabTheme();
        stone1.Themes["Warcamp"].StagePrefabNames = new List<string>(new string[]
            {
                "SnowWarcampTheme0.prefab",
                });

        stone1.Themes["Courtyard"] = new TilesetPrefabTheme();
        stone1.Themes["Courtyard"].StagePrefabNames = new List<string>(new string[]
            {
                "CourtyardBattle0.prefab",
                });

        // NorthernCampaign exists only in the snow set. Requesting it for another type goes
        // through GetTilePrefab's fallback to Basic.
        stone1.Themes["NorthernCampaign"] = new TilesetPrefabTheme();
        stone1.Themes["NorthernCampaign"].StagePrefabNames = new List<string>(new string[]
            {
                "snow0_WealdenCamp.prefab",
                });


        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Marsh/";
        set = new TileSet();
        set.TileSetType = TileSetType.marsh;
        stone1 = new TilesetDetails();
        stone1.Name = "Marsh";
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = .75f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.marsh;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset(curPath + "_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "marsh0_layout0_ThemeBasic.prefab",
                "marsh0_layout1_ThemeBasic.prefab",
                "marsh0_layout2_ThemeBasic.prefab",
                "marsh0_layout3_ThemeBasic.prefab",
                "marsh0_layout4_ThemeBasic.prefab",
                "marsh0_layout5_ThemeBasic.prefab",
                "marsh0_layout6_ThemeBasic.prefab",
                "marsh0_layout7_ThemeBasic.prefab",
                "marsh0_layout8_ThemeBasic.prefab",
                "marsh0_layout9_ThemeBasic.prefab",
                });

        stone1.Themes["TradeCart"] = new TilesetPrefabTheme();
        stone1.Themes["TradeCart"].StagePrefabNames = new List<string>(new string[]
            {
                "marsh0_layout0_TradeCart.prefab",
                "marsh0_layout1_TradeCart.prefab",
                "marsh0_layout2_TradeCart.prefab",
                "marsh0_layout3_TradeCart.prefab",
                "marsh0_layout4_TradeCart.prefab",
                "marsh0_layout5_TradeCart.prefab",
                "marsh0_layout6_TradeCart.prefab",
                "marsh0_layout7_TradeCart.prefab",
                "marsh0_layout8_TradeCart.prefab",
                "marsh0_layout9_TradeCart.prefab",
                });

        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "marsh0_layout0_ThemeBandits.prefab",
                "marsh0_layout1_ThemeBandits.prefab",
                "marsh0_layout2_ThemeBandits.prefab",
                "marsh0_layout3_ThemeBandits.prefab",
                "marsh0_layout4_ThemeBandits.prefab",
                "marsh0_layout5_ThemeBandits.prefab",
                "marsh0_layout6_ThemeBandits.prefab",
                "marsh0_layout7_ThemeBandits.prefab",
                "marsh0_layout8_ThemeBandits.prefab",
                "marsh0_layout9_ThemeBandits.prefab",
                });

        stone1.Themes["ScourgeDefense"] = new TilesetPrefabTheme();
        stone1.Themes["ScourgeDefense"].StagePrefabNames = new List<string>(new string[]
            {
                "MarshScourgeDefense.prefab",
                });

        stone1.Themes["Warcamp"] = new TilesetPrefabTheme();
        stone1.Themes["Warcamp"].StagePrefabNames = new List<string>(new string[]
            {
                "MarshWarcampTheme0.prefab",
                });

        stone1.Themes["Courtyard"] = new TilesetPrefabTheme();
        stone1.Themes["Courtyard"].StagePrefabNames = new List<string>(new string[]
            {
                "CourtyardBattle0.prefab",
                });


        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/Sand/";
        set = new TileSet();
        set.TileSetType = TileSetType.sand;
        stone1 = new TilesetDetails();
        stone1.Name = "Sand";
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = .9f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.sand;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "sand0_layout0_ThemeBasic.prefab",
                "sand0_layout1_ThemeBasic.prefab",
                "sand0_layout2_ThemeBasic.prefab",
                "sand0_layout3_ThemeBasic.prefab",
                "sand0_layout4_ThemeBasic.prefab",
                "sand0_layout5_ThemeBasic.prefab",
                "sand0_layout6_ThemeBasic.prefab",
                "sand0_layout7_ThemeBasic.prefab",
                "sand0_layout8_ThemeBasic.prefab",
                "sand0_layout9_ThemeBasic.prefab",
                });

        stone1.Themes["TradeCart"] = new TilesetPrefabTheme();
        stone1.Themes["TradeCart"].StagePrefabNames = new List<string>(new string[]
            {
                "sand0_layout0_TradeCart.prefab",
                "sand0_layout1_TradeCart.prefab",
                "sand0_layout2_TradeCart.prefab",
                "sand0_layout3_TradeCart.prefab",
                "sand0_layout4_TradeCart.prefab",
                "sand0_layout5_TradeCart.prefab",
                "sand0_layout6_TradeCart.prefab",
                "sand0_layout7_TradeCart.prefab",
                "sand0_layout8_TradeCart.prefab",
                "sand0_layout9_TradeCart.prefab",
                });

        stone1.Themes["Bandits"] = new TilesetPrefabTheme();
        stone1.Themes["Bandits"].StagePrefabNames = new List<string>(new string[]
            {
                "sand0_layout0_ThemeBandits.prefab",
                "sand0_layout1_ThemeBandits.prefab",
                "sand0_layout2_ThemeBandits.prefab",
                "sand0_layout3_ThemeBandits.prefab",
                "sand0_layout4_ThemeBandits.prefab",
                "sand0_layout5_ThemeBandits.prefab",
                "sand0_layout6_ThemeBandits.prefab",
                "sand0_layout7_ThemeBandits.prefab",
                "sand0_layout8_ThemeBandits.prefab",
                "sand0_layout9_ThemeBandits.prefab",
                });

        stone1.Themes["ScourgeDefense"] = new TilesetPrefabTheme();
        stone1.Themes["ScourgeDefense"].StagePrefabNames = new List<string>(new string[]
            {
                "SandScourgeDefense.prefab",
                });

        stone1.Themes["Warcamp"] = new TilesetPrefabTheme();
        stone1.Themes["Warcamp"].StagePrefabNames = new List<string>(new string[]
            {
                "SandWarcampTheme0.prefab",
                });

        stone1.Themes["Courtyard"] = new TilesetPrefabTheme();
        stone1.Themes["Courtyard"].StagePrefabNames = new List<string>(new string[]
            {
                "CourtyardBattle0.prefab",
                });

        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/CitySnow/";
        set = new TileSet();
        set.TileSetType = TileSetType.citySnow;
        stone1 = new TilesetDetails();
        stone1.Name = "City Snow";
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = -1f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.citySnow;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "citySnow0_layout0_ThemeBasic.prefab",
                });
        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        curPath = "Prefabs/Dungeons/CityGreen/";
        set = new TileSet();
        set.TileSetType = TileSetType.cityGreen;
        stone1 = new TilesetDetails();
        stone1.Name = "City Green";
        stone1.FloorLocation = new Vector3(0, 50, 0);
        stone1.AmbientLightIntensity = -1f;
        stone1.BackgroundColor = Utility.HexToColor(24 + 256 * (16 + 256 * 18));
        stone1.Type = TileSetType.cityGreen;
        stone1.CellGridPosition = new Vector3(0, -640);
        stone1.VignetteIntensity = 0f;
        stone1.IsProcedurallyGenerated = false;
        stone1.TilePrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", BundleEnum.Dungeons));
        stone1.TilePathPrefabs.Add(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/TilePathCave.prefab", BundleEnum.Dungeons));
        stone1.Themes["Basic"] = new TilesetPrefabTheme();
        stone1.Themes["Basic"].StagePrefabNames = new List<string>(new string[]
            {
                "cityGreen0_layout0_ThemeBasic.prefab",
                });

        set.Details = stone1;
        mTileSets[set.TileSetType] = set;

        // This runs after every set is registered. Values contains the cave set twice, under cave
        // and under none, so its theme lists go through Shuffle twice.
        foreach (TileSet tileSet in mTileSets.Values)
        {
            foreach (TilesetPrefabTheme theme in tileSet.Details.Themes.Values)
            {
                theme.StagePrefabNames.Shuffle();
            }
        }
    }

    /// <summary>
    /// A type that was never registered in the constructor throws KeyNotFoundException from the
    /// indexer. none returns the cave details.
    /// </summary>
    public TilesetDetails GetTilesetDetails(TileSetType type)
    {
        return mTileSets[type].Details;
    }

    /// <summary>
    /// Returns a prefab path string and does not load it. With an empty or null tileName, it hands
    /// out the chosen theme's next layout and advances that theme's position. With a given
    /// tileName, it builds a fixed path in the Basic folder.
    /// </summary>
    public string GetTilePrefab(TileSetType type, string tileName, string theme)
    {
        string tileset = "";
        // This maps the type to its folder name under Prefabs/Dungeons. Any type without a case,
        // sewer included, falls to Sewer.
        switch (type)
        {
            case TileSetType.monastery:
                tileset = "Monastery";
                break;
            case TileSetType.cave:
                tileset = "Cave";
                break;
            case TileSetType.crypt:
                tileset = "Crypt";
                break;
            case TileSetType.fort:
                tileset = "Fort";
                break;
            case TileSetType.plains:
                tileset = "Plains";
                break;
            case TileSetType.snow:
                tileset = "Snow";
                break;
            case TileSetType.marsh:
                tileset = "Marsh";
                break;
            case TileSetType.sand:
                tileset = "Sand";
                break;
            case TileSetType.cityGreen:
                tileset = "CityGreen";
                break;
            case TileSetType.citySnow:
                tileset = "CitySnow";
                break;
            case TileSetType.dragateRuins:
                tileset = "Dragate";
                break;
            default:
                tileset = "Sewer";
                break;
        }

        string path = "";
        // Both null and empty count as "no tile name". Only in this branch does the theme matter.
        if ((tileName == null) || (tileName == ""))
        {
            // The theme string becomes a folder name here. If the lookup below fails, the
            // recursive call rebuilds the path with Basic.
            path = "Prefabs/Dungeons/" + tileset + "/_SCENES/Layouts/" + theme + "/";

            TilesetPrefabTheme tileTheme = null;
            // The lookup goes through mTileSets[type], so an unregistered type throws
            // KeyNotFoundException before the theme is checked.
            if (mTileSets[type].Details.Themes.TryGetValue(theme, out tileTheme))
            {
                // For example, take Overgrown with three names. Calls one to three read indices 0,
                // 1 and 2, leaving the index at 3. The fourth call sees 3 >= 3, calls Shuffle on
                // the list, resets to 0 and reads the new first name. Each name is therefore read
                // once per pass.
                if (tileTheme.CurTileUsedIndex >= tileTheme.StagePrefabNames.Count)
                {
                    tileTheme.StagePrefabNames.Shuffle();
                    tileTheme.CurTileUsedIndex = 0;
                }

                // The override consumes no list entry: CurTileUsedIndex stays put, so the next
                // normal call reads the entry it would have read anyway. The override is also only
                // reached when the theme exists, and it lands in that theme's folder.
                if (Boot.ALLOW_DEBUG && PREFAB_DEBUG_OVERRIDE != "")
                {
                    path += PREFAB_DEBUG_OVERRIDE;
                    PREFAB_DEBUG_OVERRIDE = "";
                }
                else
                {
                    // Post-increment reads the name at the current index and then moves on by one.
                    // The range check above has already guaranteed the index is in range.
                    path += tileTheme.StagePrefabNames[tileTheme.CurTileUsedIndex++];
                }
            }
            else
            {
                // An unknown theme retries with Basic and the same tileName. The inner call
                // produces the path and the log line, and this call returns its result unchanged.
                return GetTilePrefab(type, tileName, "Basic");
            }
        }
        else
        {
            // An explicit name always comes from the Basic folder, whatever theme was passed, and
            // no theme's read position changes.
            path = "Prefabs/Dungeons/" + tileset + "/_SCENES/Layouts/Basic/";
            path += tileName + ".prefab";
        }
        // This logs once per returned path. The Basic fallback logs only from the inner call,
        // because the outer call returns before reaching here.
        Debug.Log("Trying to load " + path);
        return path;
    }

    /// <summary>
    /// Weighted pick. Each entry's chance is its weight divided by the sum of all weights. The
    /// chosen prefab string is returned and also stored in mLastPrefab.
    /// </summary>
    public string GetRandomTile(List<TilePrefab> prefabs)
    {
        // The loops only read from this copy and never change it.
        List<TilePrefab> prefabsC = new List<TilePrefab>(prefabs);
        int curWeight = 0;
        int arrCount = prefabsC.Count;
        for (int i = 0; i < arrCount; i++)
        {
            curWeight += prefabsC[i].weight;
        }
        // The integer overload of Random.Range excludes the maximum, so random falls in 0 to
        // curWeight-1. This keeps every draw within one entry's weight band.
        int random = UnityEngine.Random.Range(0, curWeight);
        for (int i = 0; i < arrCount; i++)
        {
            // For example, with weights 3 and 1 the total is 4. A draw of 0 to 2 is below 3 and
            // picks the first entry. A draw of 3 fails the first test, becomes 3-3=0, which is
            // below 1, and picks the second.
            if (random < prefabsC[i].weight)
            {
                mLastPrefab = prefabsC[i].prefab;
                return prefabsC[i].prefab;
            }
            random -= prefabsC[i].weight;
        }
        // This is reached only when no entry takes the draw. For instance, with an empty list or
        // all weights zero, the draw is 0 and no "0 < weight" test passes.
        mLastPrefab = "";
        return "";
    }
}
