/*
 * Adds a flat +10 Speed modifier for the buff's rounds and keeps the instance in a field, so
 * Shutdown can remove exactly that entry from the Speed list. The flat amount goes in the
 * StatMod's integer slot and the float slot stays 0.
 */
using I2.Loc;
using UnityEngine;

public class BuffCrowdPleaser : BuffBase
{
    public BuffCrowdPleaser(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {

        mResourceIcon = "genericBuff";
        mName = "Crowd Pleaser";
        UniqueNameId = "crowdPleaser";
        mDescription = "+10 Speed and doubles the Morale boost with Upbeat passive";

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
