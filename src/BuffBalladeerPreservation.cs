/*
 * Battle Chords defense buff. It adds a flat +15 DEF, and upgrades (2, 0), (1, 1) and (2, 1) add
 * +10 EVA, +2 MOV and a 10% life leech. It marks a preservation chord on the character's cell, and
 * Shutdown drops the leech listener and the mods.
 */
using UnityEngine;

public class BuffBalladeerPreservation : BuffBase {
    private StatMod mod;
    private StatMod mod2;
    private StatMod mod3;
    private AbilityBattleChords battleChords;

    public BuffBalladeerPreservation(BaseClass character, AbilityBattleChords ability, int roundsToLast) 
        : base(character, null, roundsToLast, ResistType.NONE) {
        UniqueNameId = "battleChordPreservation";
        mResourceIcon = "genericBuff";
        mName = "Preservation";
        mDescription = "+15 Defense";
        battleChords = ability;
        if (battleChords.CheckForUpgrade(2, 0)) { mDescription += "\n+10 Evasion"; mod2 = new StatMod(roundsToLast, 10, 0f, character); character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2); }
        if (battleChords.CheckForUpgrade(1, 1)) { mDescription += "\n+2 Move"; mod3 = new StatMod(roundsToLast, 2, 0f, character); character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod3); }
        // The damage listener is subscribed only with upgrade (2, 1). Shutdown unsubscribes it
        // regardless, which a C# event allows when the handler was never added.
        if (battleChords.CheckForUpgrade(2, 1)) { mDescription += "\n10% Life Leech"; EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent; }
        mod = new StatMod(roundsToLast, 15, 0, character);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
        ability.AddBattleChord(character.StageObject.Cell, true);
    }

    /// <summary>
    /// Runs for every damage event in combat, but only hits whose caster is this character count,
    /// no matter who took them.
    /// </summary>
    private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount) {
        if (attack != null && attack.Caster == mCharacter) {
            // Heals a tenth of the damage rounded to the nearest whole number: 47 damage gives
            // 4.7, which becomes 5.
            attack.Caster.HealSelf(Mathf.RoundToInt(dmgAmount * .1f), true, true);
        }
    }

    /// <summary>
    /// Debuff is cleared (whether start of turn or after an attack)
    /// </summary>
    public override void Shutdown() {
        EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod3);
        base.Shutdown();
    }
}
