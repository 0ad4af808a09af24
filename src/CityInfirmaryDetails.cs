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
