/*
 * Holds per-level metadata, fills it from a parsed level JSON through ParseOptions, and writes or
 * reads the scalar fields through ES2 in a fixed order.
 */
using System.Collections.Generic;

public class LevelOptions
{
	public ShortGuid UniqueId = ShortGuid.NewGuid();
	public string NameIdentifier = "";
	public List<TileSetType> TileSets = new List<TileSetType>();
	public int Difficulty = -1;
	public int SizeOverride = -1;
	public int NumDynamicScriptedEvents;

	/// <summary>
	/// TileSets isn't written, so an instance restored by LoadData has an empty list; reads must
	/// follow this field order.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write(UniqueId.Value);
		writer.Write(NameIdentifier);
		writer.Write(Difficulty);
		writer.Write(SizeOverride);
		writer.Write(NumDynamicScriptedEvents);
	}

	public void LoadData(ES2Reader reader)
	{
		UniqueId = new ShortGuid(reader.Read<string>());
		NameIdentifier = reader.Read<string>();
		Difficulty = reader.Read<int>();
		SizeOverride = reader.Read<int>();
		NumDynamicScriptedEvents = reader.Read<int>();
	}

	/// <summary>
	/// Appends to TileSets without clearing it first. The match ignores case, so "Plains" adds
	/// plains, snow, marsh and sand, while an unrecognised name adds the enum values 0 through 15.
	/// </summary>
	public void ParseOptions(TioLevelJson level)
	{
		NameIdentifier = level.Values.Id;
		switch (level.Values.Tileset.ToLowerInvariant())
		{
			case "sewer": TileSets.Add(TileSetType.sewer); break;
			case "crypt": TileSets.Add(TileSetType.crypt); break;
			case "fort": TileSets.Add(TileSetType.fort); break;
			case "plains":
				TileSets.Add(TileSetType.plains);
				TileSets.Add(TileSetType.snow);
				TileSets.Add(TileSetType.marsh);
				TileSets.Add(TileSetType.sand);
				break;
			case "citygreen": TileSets.Add(TileSetType.cityGreen); break;
			case "citysnow": TileSets.Add(TileSetType.citySnow); break;
			case "cave": TileSets.Add(TileSetType.cave); break;
			default:
				//if its unknown feed it every tileset
				for (int a = 0; a < 16; a++)
					TileSets.Add((TileSetType)a);
				break;
		}
	}

	public LevelOptions() { }
}
