/// <summary>
/// A configurable single-stat buff: the caller supplies the stat, text, icon and identifier. The
/// value goes into the float slot when valIsPercent is true, or is truncated into the flat slot
/// otherwise, so 5.9 becomes 5. An empty uniqueName falls back to the display name. The chosen stat
/// is stored so Shutdown removes the modifier from the same list.
/// </summary>
public class BuffGenericStatMod : BuffBase
{
    public BuffGenericStatMod(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val, string name, string desc, CharacterEnums.CharacterSubStats stats, bool valIsPercent = true, string resourceIcon = "genericBuff", string uniqueName = "") : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        UniqueNameId = uniqueName == "" ? name : uniqueName;
        mResourceIcon = resourceIcon;
        mName = name;
        mDescription = desc;
        stat = stats;
        if (valIsPercent)
            mod = new StatMod(roundsToLast, 0, val, null);
        else
            mod = new StatMod(roundsToLast, (int)val, 0, null);

        character.AddSubStatMod(stat, mod);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(stat, mod);

        base.Shutdown();
    }

    private CharacterEnums.CharacterSubStats stat;
    private StatMod mod;
}
