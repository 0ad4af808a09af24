/// <summary>
/// What the player is doing at the moment; StateManager holds the current one.
/// </summary>
public enum GameState
{
	NONE,
	PlayerControl,
	DungeonTileView,
	Combat,
	Deployment,
	EndOfCombat,
	ScriptedEvent,
	Inventory,
	UsingItem,
	ChangingPartyOrder,
	CAMPING,
	PreparingForDungeon,
	InTransitionTonNewArea
}
