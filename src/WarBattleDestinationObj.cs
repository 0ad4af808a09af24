/// <summary>
/// A battle of a war, marked on the world map at the city it is fought over. Result stays ACTIVE
/// until the battle is decided.
/// </summary>
public class WarBattleDestinationObj : TravelDestinationObj
{
	public SimRulingHouse AttackingHouseLeader;
	public CityStageObject BattleArea;
	public BattleResult Result;
	public bool IsDecided;
	public int DayOfBattle;
}
