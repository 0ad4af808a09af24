public enum OnPartyWipeType {
    /// <summary>
    /// Repeatable is zero, so the default wipe outcome is Repeatable, not Fail.
    /// </summary>
    Repeatable,
    Fail,
    /// <summary>
    /// The quest's destination is kept even after a party wipe.
    /// </summary>
    NEVER_DESTROY_NO_MATTER_WHAT
}
