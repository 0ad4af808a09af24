/// <summary>
/// Repeatable quest variants (Common only), plus extra details that are either normal or delivery.
/// </summary>
public enum RepeatableQuestVariant {
    Common
}

public enum RepeatableQuestExtraDetails {
    Normal,
    Delivery
}
