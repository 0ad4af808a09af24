/*
 * Scans the level-editor folder for JSON layouts and stores each one as a LevelData, kept both in
 * load order and by name, then picks one for an encounter. LoadData must run before FindLevel,
 * which reads both collections; ClearData empties them. Outside a quest, FindLevel returns the
 * fixed "1x1" layout. Inside one, the candidates come from a forced name, the quest's node name or
 * a debug console override, or else from filters on tileset, length and event count, and one is
 * then chosen at random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TIO.Quests;
using UnityEngine;

public class LevelData
{
	public string FilePath;
	public LevelOptions Options;

	/// <summary>
	/// Writes the file path before the options, and LoadData reads them back in that same order.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write(FilePath);
		Options.SaveData(writer);
	}
	public void LoadData(ES2Reader reader)
	{
		FilePath = reader.Read<string>();

		Options = new LevelOptions();
		Options.LoadData(reader);
	}
}
public class LevelManager
{
	static LevelManager _instance;
	public static LevelManager Instance {
		get{ if (_instance == null) {_instance = new LevelManager();} return _instance;}
	}

	List<LevelData> Levels = new List<LevelData>();
	/// <summary>
	/// Keyed by NameIdentifier; LoadData renames any duplicate so the keys stay unique.
	/// </summary>
	Dictionary<string, LevelData> LevelsDictionary = new Dictionary<string, LevelData>();

	public void ClearData()
	{
		Levels.Clear();
		LevelsDictionary = new Dictionary<string, LevelData>();
	}

	public void LoadData()
	{
		string[] files = Directory.GetFiles(GlobalPrefabs.Instance.DATA_FOLDER + "Dungeons/LevelEditor", "*.json", SearchOption.AllDirectories);
		for (int a = 0; a < files.Length; a++)
		{
			LevelData data = new LevelData();
			data.FilePath = files[a];
			string json = new StreamReader(data.FilePath).ReadToEnd();
			TioLevelJson level = JsonConvert.DeserializeObject<TioLevelJson>(json);

			//Calculate number of scripted events
			int numScriptedEvents = 0;
			// Counts Event entities on the first layer whose ScriptedEventName parses as an
			// integer: "3" counts, while "ambush" or an empty name does not.
			foreach(Entity ent in level.Layers[0].Entities)
			{
				if (ent.Name == "Event")
				{
					int outVal = 0;
					if (ent.Values.ScriptedEventName != "" && int.TryParse(ent.Values.ScriptedEventName, out outVal))
						numScriptedEvents++;
				}
			}

			data.Options = new LevelOptions();
			data.Options.ParseOptions(level);
			data.Options.NumDynamicScriptedEvents = numScriptedEvents;

			// An empty id falls back to the file name without its extension, so cave_a.json
			// becomes cave_a.
			if (data.Options.NameIdentifier == "")
				data.Options.NameIdentifier = Path.GetFileNameWithoutExtension(data.FilePath); //Default the value to the same name as the file 

			// A clashing id is replaced with "Id" plus a new ShortGuid, so the level stays loaded
			// but can't be found by its authored name.
			if (LevelsDictionary.ContainsKey(data.Options.NameIdentifier))
			{
				Debug.LogError("We have 2 levels with the same id name so changing this one to a random one");
				data.Options.NameIdentifier = "Id" + (string) ShortGuid.NewGuid();
			}
			Levels.Add(data);
			LevelsDictionary[data.Options.NameIdentifier] = data;
		}
	}

	public LevelData FindLevel(TileSetType tileset, string forcedLevelName = "")
	{
		List<LevelData> levelTypesToUse = new List<LevelData>();
		// With no active quest, or when the one-shot ForceTo1x1Dungeon flag is set, "1x1" is the
		// only candidate and the flag is cleared.
		if (QuestEngine.Instance.CurrentlyActiveQuest == null || QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
		{
			GuildManager.Instance.LastEncounterInDungeon = false;
			TioDungeons.Instance.NotInADungeon = true;
			QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon = false;
			levelTypesToUse.Add(LevelsDictionary["1x1"]);
		}
		else
		{
			GuildManager.Instance.LastEncounterInDungeon = true;

			//Forcing a level no matter the tile type
			if (forcedLevelName != "")
			{
				levelTypesToUse.Add(LevelsDictionary[forcedLevelName]);
			}

			//QUEST OVERRIDE
			else if (LevelsDictionary.ContainsKey(QuestEngine.Instance.CurrentlyActiveQuest.Quest.NodeName))
			{
				levelTypesToUse.Add(LevelsDictionary[QuestEngine.Instance.CurrentlyActiveQuest.Quest.NodeName]);
			}

			else if (Boot.ALLOW_DEBUG && ConsoleInitializer.FORCE_LEVEL_LAYOUT != "")
			{
				levelTypesToUse.Add(LevelsDictionary[ConsoleInitializer.FORCE_LEVEL_LAYOUT]);
				ConsoleInitializer.FORCE_LEVEL_LAYOUT = "";

			}
			else
			{
				UnityEngine.Random.InitState(UnityEngine.Random.Range(0, Int32.MaxValue)); //force a reshuffle

				//Find level layouts that fit the tileset given
				CachedQuest activeCachedQuest = QuestEngine.Instance.CurrentlyActiveQuest;

				// At least one scripted event is required: a floor that lists 0 events needs 1,
				// and a floor that lists 3 needs 3.
				int numScriptedEventsRequired = Mathf.Max(1, activeCachedQuest.Quest.DungeonEvents[TioDungeons.Instance.CurrentFloor].Count);

				// For Long, Medium and Short quests, only files whose lowercased path contains
				// "long", "medium" or "short" are kept; any other length skips this filter. Ids
				// that start with "quest." are always excluded.
				for (int a = 0; a < Levels.Count; a++)
				{
					//Filter it down by the dungeon length as well

					if (activeCachedQuest.DungeonLength == DungeonLength.Long && !Levels[a].FilePath.ToLowerInvariant().Contains("long"))
						continue;
					else if (activeCachedQuest.DungeonLength == DungeonLength.Medium && !Levels[a].FilePath.ToLowerInvariant().Contains("medium"))
						continue;
					else if (activeCachedQuest.DungeonLength == DungeonLength.Short && !Levels[a].FilePath.ToLowerInvariant().Contains("short"))
						continue;

					if (Levels[a].Options.TileSets.Contains(tileset) && !Levels[a].Options.NameIdentifier.ToLowerInvariant().StartsWith("quest.") &&
					    Levels[a].Options.NumDynamicScriptedEvents >= numScriptedEventsRequired)
					{
						levelTypesToUse.Add(Levels[a]);
					}
				}
			}

			// Runs after every dungeon branch, so "1x1" is dropped even when it was forced by name
			// or by quest.
			levelTypesToUse.RemoveAll(d => d.Options.NameIdentifier == "1x1");
		}

		if (levelTypesToUse.Find(d => d.FilePath == forcedLevelName) != null)
			return levelTypesToUse.Find(d => d.FilePath == forcedLevelName);

		// The integer overload of Random.Range excludes its upper bound, so any index from 0 to
		// Count-1 can be picked.
		return levelTypesToUse[UnityEngine.Random.Range(0, levelTypesToUse.Count)];
	}
}
