/*
 * Holds a 9999-round flank marker, ignoring roundsToLast, and sets a flag on the character. The
 * character must be a Pugilist, because the result of the as-cast is used directly.
 */
using I2.Loc;
using UnityEngine;

public class BuffIgnoreFlank : BuffBase
{
    public BuffIgnoreFlank(BaseClass character, BaseClass secondaryCharacter, int roundsToLast) : base(character, secondaryCharacter, 9999, ResistType.NONE)
    {
        UniqueNameId = "IgnoreFlank";
        mResourceIcon = "genericBuff";
        mName = "Ignore Flank";
        mDescription = "Can not longer be flanked.";
        (character as Pugilist).SignalCanGetDebuffedNexTime = true;
    }
}
