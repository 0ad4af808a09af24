/// <summary>
/// A religion as read from WorldSim/religions.json.
/// </summary>
public class ReligionData
{
	public string Id = "";
	public string Name = "";
	public string DietyName = "";
}
