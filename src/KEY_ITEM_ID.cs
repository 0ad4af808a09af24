/// <summary>
/// Key item ids with fixed numeric values, where UNLOCKED is -1 rather than zero.
/// </summary>
public enum KEY_ITEM_ID {
	UNLOCKED = -1,
	SIMPLE_LOCK = 7,
	LOCK1 = 10
}
