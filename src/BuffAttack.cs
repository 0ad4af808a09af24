/*
 * Raises the character's ATK through one StatMod for the given rounds, with a flat part of zero
 * and val as the multiplier. Shutdown removes that same instance kept in mod.
 */
using UnityEngine;

public class BuffAttack : BuffBase
{
    private StatMod mod;
    public BuffAttack(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val) : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = "genericBuff";
        mName = "Attack Buff";
        mDescription = "Increased Attack";
        mod = new StatMod(roundsToLast, 0, val, null);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
	}

	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);

		base.Shutdown();
	}
}
