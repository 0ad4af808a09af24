/// <summary>
/// Applies a boost to Power, Mending, Defense and Speed for a fixed 99 rounds. Each stat gets its
/// own StatMod with multiplier 1 + v/100, so v = 15 gives 1.15, and no flat part. Each instance
/// sits in its own field because Shutdown must pass back the exact object that was added to each
/// stat list.
/// </summary>
public class BuffEmpower : BuffBase
{
    private StatMod mod1;
    private StatMod mod2;
    private StatMod mod3;
    private StatMod mod4;

    public BuffEmpower(BaseClass character, int v) : base(character, null, 99, ResistType.NONE)
    {
        UniqueNameId = "empower";
        mResourceIcon = "genericBuff";
        mName = "Empower";
        mDescription = "On the death of a demon, an adjacent ally is buffed with increased Power, Defense, Mending, and Speed";
        Value = v;
        mod1 = new StatMod(99, 0, 1.0f + (((float)Value) * .01f), null);
        mod2 = new StatMod(99, 0, 1.0f + (((float)Value) * .01f), null);
        mod3 = new StatMod(99, 0, 1.0f + (((float)Value) * .01f), null);
        mod4 = new StatMod(99, 0, 1.0f + (((float)Value) * .01f), null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod1);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.MENDING, mod2);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod3);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod4);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod1);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MENDING, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod3);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod4);

        base.Shutdown();
    }
}
