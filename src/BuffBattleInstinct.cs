/*
 * Battle Instinct multiplies DEF and EVA by one amount and ATK by another. With addCrit it also
 * adds a flat +15 crit chance and +999999 accuracy. ExtendLength lengthens the buff and its mods
 * together, and Shutdown removes them and calls ToggleBattleInstinct(false).
 */
using UnityEngine;
using I2.Loc;

public class BuffBattleInstinct : BuffBase
{
    AbilityBattleInstinct Ability;
    StatMod mod, mod2, mod3, mod4, mod5;


    public BuffBattleInstinct(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float defEvaAmount, float atkAmount, bool addCrit, AbilityBattleInstinct ability)
        : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        mName = ScriptLocalization.tio_PugilistBattleInstinctName;
		// Fixed text; it does not follow defEvaAmount or atkAmount.
		mDescription = "Attack Power, Evasion, and Defense increased by 35%.";
        mResourceIcon = "genericBuff";

        mod = new StatMod(roundsToLast, 0, defEvaAmount, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);

        mod2 = new StatMod(roundsToLast, 0, defEvaAmount, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2);

        mod3 = new StatMod(roundsToLast, 0, atkAmount, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod3);

        if (addCrit) {
            mod4 = new StatMod(roundsToLast, 15, 0, null);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod4);
            mod5 = new StatMod(roundsToLast, 999999, 0, null);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, mod5);
        }

        Ability = ability;
	}

    /// <summary>
    /// Every StatMod carries its own RoundsToLast, so each one is raised along with mRoundsToLast
    /// to keep them in step. The crit and accuracy mods exist only when addCrit was true. Example:
    /// a 2-round buff extended by 1 leaves the buff and each mod at 3.
    /// </summary>
    public void ExtendLength(int extraRounds)
    {
        mRoundsToLast += extraRounds;

        mod.RoundsToLast += extraRounds;
        mod2.RoundsToLast += extraRounds;
        mod3.RoundsToLast += extraRounds;
        if (mod4 != null) { mod4.RoundsToLast += extraRounds; }
        if (mod5 != null) { mod5.RoundsToLast += extraRounds; }
    }

	/// <summary>
	/// Debuff is cleared (whether start of turn or after an attack)
	/// </summary>
	public override void Shutdown()
	{
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod3);
        if (mod4 != null) { mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod4); }
        if (mod5 != null) { mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, mod5); }

        // ability must be non-null, since it is used here without a check.
        Ability.ToggleBattleInstinct(false);
        base.Shutdown();
	}
}
