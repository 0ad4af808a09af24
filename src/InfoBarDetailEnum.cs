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
