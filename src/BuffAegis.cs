using UnityEngine;

/// <summary>
/// Raises ATK or DEF through one StatMod, with optional crit chance and knockback immunity. The def
/// amount goes in the second StatMod argument, the slot the crit mod fills with a flat 15.
/// </summary>
public class BuffAegis : BuffBase {
	public bool usingAtk;
    private StatMod mod;
    private StatMod mod2;
    private TempResist TR1;
    /// <summary>
    /// Constructor for this buff
    /// </summary>
    /// <param name="character">Character gaining the buff</param>
    /// <param name="roundsToLast">Rounds to Last</param>
    /// <param name="def">Def amount</param>
    /// <param name="useAtk">TRUE to add to ATK instead of DEF</param>
    public BuffAegis(BaseClass character, int roundsToLast, int def, bool useAtk, bool immuneToKnockback, bool addCrit)
        : base(character, null, roundsToLast, ResistType.NONE) {
        mResourceIcon = "genericBuff";
        mName = "Aegis";
        if (useAtk) { mDescription = "+" + def + "% Power"; } else { mDescription = "+" + def + "% Defense"; }
        if (addCrit) { mDescription += "\n15% Critical Chance";
            mod2 = new StatMod(roundsToLast, 15, 0f, null);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod2);
        }
        // Immunity is given 999 rounds, so it ends when Shutdown removes it, not by running out.
        if (immuneToKnockback) { TR1 = character.AddTempImmunity(ResistType.KNOCKBACK, 999); mDescription += "\nImmune to Knockback"; }
        mod = new StatMod(roundsToLast, def, 0, null);
		// Records which stat got mod so Shutdown removes it from the same stat.
		usingAtk = useAtk;
		if (useAtk) {
			character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
		} else {
		    character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
		}
	}
    /// <summary>
    /// Debuff is cleared (whether start of turn or after an attack)
    /// </summary>
	public override void Shutdown() {
		if (usingAtk) {
			mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
		} else {
			mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
		}
        mCharacter.RemoveTempImmunity(TR1);
        // mod2 is only created when addCrit was true.
        if (mod2 != null) { mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod2); }
		base.Shutdown();
	}
}
