/// <summary>
/// A city's copy of a religion: id and name taken from ReligionData, devotion starting at MEDIUM.
/// The empty constructor leaves blank strings for LoadData, which reads fields in SaveData's order.
/// </summary>
public class ReligionDetails
{
	public string UniqueId = "";
	public string ReligionName = "";
	public ReligiousDevotionStatus DevotionToReligion = ReligiousDevotionStatus.MEDIUM;

	public ReligionDetails()
	{
	}

	public ReligionDetails(ReligionData data)
	{
		UniqueId = data.Id;
		ReligionName = data.Name;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(UniqueId);
		writer.Write(ReligionName);
		writer.Write(DevotionToReligion);
	}

	public void LoadData(ES2Reader reader)
	{
		UniqueId = reader.Read<string>();
		ReligionName = reader.Read<string>();
		DevotionToReligion = reader.Read<ReligiousDevotionStatus>();
	}
}
