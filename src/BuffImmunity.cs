/*
 * Grants temporary immunity to one resist type for the given rounds and keeps the returned
 * TempResist handle, which Shutdown passes back to remove that exact immunity; the buff itself is
 * registered with ResistType.NONE.
 */
using UnityEngine;

public class BuffImmunity : BuffBase
{
    public BuffImmunity(BaseClass character, ResistType resist, int roundsToLast, string name, string desc, string resourceIcon = "genericBuff") : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = resourceIcon;
        mName = name;
        mDescription = desc;

        tempResist = character.AddTempImmunity(resist, roundsToLast);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveTempImmunity(tempResist);

        base.Shutdown();
    }

    private TempResist tempResist;
}
