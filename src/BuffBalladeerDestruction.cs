/*
 * Battle Chords power buff given to an ally. It applies an ATK multiplier of 1.15, or 1.25 with
 * upgrade (2, 2), and adds flat crit chance and accuracy mods for upgrades (1, 2) and (1, 3). It
 * also records a chord on the ally's cell, and Shutdown takes all three mods off again.
 */
using UnityEngine;

public class BuffBalladeerDestruction : BuffBase {
    private StatMod mod;
    private StatMod mod2;
    private StatMod mod3;
    private AbilityBattleChords battleChords;

    public BuffBalladeerDestruction(BaseClass character, AbilityBattleChords ability, int roundsToLast)
        : base(character, null, roundsToLast, ResistType.NONE) {

        mResourceIcon = "genericBuff";
        mName = "Destruction";
        UniqueNameId = "battleChordDestruction";
        mDescription = "+15% Power";
        battleChords = ability;
        float ather = 0;
        if (battleChords.CheckForUpgrade(2, 2)) { mDescription = "+25% Power"; ather = .1f; }
        if (battleChords.CheckForUpgrade(1, 2)) { mDescription += "\n+10 Critical Chance"; mod2 = new StatMod(roundsToLast, 10, 0f, character); character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod2); }
        if (battleChords.CheckForUpgrade(1, 3)) { mDescription += "\n+35 Accuracy"; mod3 = new StatMod(roundsToLast, 35, 0f, character); character.AddSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, mod3); }
        // Example: with upgrade (2, 2), ather is 0.1, so 1.15 + 0.1 = 1.25, which matches "+25%
        // Power".
        mod = new StatMod(roundsToLast, 0, 1.15f + ather, character);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
        // The false argument records a destruction chord on the cell; BuffBalladeerPreservation
        // passes true.
        ability.AddBattleChord(character.StageObject.Cell, false);
    }
	
    /// <summary>
    /// Debuff is cleared (whether start of turn or after an attack)
    /// </summary>
	public override void Shutdown() {
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, mod3);
		base.Shutdown();
	}
}
