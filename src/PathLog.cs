/// <summary>
/// Path logging levels, from None (0) to OnlyErrors (4).
/// </summary>
public enum PathLog {
	None,
	Normal,
	Heavy,
	InGame,
	OnlyErrors
}
