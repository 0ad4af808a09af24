/// <summary>
/// Adds one defense modifier with a zero integer and -999 in the float slot, tied to the character,
/// under the unique id sunderedArmor. Shutdown removes that same modifier.
/// </summary>
public class DebuffSunderedArmor : DebuffBase
{
	private StatMod defMod;

	public DebuffSunderedArmor(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float v)
		: base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
	{
		UniqueNameId = "sunderedArmor";
		mResourceIcon = "sunderArmor";
		mName = "Sundered Armor";
		defMod = new StatMod(mRoundsToLast, 0, -999f, character);
		mDescription = "Defense reduced by 100%";
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
		base.Shutdown();
	}
}
