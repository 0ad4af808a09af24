// The start's piece for the dungeon.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterDungeon()
	{
		EngineHost.RegisterPrefab("Prefabs/Dungeons/_Tiles/MapTileNormal.prefab", MapTile);
		// The dungeon map's tile pictures and the paths between tiles, for each tile set that TileEngineHelper loads.
		foreach (string set in new[] { "Crypt", "Fort", "Cave", "Dragate", "Marsh" })
		{
			EngineHost.RegisterPrefab("Prefabs/Dungeons/" + set + "/_TILES/Tile0.prefab", TileImage);
		}
		foreach (string set in new[] { "Cave", "Crypt", "Fort", "Ruins" })
		{
			EngineHost.RegisterPrefab("Prefabs/Dungeons/_Exploration/TilePath" + set + ".prefab", TilePath);
		}
		EngineHost.RegisterScene("Dungeon", DungeonScene);
	}

	/// <summary>A tile of the dungeon map, with the sprites of the event icons it can show.</summary>
	static GameObject MapTile()
	{
		GameObject tile = Make(null, "MapTileNormal", null, "TioDungeonTile");
		GameObject icons = Make(tile.transform, "EventIcon", null, "DungeonTileEventIcon");
		foreach (string icon in new[] { "Boss", "Combat", "Dialogue", "Entrance", "Fortified", "Hazard", "Knowledge", "Loot", "LootLocked", "MapFragment", "Mining",
			"PrimaryObjective", "Runes", "SecondaryObjective", "Shrine", "Tracks", "Trap", "Unexplored", "Unknown", "VoidBreach", "Explored", "Visited" })
		{
			Make(icons.transform, icon + "Icon", null, "UnityEngine.SpriteRenderer");
		}
		return tile;
	}

	/// <summary>A map tile's picture: its variants and the light that is none of them.</summary>
	static GameObject TileImage()
	{
		GameObject tile = Make(null, "Tile0", null);
		Make(tile.transform, "Variant0", null, "UnityEngine.SpriteRenderer");
		Make(tile.transform, "Variant1", null, "UnityEngine.SpriteRenderer");
		Make(tile.transform, "Light", null, "UnityEngine.SpriteRenderer");
		tile.AddComponent<TioTileImage>();
		return tile;
	}

	/// <summary>A path between two map tiles: the picture, the same-row path, the path across rows and its mirror.</summary>
	static GameObject TilePath()
	{
		GameObject path = Make(null, "TilePath", null, "UnityEngine.Animator");
		foreach (string part in new[] { "Picture", "Horizontal", "Vertical", "VerticalEnd" })
		{
			Make(path.transform, part, null, "UnityEngine.SpriteRenderer");
		}
		return path;
	}

	static void DungeonScene()
	{
		Camera();
		Make(null, "ReflectionCamera", null, "UnityEngine.Camera");
		// What the combat engine looks up when it wakes: its screens, the lights, the floor and the grid.
		GameObject canvas = Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		Make(canvas.transform, "Fader", null, "UnityEngine.CanvasGroup", "UnityEngine.UI.Image");
		// The dungeon's name and the party's supplies, which WorldInfo writes.
		Make(Make(canvas.transform, "WorldInfo", null).transform, "Info", null, "TMPro.TextMeshProUGUI");
		Make(Make(canvas.transform, "Resources", null).transform, "Info", null, "TMPro.TextMeshProUGUI");
		Make(Make(null, "Lighting", null).transform, "PlayerTurnLight", null, "UnityEngine.SpriteRenderer");
		Make(null, "DungeonFloor", "DungeonFloor");
		Make(null, "Units", "Units");
		Make(null, "_DeadUnits", null);
		Make(null, "CombatEncounters", null);
		Make(null, "MapGrid", null);
		TurnOrderUI turnOrder = CombatScene(canvas);
		GameObject systems = Make(null, "Systems", "Systems", "PlayerControl", "CombatEngine", "CombatEngineTIO", "DungeonTime", "TioDungeons");
		Set(systems, "CombatEngineTIO", "TurnOrderUI", turnOrder);
		Placeholders(systems, "Weather", "DungeonUi", "ExitDungeonUi", "WorldInfoUi", "Tooltip", "ExtraCombatInfo");
		HintBar(systems);
	}
}
