/*
 * Marker buff for an active Battle Chords mode, named Destruction or Preservation, with an empty
 * description in both cases. Shutdown calls BattleChordsEnded on the ability before the base
 * cleanup.
 */
using UnityEngine;

public class BuffBattleChords : BuffBase {
    AbilityBattleChords Ability;

    public BuffBattleChords(BaseClass character, int roundsToLast, bool isDestruction, AbilityBattleChords ability)
        : base(character, null, roundsToLast, ResistType.NONE) {
        Ability = ability;
        mResourceIcon = "genericBuff";
        if (isDestruction) { mName = "Battle Chords - Destruction"; }
        else { mName = "Battle Chords - Preservation"; }
        if (isDestruction) { mDescription = string.Empty; }
        else { mDescription = string.Empty;  }
	}

	/// <summary>
	/// Debuff is cleared (whether start of turn or after an attack)
	/// </summary>
	public override void Shutdown() {
        Ability.BattleChordsEnded();
        base.Shutdown();
	}
}
