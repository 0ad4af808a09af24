/// <summary>
/// Unknown has value 3, so a default zero value means Positive; Hazard and OptionalEvent follow it.
/// </summary>
public enum EventClassificationEnum
{
	Positive,
	Neutral,
	Negative,
	Unknown,
	Hazard,
	OptionalEvent
}
