public enum GameState
{
	/// <summary>
	/// NONE is the default value, 0.
	/// </summary>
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
