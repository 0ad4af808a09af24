/*
 * Adds +10 flat Speed for the buff's rounds through a single StatMod and removes that same
 * instance in Shutdown; it sets no UniqueNameId.
 */
using UnityEngine;

public class BuffInvigorate : BuffBase
{
    public BuffInvigorate(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {

        mResourceIcon = "genericBuff";
        mName = "Invigorate";
        mDescription = "+10 SPD";

        mod = new StatMod(roundsToLast, 10, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);

        base.Shutdown();
    }

    private StatMod mod;
}
