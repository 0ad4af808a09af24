/// <summary>
/// A map destination for one war battle: attacker, city, outcome and start day.
/// </summary>
public class WarBattleDestinationObj : TravelDestinationObj
{
	public SimRulingHouse AttackingHouseLeader;
	public CityStageObject BattleArea;
	public BattleResult Result;
	public bool IsDecided;
	public int DayOfBattle;
}
