/// <summary>
/// World events about house rulers and seats, with values 0 to 4.
/// </summary>
public enum WorldEvent
{
	HouseRulerDied,
	NewHouseGainsSeat,
	NewRulerAppointedNotRelative,
	NewRulerAppointedRelative,
	NewRulerForHouse
}
