/// <summary>
/// A ruling house as read from WorldSim/houses.json: its seat and holdings (city ids), its liege
/// ("" for a faction leader), flag, faith and first ruler. Inactive houses wait to take over a
/// city.
/// </summary>
public class SimHouseData
{
	public string Id = "";
	public string Name = "";
	public string Seat = "";
	public string[] Cities = new string[0];
	public string Liege = "";
	public string Flag = "";
	public string Religion = "";
	public bool Active = true;
	public string RulerFirstName = "";
	public string RulerLastName = "";
	public string RulerSex = "MALE";
	public int RulerAge = 40;
	public int Warfare = 5;
	public int Scheming = 5;
	public string[] Traits = new string[0];
}
