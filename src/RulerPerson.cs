/*
 * Extends the person record with a ruler's house, land claims, family, faith and RulerStats, which
 * are written and read after the base person fields. SetReligion keeps Religion and ReligionName
 * in step.
 */
using System.Collections.Generic;

public class RulerPerson : PersonData
{
	public string HouseId = "";
	public List<SimClaimToLand> Claims = new List<SimClaimToLand>();
	public FamilyData Family = new FamilyData();
	public ReligionDetails Religion;
	public string ReligionName = "";
	public bool IsReligionEnforced;
	public RulerStats Stats = new RulerStats();

	/// <summary>
	/// details must not be null, because its name is read at once.
	/// </summary>
	public void SetReligion(ReligionDetails details)
	{
		Religion = details;
		ReligionName = details.ReligionName;
	}

	/// <summary>
	/// PersonData's fields first, then the ruler's, in the order LoadData reads them. Traits are
	/// stored by enum value and looked up again in PopulationManager on load.
	/// </summary>
	public override void SaveData(ES2Writer writer)
	{
		base.SaveData(writer);
		writer.Write(HouseId);
		writer.Write(Claims.Count);
		foreach (var c in Claims)
			writer.Write(c.ClaimedArea);
		Family.SaveData(writer);
		// A presence flag comes before the religion so LoadData knows whether to read one.
		// ReligionName is written on its own and is restored even when there is no Religion.
		writer.Write(Religion != null);
		if (Religion != null)
			Religion.SaveData(writer);
		writer.Write(ReligionName);
		writer.Write(IsReligionEnforced);
		writer.Write(Stats.Warfare);
		writer.Write(Stats.Scheming);
		// Only the trait keys are written, copied into a list for the writer.
		writer.Write(new List<RulerTraitsEnum>(Stats.Traits.Keys));
	}

	public override void LoadData(ES2Reader reader)
	{
		base.LoadData(reader);
		HouseId = reader.Read<string>();
		// Claims, Family and Stats are replaced rather than added to, so loading into an existing
		// ruler leaves no old entries.
		Claims = new List<SimClaimToLand>();
		var claimCount = reader.Read<int>();
		for (var i = 0; i < claimCount; i++)
			Claims.Add(new SimClaimToLand { ClaimedArea = reader.Read<string>() });
		Family = new FamilyData();
		Family.LoadData(reader);
		Religion = null;
		if (reader.Read<bool>())
		{
			Religion = new ReligionDetails();
			Religion.LoadData(reader);
		}
		ReligionName = reader.Read<string>();
		IsReligionEnforced = reader.Read<bool>();
		Stats = new RulerStats();
		Stats.Warfare = reader.Read<int>();
		Stats.Scheming = reader.Read<int>();
		// A saved trait whose key is no longer in PopulationManager.Traits is dropped without
		// notice.
		foreach (var t in reader.ReadList<RulerTraitsEnum>())
			if (PopulationManager.Instance.Traits.TryGetValue(t, out var trait))
				Stats.Traits[t] = trait;
	}
}
