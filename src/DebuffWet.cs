/*
 * Wet debuff with no secondary character, using the WET resist type's description.
 */
using UnityEngine;

public class DebuffWet : DebuffBase 
{
	public DebuffWet(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.WET)
    {
        mResourceIcon = "wet";
        mName = "Wet";
        mDescription = Resist.GetDescriptionFromEnum(ResistType.WET);
	}
}
