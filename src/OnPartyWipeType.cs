public enum OnPartyWipeType {
    /// <summary>
    /// Repeatable is zero, so the default wipe outcome is Repeatable, not Fail.
    /// </summary>
    Repeatable,
    Fail
}
