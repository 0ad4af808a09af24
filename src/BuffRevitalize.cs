/*
 * A marker buff with no stat change; it carries the identifier revitalize and lasts the given
 * rounds.
 */
using I2.Loc;
using UnityEngine;

public class BuffRevitalize : BuffBase
{
    public BuffRevitalize(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {
        UniqueNameId = "revitalize";
        mResourceIcon = "revitalize";
        mName = "Revitalize";
        mDescription = "Doubles the effects of their Healing Spores passive";
    }
}
