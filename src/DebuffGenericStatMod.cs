/// <summary>
/// Applies one stat modifier, named by the caller, for mRoundsToLast and removes that same instance
/// on Shutdown. With valIsPercent set, the value goes to the float slot with a zero integer.
/// Otherwise it is truncated into the integer slot, so 7.9 becomes 7 and -2.5 becomes -2.
/// </summary>
public class DebuffGenericStatMod : DebuffBase
{
	private CharacterEnums.CharacterSubStats stat;

	private StatMod mod;

	public DebuffGenericStatMod(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val, string name, string desc, CharacterEnums.CharacterSubStats stats, bool valIsPercent = true)
		: base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
	{
		mResourceIcon = "genericDebuff";
		mName = name;
		mDescription = desc;
		stat = stats;
		if (valIsPercent)
		{
			mod = new StatMod(mRoundsToLast, 0, val);
		}
		else
		{
			mod = new StatMod(mRoundsToLast, (int)val, 0f);
		}
		character.AddSubStatMod(stat, mod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(stat, mod);
		base.Shutdown();
	}
}
