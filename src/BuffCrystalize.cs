/// <summary>
/// Adds one flat Defense modifier of flatDefVal, which also overwrites the default of 10 in
/// DefAmount, and removes that modifier on Shutdown. Nothing in this class stacks it per round or
/// reacts to moving or Burning as the text describes, so a call with 20 gives a single +20 entry.
/// </summary>
public class BuffCrystalize : BuffBase
{
    private StatMod mod;
    public int DefAmount = 10;
    public BuffCrystalize(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, int flatDefVal) : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        DefAmount = flatDefVal;
        mResourceIcon = "crystalize";
        mName = "Crystalize";
        UniqueNameId = "crystalize";
        mDescription = "+" + flatDefVal + " Defense\n\nHoarwulfs gain +10 Defense every round they remain stationary, stacking up to 3 times. The buff is lost if they change locations or are Burning.";

        mod = new StatMod(roundsToLast, flatDefVal, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);

        base.Shutdown();
    }
}
