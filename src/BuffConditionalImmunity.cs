/*
 * Two buffs that hold on to what they add and give it back on Shutdown. Conditional immunity asks
 * the character for a set of temporary immunities lasting the buff's rounds and keeps the returned
 * list. Cover adds one Defense modifier built from the float value and removes that same instance
 * when it shuts down.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class BuffConditionalImmunity : BuffBase
{

    private List<TempResist> resists  = new List<TempResist>();

    public BuffConditionalImmunity(BaseClass character, int roundsToLast = 3) : base(character, null, roundsToLast, ResistType.NONE)
	{
		UniqueNameId = "conditionImmunity";
        mResourceIcon = "conditionImmunity";
        mName = "Conditional Immunity";
		mDescription = "Immune to most debuffs";
        resists = character.AddConditionTempImmunity(roundsToLast);
    }

    public override void Shutdown()
    {
        // Hands back every immunity handle returned at construction; an empty list does nothing.
        for (int i = 0; i< resists.Count;i++)
        {
            Character.RemoveTempImmunity(resists[i]);
        }
        base.Shutdown();
    }


}

public class BuffCover : BuffBase
{
    public BuffCover(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val) : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        UniqueNameId = "BuffCover";
        mResourceIcon = "genericBuff";

        mName = "Ice Wall Cover";
        mDescription = "Increased Defense";

        mod = new StatMod(roundsToLast, 0, val, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);

        base.Shutdown();
    }
    private StatMod mod;
}
