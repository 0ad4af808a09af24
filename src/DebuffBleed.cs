/*
 * Bleed damage is 50 by default, or 33% of the source's current ATK when a source is given.
 * Hemopheliac characters bleed for one extra round. At end of turn, the rounded amount is dealt as
 * BLEED damage credited to the source, unless the last skill was Wait or Guard.
 */
using UnityEngine;

public class DebuffBleed : DebuffBase
{
	private float dmgAmount = 50f;

	public DebuffBleed(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.BLEED)
	{
		if (character.HasTrait(CharacterTrait.Hemopheliac))
		{
			mRoundsToLast++;
		}
		mResourceIcon = "bleeding";
		if (secondaryCharacter != null)
		{
			// Example: ATK 120 gives 39.6, which is shown and dealt as 40 after rounding.
			dmgAmount = (float)secondaryCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK) * 0.33f;
		}
		mName = "Bleed";
		mDescription = "While Bleeding, any action besides Waiting or Guarding will inflict " + Utility.RoundToInt(dmgAmount) + " damage. Use a Bandage to remove this condition.";
		if (secondaryCharacter != null)
		{
			mDescription += " Damage amount is 33% of the attacker's PWR value.";
		}
	}

	public override bool ProcessEndOfTurn()
	{
		// If no skill was used this turn, LastSkillWeUsed is null and no damage is dealt.
		if (mCharacter.LastSkillWeUsed != null && mCharacter.LastSkillWeUsed.IdName != "Wait" && mCharacter.LastSkillWeUsed.IdName != "Guard")
		{
			int dmgAmount = Utility.RoundToInt(this.dmgAmount);
			AddStatusText();
			mCharacter.TakeDamage(null, this, ResistType.BLEED, dmgAmount, mSecondaryCharacter);
		}
		return base.ProcessEndOfTurn();
	}
}
