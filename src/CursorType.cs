/// <summary>
/// The mouse cursor shapes that TioInputManager.SetCursor can show.
/// </summary>
public enum CursorType
{
	HAND,
	ATTACK,
	MOVE,
	DRAW_PATH,
	BUY,
	SELL,
	PICKUP,
	SWAP,
	SWAP_INVALID,
	BREACH
}
