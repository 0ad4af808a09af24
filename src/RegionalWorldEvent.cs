/// <summary>
/// One timed regional event at a city, stored as the city id and turned into CityDetails on each
/// Location read. A real event id copies its data and LengthOfEvent; AdvanceDay counts down and
/// IsActive holds while days remain. SaveData and LoadData handle event id, location and days in
/// that order.
/// </summary>
public class RegionalWorldEvent
{
	public WorldEventData EventData;
	public string LocationId = "";
	public int DaysRemaining;

	/// <summary>
	/// Count stands for an event about to be loaded; its data comes with LoadData.
	/// </summary>
	public RegionalWorldEvent(RegionalWorldEventEnum id, CityDetails city)
	{
		if (city != null)
			LocationId = city.UniqueId;
		if (id != RegionalWorldEventEnum.Count)
		{
			EventData = DynamicDataManager.Instance.RegionalWorldEventData[id];
			DaysRemaining = EventData.LengthOfEvent;
		}
	}

	public CityDetails Location => RealmSimManager.Instance.GetCityDetails(LocationId);

	public bool IsActive => DaysRemaining > 0;

	public void AdvanceDay()
	{
		DaysRemaining--;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(EventData.EventId);
		writer.Write(LocationId);
		writer.Write(DaysRemaining);
	}

	public void LoadData(ES2Reader reader)
	{
		EventData = DynamicDataManager.Instance.RegionalWorldEventData[reader.Read<RegionalWorldEventEnum>()];
		LocationId = reader.Read<string>();
		DaysRemaining = reader.Read<int>();
	}
}
