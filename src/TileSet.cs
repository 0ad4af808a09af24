/*
 * Plain data types that describe a tileset: lighting, camera and background settings, tile and
 * path prefabs, named themes and hazards. They also include a parser that maps tileset names to
 * TileSetType values. TileSpecificHazard carries spawn chances and a minimum and maximum count,
 * and TilePrefab pairs a prefab name with an integer weight.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TileSet
{
	public TileSetType TileSetType;
	public TilesetDetails Details;

}
/// <summary>
/// Hazard that can be enabled on this dungeon tile
/// </summary>
public class TileSpecificHazard
{
	/// <summary>
	/// Each chance and count defaults to 1, but the constructor overwrites every field.
	/// </summary>
	public float ChancePerTile = 1f;
	public float ChanceOnTileSpawn = 1f;
	public string HazardPrefab;
	public float ChancePerRound = 1f;
	public int NumToSpawnMin = 1;
	public int NumToSpawnMax = 1;

	public HazardsType Type;

	public TileSpecificHazard(HazardsType t, float chancePerTile, float chanceOnTileSpawn, float chancePerRound, int min, int max, string prefab)
	{
		Type = t;
		ChancePerTile = chancePerTile;
		ChanceOnTileSpawn = chanceOnTileSpawn;
		ChancePerRound = chancePerRound;
		NumToSpawnMin = min;
		NumToSpawnMax = max;
		HazardPrefab = prefab;
	}
}

public class TilesetPrefabTheme
{
	public List<string> StagePrefabNames = new List<string>();
	public int CurTileUsedIndex;
}
public class TilesetDetails
{
	public TileSetType Type;
	public Vector3 FloorLocation;
	public Vector3 CellGridPosition;
	public bool LockCameraToTile;
	public bool ReflectionsEnabled;
	public bool IsCold { get; set; }
	public float AmbientLightIntensity = 1;

	public float VignetteIntensity = 1;
	public Color BackgroundColor = Color.white;

	public string Name;
	
	public bool IsProcedurallyGenerated = true;
	public List<GameObject> TilePrefabs = new List<GameObject>();
	public List<GameObject> TilePathPrefabs = new List<GameObject>();
	/// <summary>
	/// Keyed by string; each theme holds its own list of stage prefab names and a current index.
	/// </summary>
	public Dictionary<string, TilesetPrefabTheme> Themes = new Dictionary<string, TilesetPrefabTheme>();
	public List<TileSpecificHazard> Hazards = new List<TileSpecificHazard>();
	public bool AllowDynamicHazards = true;
	public bool ReducedEnemiesPerEncounter;

	public int TileSizeOffsetMapX = 120;
	public int TileSizeOffsetMapY = 70;

    /// <summary>
    /// Only IsCold is set here, and the other fields keep their initialisers, such as
    /// AmbientLightIntensity and VignetteIntensity at 1 and BackgroundColor at white.
    /// </summary>
    public TilesetDetails()
	{
		IsCold = false;
	}

	/// <summary>
	/// Yields one entry per input string, in input order, matched case-insensitively. "Grass" and
	/// "plains" both give plains, and an unknown name logs an error and yields none, so ["Crypt",
	/// "lava"] becomes [crypt, none].
	/// </summary>
	public static List<TileSetType> GetTilesetFromString(string[] ts)
	{
		List<TileSetType> tilesets = new List<TileSetType>();
		foreach (var t in ts)
		{
			var type = t.ToLowerInvariant();
			switch (type)
			{
				case "monastery": tilesets.Add(TileSetType.monastery); break;
				case "crypt": tilesets.Add(TileSetType.crypt); break;
				case "fort": tilesets.Add(TileSetType.fort); break;
				case "grass":
				case "plains":
					tilesets.Add(TileSetType.plains);
					break;
				case "citygreen": tilesets.Add(TileSetType.cityGreen); break;
				case "citysnow": tilesets.Add(TileSetType.citySnow); break;
				case "prison": tilesets.Add(TileSetType.prison); break;
				case "sewer": tilesets.Add(TileSetType.sewer); break;
				case "snowmountain": tilesets.Add(TileSetType.snowMountain); break;
				case "stone": tilesets.Add(TileSetType.stone); break;
				case "none": tilesets.Add(TileSetType.none); break;
				case "cave": tilesets.Add(TileSetType.cave); break;
				case "snow": tilesets.Add(TileSetType.snow); break;
				case "sand": tilesets.Add(TileSetType.sand); break;
				case "dragateruins": tilesets.Add(TileSetType.dragateRuins); break;
				case "marsh": tilesets.Add(TileSetType.marsh); break;
				default:
					Debug.LogError("Missing a tile type " + type);
					tilesets.Add(TileSetType.none);
					break;
			}
		}
		return tilesets;
	}
}
/// <summary>
/// Pairs a prefab name with an integer weight, both set once by the constructor.
/// </summary>
public class TilePrefab
{
	public string prefab;
	public int weight;

	public TilePrefab(string nm, int wght)
	{ prefab = nm; weight = wght; }
}
