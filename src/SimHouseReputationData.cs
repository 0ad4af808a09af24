/*
 * Holds one house's opinion of another as a list of opinion modifiers whose values add up to Rep.
 * Modifiers take value, duration, stacking and trait adjustments from DynamicDataManager's
 * modifier data when it exists. UpdateLogic expires them by day and applies their yearly changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimHouseReputationData
{
	public SimRulingHouse Us;
	public SimRulingHouse Them;
	private List<OpinionModifier> Opinions = new List<OpinionModifier>();

	public int Rep
	{
		get
		{
			var total = 0;
			foreach (var o in Opinions) total += o.CurrentValue;
			// Modifiers of 70, 50 and -10 add up to 110, which is reported as 100.
			return Mathf.Clamp(total, -100, 100);
		}
	}

	/// <summary>
	/// -60 or less is ENEMIES, -59 to -20 HOSTILE, -19 to 19 NEUTRAL, 20 to 59 FRIENDS, and 60 or
	/// more GREAT_FRIENDS.
	/// </summary>
	public RelationshipStatus GetRelationshipStatus()
	{
		var rep = Rep;
		if (rep <= -60) return RelationshipStatus.ENEMIES;
		if (rep <= -20) return RelationshipStatus.HOSTILE;
		if (rep < 20) return RelationshipStatus.NEUTRAL;
		if (rep < 60) return RelationshipStatus.FRIENDS;
		return RelationshipStatus.GREAT_FRIENDS;
	}

	public OpinionModifier AddOpinionMod(OpinionModifierData data)
	{
		return AddOpinionMod(data.Type);
	}

	/// <summary>
	/// Stacking comes from the modifier data; with no data the modifier never stacks.
	/// </summary>
	public OpinionModifier AddOpinionMod(OpinionModifierEnum type)
	{
		var data = GetData(type);
		return AddOpinionMod(type, data != null && data.Stacks, false);
	}

	public OpinionModifier AddOpinionMod(OpinionModifierEnum type, bool allowDuplicate)
	{
		return AddOpinionMod(type, allowDuplicate, false);
	}

	/// <summary>
	/// An existing modifier of the type is refreshed rather than duplicated unless duplicates are
	/// allowed; addToExisting always refreshes it and adds the data value. A new modifier starts
	/// today, ends Duration days later when Duration is positive, and gains each trait bonus whose
	/// trait the other house's ruler has.
	/// </summary>
	public OpinionModifier AddOpinionMod(OpinionModifierEnum type, bool allowDuplicate, bool addToExisting)
	{
		var data = GetData(type);
		// Day 0 is used when WorldInfo is absent.
		var today = WorldInfo.Instance != null ? WorldInfo.Instance.CurrentDaySinceStartOfTime : 0;
		var existing = Opinions.Find(o => o.Type == type);
		if (existing != null && (addToExisting || !allowDuplicate))
		{
			if (addToExisting)
				existing.CurrentValue += data != null ? data.Value : 0;
			if (data != null && data.Duration > 0)
				existing.LastDay = today + data.Duration;
			return existing;
		}

		var mod = new OpinionModifier(data);
		mod.Type = type;
		mod.StartDay = today;
		if (data != null)
		{
			if (data.Duration > 0)
				mod.LastDay = today + data.Duration;
			if (Them != null && Them.PersonInCharge != null)
				foreach (var tm in data.TraitMods)
					if (Them.PersonInCharge.Stats.Traits.ContainsKey(tm.Trait))
						mod.CurrentValue += tm.Value;
		}
		Opinions.Add(mod);
		return mod;
	}

	private static OpinionModifierData GetData(OpinionModifierEnum type)
	{
		OpinionModifierData data = null;
		if (DynamicDataManager.Instance != null)
			DynamicDataManager.Instance.OpinionModifiers.TryGetValue(type, out data);
		return data;
	}

	public void RemoveOpinionsByType(OpinionModifierEnum type)
	{
		Opinions.RemoveAll(o => o.Type == type);
	}

	public bool HasOpinion(OpinionModifierEnum type)
	{
		return Opinions.Exists(o => o.Type == type);
	}

	public List<OpinionModifier> GetOpinionIfExists(OpinionModifierEnum type)
	{
		return Opinions.FindAll(o => o.Type == type);
	}

	public List<OpinionModifier> GetAllOpinions()
	{
		return new List<OpinionModifier>(Opinions);
	}

	public void RemoveAllOpinions()
	{
		Opinions.Clear();
	}

	/// <summary>
	/// Drops modifiers past their last day (-1 means no end), then applies YearlyChange on each
	/// whole-year anniversary of a modifier's start. An anniversary counts only on its exact day,
	/// so a day this does not run is missed.
	/// </summary>
	public void UpdateLogic()
	{
		var today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		Opinions.RemoveAll(o => o.LastDay != -1 && today > o.LastDay);
		foreach (var o in Opinions)
		{
			var age = today - o.StartDay;
			if (o.YearlyChange != 0 && age > 0 && age % WorldInfo.DAYS_IN_YEAR == 0)
				o.CurrentValue += o.YearlyChange;
		}
	}

	/// <summary>
	/// Houses are stored by id and found again through SimHouseDataManager on load.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write(Us != null ? Us.UNIQUE_ID : "");
		writer.Write(Them != null ? Them.UNIQUE_ID : "");
		writer.Write(Opinions.Count);
		foreach (var o in Opinions) o.SaveData(writer);
	}

	public void LoadData(ES2Reader reader)
	{
		var houses = SimHouseDataManager.Instance.Houses;
		// Us and Them stay null when an id is not in Houses.
		houses.TryGetValue(reader.Read<string>(), out Us);
		houses.TryGetValue(reader.Read<string>(), out Them);
		Opinions = new List<OpinionModifier>();
		var opinionCount = reader.Read<int>();
		for (var i = 0; i < opinionCount; i++)
		{
			var o = new OpinionModifier(null);
			o.LoadData(reader);
			Opinions.Add(o);
		}
	}
}
