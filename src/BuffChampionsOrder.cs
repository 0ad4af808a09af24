/*
 * Champion's Order boosts either Mending (with upgrade (2, 1)) or ATK by the atkPer multiplier. It
 * also adds flat MOV, plus +10 crit chance with upgrade (0, 1).
 */
using UnityEngine;

public class BuffChampionsOrder : BuffBase {
    private StatMod mod;
    private StatMod mod2;
    private StatMod mod3;
    public BuffChampionsOrder(BaseClass character, int roundsToLast, float atkPer, int mov, AbilityChampionsOrder ability)
        : base(character, null, roundsToLast, ResistType.NONE) {
        mResourceIcon = "genericBuff";
        mName = "Champion's Order";
        // Example: atkPer 1.2 gives (1.2 - 1) * 100 = 20, shown as "Power +20%".
        mDescription = "Power +" + Mathf.Round((atkPer - 1) * 100) + "% and +" + mov + " MOV";
        mod = new StatMod(roundsToLast, 0, atkPer, null);

        if (ability.CheckForUpgrade(2, 1)) {
            mDescription = "Mending +" + Mathf.Round((atkPer - 1) * 100) + "% and +" + mov + " MOV";
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.MENDING, mod);
        } else {
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
        }

        // mod3 is always built but added only with upgrade (0, 1); Shutdown removes it either way.
        mod3 = new StatMod(roundsToLast, 10, 0, null);
        if (ability.CheckForUpgrade(0, 1)) {
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod3);
        }
        mod2 = new StatMod(roundsToLast, mov, 0, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);
        
    }

    public override void Shutdown() {
        // mod went to only one of MENDING and ATK, and which one is not recorded, so both removals
        // run.
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MENDING, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod3);
        base.Shutdown();
    }
}
