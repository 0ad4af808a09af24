/// <summary>
/// Adds one defense modifier with a zero integer and 0.8 in the float slot and shows a fixed
/// description. Shutdown removes that same modifier before the base shutdown.
/// </summary>
public class DebuffMeltArmor : DebuffBase
{
	private StatMod defMod;

	public override string Description => "Defense reduced by 20% of maximum value";

	public DebuffMeltArmor(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
	{
		mResourceIcon = "genericBuff";
		mName = "Melt Armor";
		defMod = new StatMod(mRoundsToLast, 0, 0.8f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, defMod);
		base.Shutdown();
	}
}
