/// <summary>
/// One opinion held by a house or a city's citizens. CurrentValue counts toward the reputation
/// until LastDay passes (-1 never expires); YearlyChange is added on each anniversary of StartDay.
/// </summary>
public class OpinionModifier
{
	public OpinionModifierEnum Type;
	public int CurrentValue;
	public int StartDay;
	public int LastDay = -1;
	public int YearlyChange;
	public string SpecialNotificationMessage = "";

	public OpinionModifier(OpinionModifierData data)
	{
		if (data == null)
			return;
		Type = data.Type;
		CurrentValue = data.Value;
		YearlyChange = data.YearlyChange;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(Type);
		writer.Write(CurrentValue);
		writer.Write(StartDay);
		writer.Write(LastDay);
		writer.Write(YearlyChange);
		writer.Write(SpecialNotificationMessage);
	}

	public void LoadData(ES2Reader reader)
	{
		Type = reader.Read<OpinionModifierEnum>();
		CurrentValue = reader.Read<int>();
		StartDay = reader.Read<int>();
		LastDay = reader.Read<int>();
		YearlyChange = reader.Read<int>();
		SpecialNotificationMessage = reader.Read<string>();
	}
}
