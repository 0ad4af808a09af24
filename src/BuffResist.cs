/*
 * Works like the immunity buff but for a temporary resistance: one resist type for the given
 * rounds, with the returned TempResist kept so Shutdown removes that same entry.
 */
using UnityEngine;

public class BuffResist : BuffBase
{
    public BuffResist(BaseClass character, ResistType resist, int roundsToLast, string name, string desc, string resourceIcon = "genericBuff") : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = resourceIcon;
        mName = name;
        mDescription = desc;

        tempResist = character.AddTempResist(resist, roundsToLast);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveTempResist(tempResist);

        base.Shutdown();
    }

    private TempResist tempResist;
}
