/*
 * Holds the sub-stat modifiers an item can carry, sums them per sub-stat on request, and writes
 * and reads them through ES2 in a fixed order.
 */
using System.Collections.Generic;
using CharacterEnums;
using UnityEngine;

public class GearNamedVariant
{
	public bool Enabled;
	public string DisplayName = "";
	public List<GearStatModifiers> StatsToModify = new List<GearStatModifiers>();

	/// <summary>
	/// Each matching modifier is rounded before summing, so two DEF modifiers of 2.4 give 4, not 5.
	/// </summary>
	public float GetBonus(CharacterSubStats subStat)
	{
		float bonus = 0f;
		for (int i = 0; i < StatsToModify.Count; i++)
		{
			if (StatsToModify[i].Stat == subStat)
			{
				bonus += Mathf.Round(StatsToModify[i].Modifier);
			}
		}
		return bonus;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(StatsToModify.Count);
		for (int i = 0; i < StatsToModify.Count; i++)
		{
			writer.Write(StatsToModify[i].Modifier);
			writer.Write(StatsToModify[i].Stat);
		}
		writer.Write(Enabled);
		writer.Write(DisplayName);
	}

	/// <summary>
	/// Reads follow SaveData's order exactly; disabled modifiers are still read, so the stream
	/// stays aligned, and are then dropped at the end.
	/// </summary>
	public void LoadData(ES2Reader reader)
	{
		StatsToModify = new List<GearStatModifiers>();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			GearStatModifiers modifier = new GearStatModifiers();
			modifier.Modifier = reader.Read<float>();
			modifier.Stat = reader.Read<CharacterSubStats>();
			StatsToModify.Add(modifier);
		}
		Enabled = reader.Read<bool>();
		// Older saves lack the name, so DisplayName keeps its prior value.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8004BuildNumber)
		{
			DisplayName = reader.Read<string>();
		}
		if (!Enabled)
		{
			StatsToModify = new List<GearStatModifiers>();
		}
	}
}
