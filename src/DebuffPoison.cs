/*
 * Poison that refreshes the character's stats UI when created and deals damage at the start of
 * each turn.
 */
using UnityEngine;

public class DebuffPoison : DebuffBase
{
	public DebuffPoison(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.POISON)
	{
		mResourceIcon = "poisoned";
		mName = "Poison";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.POISON);
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		// Damage is 10% of current HP with a minimum of 1: HP 45 gives 4.5, and HP 5 gives 0.5,
		// which is raised to 1. The damage has no attacker, uses this debuff as its source and
		// passes canWeBeImmune as false.
		character.TakeDamage(null, this, ResistType.POISON, Mathf.Max(1f, character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) * 0.1f), null, didWeCrit: false, damageFromStartOfTurn: true, canWeBeImmune: false);
		character.AddStatusText("Poison");
		return result;
	}
}
