/*
 * A marker buff with no stat change that uses a prefab resource instead of an icon and a fixed
 * 9999-round duration, ignoring roundsToLast.
 */
using I2.Loc;
using UnityEngine;

public class BuffSoulFragment : BuffBase
{
    public BuffSoulFragment(BaseClass character, BaseClass secondaryCharacter, int roundsToLast) : base(character, secondaryCharacter, 9999, ResistType.NONE)
    {
        mResourcePrefab = "SoulFragment";

        mName = "Soul Fragment";
        mDescription = "Receive 1 soul fragment when dealing damage. Consume soul fragments to unleash devastating magic.";
    }
}
