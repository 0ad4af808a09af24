/// <summary>
/// Adds three stat modifiers to the character when constructed: accuracy and evasion each get an
/// integer change of -25 and attack gets one of +25, all lasting mRoundsToLast. Shutdown removes
/// those same three instances before the base shutdown runs, so the fields must keep the exact
/// objects that were added.
/// </summary>
public class DebuffDrunk : DebuffBase
{
	private StatMod accMod;

	private StatMod evaMod;

	private StatMod powerMod;

	public DebuffDrunk(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
	{
		mResourceIcon = "genericDebuff";
		mName = "Drunk";
		mDescription = "Accuracy and Evasion reduced by 25%\nPower is increased by 50%";
		accMod = new StatMod(mRoundsToLast, -25, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, accMod);
		evaMod = new StatMod(mRoundsToLast, -25, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
		powerMod = new StatMod(mRoundsToLast, 25, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, powerMod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, accMod);
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, powerMod);
		base.Shutdown();
	}
}
