/// <summary>
/// The hint the skill bar shows while a skill waits for its target.
/// </summary>
public enum InfoBarDetailEnum
{
	None,
	SelectTarget,
	SelectSecondTarget,
	SelectAlly,
	Select2ndAlly,
	SelectLocation,
	SelectDestination,
	SelectDirection,
	SelectEmptyCell,
	NoValidTarget
}
