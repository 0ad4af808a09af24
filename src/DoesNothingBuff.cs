using UnityEngine;

// Class used if you just want an icon/tooltip to show up but not of the buffs that exist (to keep it from showing up as a messed up buff)
public class DoesNothingBuff : BuffBase
{
    /// <summary>
    /// Its only effect is to show an icon and tooltip; name and desc are shown as given.
    /// </summary>
    public DoesNothingBuff(BaseClass character, int roundsToLast, string name, string desc, string resourceIcon = "genericBuff") : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = resourceIcon;
        mName = name;
        mDescription = desc;
    }
}
