/// <summary>
/// A bounty picked for a dungeon event, with the event's name.
/// </summary>
public class BountyDungeonEvent
{
	public BountyAgainstPlayer Bounty;
	public string EventName = "";
}
