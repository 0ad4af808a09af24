/// <summary>
/// Damage modifiers, each of which applies its effect for some number of rounds.
/// </summary>
public enum OnDamageModTypes {
    BURN_FOR_X_ROUNDS,
    BLEED_FOR_X_ROUNDS,
    SLEEP_FOR_X_ROUNDS,
    MARK_FOR_X_ROUNDS,
    WEAKEN_FOR_X_ROUNDS
}
