/*
 * Weaken debuff tied to the SILENCE resist type. It reuses silence's description, effect prefab
 * and icon class, but has its own name and icon.
 */
using UnityEngine;

public class DebuffWeaken : DebuffBase 
{
    public DebuffWeaken(BaseClass character, BaseClass secondaryCharacter, int roundsTolast) : base(character, secondaryCharacter, roundsTolast, ResistType.SILENCE)
    {
        mResourceIcon = "weaken";
        mName = "Weaken";
        mDescription = Resist.GetDescriptionFromEnum(ResistType.SILENCE);
        ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/silenceFX.prefab";
        IconClassName = "debuffsilence";
	}


}
