/// <summary>
/// Four line-of-sight rules, with LOS_REQUIRED as the zero default value.
/// </summary>
public enum LineOfSightType {
    LOS_REQUIRED,
    LOS_NOT_REQUIRED,
    LOS_ONLY_FULL_BLOCKED,
    LOS_PARTIAL_TREATED_AS_NOTHING
}
