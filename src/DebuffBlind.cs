/// <summary>
/// Applies -75 Accuracy and -75 Evasion for the debuff's duration. Both StatMod instances are kept
/// so Shutdown can remove exactly those before the base cleanup.
/// </summary>
public class DebuffBlind : DebuffBase
{
	private StatMod accMod;

	private StatMod evaMod;

	public DebuffBlind(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.BLIND)
	{
		mResourceIcon = "blinded";
		mName = "Blind";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.BLIND);
		accMod = new StatMod(mRoundsToLast, -75);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, accMod);
		evaMod = new StatMod(mRoundsToLast, -75);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, accMod);
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
		base.Shutdown();
	}
}
