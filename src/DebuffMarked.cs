/// <summary>
/// Marked debuff with no behaviour of its own; its name and description come from localization
/// keys, and its duration defaults to 3 rounds.
/// </summary>
public class DebuffMarked : DebuffBase
{
	public DebuffMarked(BaseClass character, BaseClass secondaryCharacter, int roundsToLast = 3)
		: base(character, secondaryCharacter, roundsToLast, ResistType.MARKED)
	{
		mResourceIcon = "marked";
		mName = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffMarkedName");
		mDescription = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffMarkedDescription");
	}
}
