/// <summary>
/// A bounty hunters' event placed in a dungeon: the scripted event to run and the bounty it comes
/// from.
/// </summary>
public class BountyDungeonEvent
{
	public BountyAgainstPlayer Bounty;
	public string EventName = "";
}
