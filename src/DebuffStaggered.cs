/// <summary>
/// Staggered debuff with no behaviour of its own beyond the shared description for its type.
/// </summary>
public class DebuffStaggered : DebuffBase
{
	public DebuffStaggered(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.STAGGERED)
	{
		mResourceIcon = "staggered";
		mName = "Staggered";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.STAGGERED);
	}
}
