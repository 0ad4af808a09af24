/// <summary>
/// NOTE: ArcticShield.cs must spawn this in order for the effects on ending or taking damage to work
/// </summary>
using UnityEngine;

/// <summary>
/// Grants freeze immunity and frost resist. Optionally hits back once at the first attacker and
/// slows anything the owner damages.
/// </summary>
public class BuffArcticShield : BuffBase {
    private bool dealDamage; // on taking damage from an attack, deal free damage back
    private bool slowTarget; // Apply slow to targets damaged by the owner of the shield

    private TempResist TempResist1; // freeze immunity
    private TempResist TempResist2; // frost resist

    /// <summary>
    /// Constructor for Arctic Shield
    /// </summary>
    /// <param name="character">CHaracter being the buff</param>
    /// <param name="secondaryCharacter">Secondary Character casting ArcticShield</param>
    /// <param name="roundsToLast">Rounds to Last</param>
    /// <param name="slow">Flag to slow targets damaged by the owner of Arctic Shield</param>
    /// <param name="dealDmg">Flag to deal damage back once to the first attacker</param>
    public BuffArcticShield(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, bool slow, bool dealDmg) : base(character, secondaryCharacter, roundsToLast,
        ResistType.NONE) {
        mResourceIcon = "damageImmune";
        mName = "Arctic Shield";
        mDescription = "Resistance and Immunity to Freeze";

        // Both last 999 rounds, so they end when Shutdown removes them.
        TempResist1 = character.AddTempImmunity(ResistType.FREEZE, 999);// freeze immunity
        TempResist2 = character.AddTempResist(ResistType.FROST, 999); // frost resist
        
        slowTarget = slow;
        dealDamage = dealDmg;
        // Subscribes only when a damage-side effect is on. Shutdown unsubscribes anyway, and in C#
        // removing a handler that was never added does nothing.
        if (slow || dealDamage) { EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent; }
    }
    /// <summary>
    /// Event function for the slow on a target to work
    /// </summary>
    /// <param name="characterThatTookDamage">Character that took the damage</param>
    /// <param name="attack">Attack that hit however it could be null in some cases, though unlikely for the buff to be here then</param>
    /// <param name="dmgAmount">Amount of damage taken from the base class</param>
    private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount) {
        if(characterThatTookDamage == Character && attack != null && attack.Caster != null  && dealDamage) {
            // Cleared before TakeDamage so the return hit happens at most once per shield, even if
            // TakeDamage raises more damage events.
            dealDamage = false; // turn off only deal damage back once 
            // Passes no skill, so the damage event this raises has a null attack and matches
            // neither branch here.
            attack.Caster.TakeDamage(null, null, ResistType.FROST, Character.GetWeaponDamage(), Character, false, false, true, false, false, true, false); // deal damage back but don't proc counters (hence why it's free)
        }
        // Runs for every damage event in combat. Only hits from this owner that dealt more than 0
        // damage apply the slow.
        if (attack != null && attack.Caster == Character && dmgAmount > 0 && slowTarget) { // if the attack is from this owner,
            characterThatTookDamage.ApplySlow(2); // apply a slow
        }
    }
    /// <summary>
    /// Remove the buff from the character when it's cleared (whether start of turn or after attack is complete)
    /// </summary>
    public override void Shutdown() {
        // Must unsubscribe, or the handler keeps firing for a buff that has ended.
        EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
        Character.RemoveTempImmunity(TempResist1);
        Character.RemoveTempResist(TempResist2);
        base.Shutdown();
    }
}
