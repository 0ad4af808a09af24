/*
 * Adds one Defense modifier that holds both a flat amount and a float value, and removes it in
 * Shutdown; the flat amount also picks the description text.
 */
using UnityEngine;

public class BuffDefense : BuffBase
{
    public BuffDefense(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val, int flatDefVal = 0) : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = "genericBuff";
        mName = "Defense Buff";

        // Flat 100 or more is described as damage immunity and any other positive flat as a flat
        // gain, while zero or less falls to the percent wording; for example, 40 gives "Increased
        // Defense by 40".
        if (flatDefVal >= 100)
        {
            mDescription = "Immune to damage";
        }
        else if (flatDefVal > 0)
        {
            mDescription = "Increased Defense by " + flatDefVal;
        }
        else
        {
            mDescription = "Increased Defense by " + flatDefVal + "%";
        }

        mod = new StatMod(roundsToLast, flatDefVal, val, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);

        base.Shutdown();
    }

    private StatMod mod;
}
