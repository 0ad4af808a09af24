/// <summary>
/// Unknown is last with value 3, so a default zero value means Positive.
/// </summary>
public enum EventClassificationEnum
{
	Positive,
	Neutral,
	Negative,
	Unknown
}
