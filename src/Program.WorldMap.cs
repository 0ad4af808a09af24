// The start's piece for the world map.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterWorldMap()
	{
		EngineHost.RegisterScene("WorldMap", WorldMapScene);
	}

	static void WorldMapScene()
	{
		Camera();
		GameObject canvas = Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		Make(canvas.transform, "MapUi", "WorldMapCanvas", "WorldMapCanvasUi");
		TownPrefabs(canvas.GetComponentInChildren<WorldMapCanvasUi>());
		Make(canvas.transform, "BlockInput", null, "UnityEngine.UI.Image");
		Make(canvas.transform, "UiBottom", "UiBottom");
		Make(canvas.transform, "UiTop", "UiTop");
		Make(canvas.transform, "ResourcesTxt", null, "TMPro.TextMeshProUGUI");
		// The map's places on a chain of path nodes: a marker for each city of the data, named by its id, a road
		// node between two cities, and the factions' holds; the A* graph runs over them.
		GameObject nodes = Make(null, "PathNodes", null);
		string[] cities = Array.ConvertAll(Array.FindAll(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Data", "WorldSim", "Cities", "cities.json")), l => l.Trim() != ""),
			l => Newtonsoft.Json.Linq.JObject.Parse(l).Value<string>("Id"));
		for (int i = 0; i < cities.Length; i++)
		{
			GameObject city = Make(nodes.transform, cities[i], "City", "UnityEngine.SpriteRenderer", "CityStageObject");
			city.transform.position = new Vector3(200 * i, 100 * (i % 2), 0);
			city.GetComponent<CityStageObject>().CanClickToTravelTo = true;
			Lights(city);
			if (i < cities.Length - 1)
			{
				Make(nodes.transform, "Road" + i, null).transform.position = new Vector3(200 * i + 100, 50, 0);
			}
		}
		foreach (string faction in new[] { "vanguard", "pyramid", "circle", "blackskull", "dragatedungeon" })
		{
			GameObject hold = Make(nodes.transform, faction, "Faction", "WorldFactionStageObject");
			hold.transform.position = new Vector3(50, 300, 0);
			Lights(hold);
		}
		GameObject aStar = Make(null, "AStar", null);
		aStar.AddComponent<AstarPath>().graphs.Add(new Pathfinding.PointGraph { root = nodes.transform, maxDistance = 250 });
		Make(null, "TargetPos", null);
		Make(null, "DisabledNodes", null);
		Make(null, "AStarPathStart", null, "AIPath2DWorldMapPlayer");
		GameObject icon = Make(null, "PlayerMapIcon", "PlayerMapIcon", "AIPath2DWorldMapPlayer");
		WorldMap map = Make(null, "WorldMap", null, "WorldMap").GetComponent<WorldMap>();
		map.PathNodesParent = nodes.transform;
		// The game's managers (made here when no scene before made them) point at the map's marker and map.
		if (SystemsManager.Instance != null)
		{
			WorldInfo.Instance.PlayerMapIconTransform = icon.transform;
			WorldInfo.Instance.WorldMap = map;
		}

		Make(null, "MapGrid", null);
		Make(null, "_SEA", null);
	}
}
