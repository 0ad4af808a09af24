/// <summary>
/// A city's infirmary. A company member resting there names the city in RestingAtInfirmary.
/// </summary>
public class CityInfirmaryDetails
{
	public string CityId = "";

	public void SetCity(CityDetails city)
	{
		CityId = city.UniqueId;
	}

	/// <summary>
	/// The character takes a bed: the company pays for the treatment, which heals the injuries day by day
	/// until the character leaves healed.
	/// </summary>
	public void AddPatient(BaseClass character)
	{
		GuildManager.Instance.ModifyGold(-(int)character.CostToTreatInjuries(), GuildManager.GoldOriginType.InfirmaryCosts);
		character.BeginInjuryTreatment(character.GetInjuries()[0].TypeEnum);
		character.RestingAtInfirmary = CityId;
	}

	/// <summary>
	/// The character leaves the infirmary.
	/// </summary>
	public void RemovePatient(BaseClass character)
	{
		character.RestingAtInfirmary = "";
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(CityId);
	}

	public void LoadData(ES2Reader reader)
	{
		CityId = reader.Read<string>();
	}
}
