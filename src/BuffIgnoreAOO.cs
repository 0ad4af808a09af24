/*
 * Only sets the IgnoreAoo flag for the buff's rounds; it adds no stat mods, so there is no
 * Shutdown override.
 */
using UnityEngine;

public class BuffIgnoreAOO : BuffBase
{
    public BuffIgnoreAOO(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = "genericBuff";
        mName = "Ignore Attack Of Opportunity";
        UniqueNameId = "IgnoreAOO";
        mDescription = "Free to move and not incur an attack of opportunity";
        IgnoreAoo = true;

    }
}
