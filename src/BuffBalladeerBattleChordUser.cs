/*
 * Sits on the Balladeer who plays Battle Chords. It shows the matching aura, lists the upgrades
 * that allies in range receive, and keeps the buffs that AbilityBattleChords.AddCellChords hands
 * out in buffs. After end of a combat turn, entering a combat cell, undoing movement, or just
 * before the next turn, it waits 0.2 seconds, removes every listed buff and asks the ability for a
 * fresh set. Shutdown clears that list, hides the aura and unsubscribes the three handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffBalladeerBattleChordUser : BuffBase {
    bool IsPreservation;
    AbilityBattleChords battleChords;
    public List<BuffBase> buffs = new List<BuffBase>();

    public BuffBalladeerBattleChordUser(BaseClass character, AbilityBattleChords ability, int roundsToLast, bool isPreservation)
        : base(character, null, roundsToLast, ResistType.NONE) {
        battleChords = ability;
        IsPreservation = isPreservation;
        UniqueNameId = "battleChordsUser";
        mResourceIcon = "genericBuff";
        mName = "Battle Chord";
        // The character must be a Balladeer, because the result of the as-cast is used here
        // without a null check.
        if (IsPreservation) { mDescription = "Allies within range receive:\n+15 Defense"; (character as Balladeer).SetPreservationAuraVisible(true); }
        else { (character as Balladeer).SetDestructionAuraVisible(true);
            // CheckForUpgrade(2, 2) picks the larger figure, which matches the extra 0.1
            // multiplier in BuffBalladeerDestruction.
            if (battleChords.CheckForUpgrade(2, 2)) { mDescription = "Allies within range receive:\n+25% Power"; } else { mDescription = "Allies within range receive:\n+15% Power"; }
        }
        if (battleChords.CheckForUpgrade(2, 0)) { mDescription += "\n+10 Evasion"; }
        if (battleChords.CheckForUpgrade(1, 1)) { mDescription += "\n+2 Move"; }
        if (battleChords.CheckForUpgrade(2, 1)) { mDescription += "\n10% Life Leech"; }
        EventManager.Instance.AddEndOfTurnCombatListener(_endOfTurn);
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnPlayerUndoMovement += Instance_OnPlayerUndoMovement;
    }

    private void Instance_OnPlayerUndoMovement(BaseClass obj) {
        ResetBuffs();
    }

    private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass obj) {
        ResetBuffs();
    }

    private void _endOfTurn(BaseClass bc) {
        ResetBuffs();
    }

    private void ResetBuffs() {
        SystemsManager.Instance.StartChildCoroutine(_resetBuffs());
    }
    /// <summary>
    /// The delay lets the refresh run after the triggering event. Old buffs are removed before new
    /// ones are added, so buffs from the previous position never stay beside the new set.
    /// </summary>
    private IEnumerator _resetBuffs() {
        yield return new WaitForSeconds(.2f);
        RemoveBattleChords();
        buffs.AddRange(battleChords.AddCellChords());
    }
    public override void BeforeProcessNextTurn(BaseClass character) {
        base.BeforeProcessNextTurn(character);
        ResetBuffs();
    }

    /// <summary>
    /// Each buff is removed from the character stored on the buff itself, so allies anywhere on the
    /// field are cleared.
    /// </summary>
    private void RemoveBattleChords() {
        for (int i = 0; i < buffs.Count; i++) {
            buffs[i].Character.RemoveBuff(buffs[i]);
        }
        buffs = new List<BuffBase>();
    }
    public override void Shutdown() {
        RemoveBattleChords();
        if (IsPreservation) { (Character as Balladeer).SetPreservationAuraVisible(false); }
        else { (Character as Balladeer).SetDestructionAuraVisible(false); }
        EventManager.Instance.RemoveEndOfTurnCombatListener(_endOfTurn);
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnPlayerUndoMovement -= Instance_OnPlayerUndoMovement;
        base.Shutdown();
    }
}
