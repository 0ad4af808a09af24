/// <summary>
/// A company member resting here names the city in RestingAtInfirmary.
/// </summary>
public class CityInfirmaryDetails
{
	public string CityId = "";

	public void SetCity(CityDetails city)
	{
		CityId = city.UniqueId;
	}

	public void AddPatient(BaseClass character)
	{
		// The treatment cost is charged first, booked as infirmary costs.
		GuildManager.Instance.ModifyGold(-(int)character.CostToTreatInjuries(), GuildManager.GoldOriginType.InfirmaryCosts);
		// Only the first listed injury starts treatment, so the character must have at least one
		// injury or the index fails.
		character.BeginInjuryTreatment(character.GetInjuries()[0].TypeEnum);
		character.RestingAtInfirmary = CityId;
	}

	public void RemovePatient(BaseClass character)
	{
		character.RestingAtInfirmary = "";
	}

	public void SaveData(ES2Writer writer)
	{
		// LoadData must read in the order SaveData writes: just the city id.
		writer.Write(CityId);
	}

	public void LoadData(ES2Reader reader)
	{
		CityId = reader.Read<string>();
	}
}
