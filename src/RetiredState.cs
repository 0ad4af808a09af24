/// <summary>
/// Retirement states. NONE is zero, and the other members are ways of leaving.
/// </summary>
public enum RetiredState {
    NONE,
    OLD_AGE,
    LEFT_GUILD_GOOD_TERMS,
    LEFT_GUILD_BAD_TERMS,
    RETIRE
}
