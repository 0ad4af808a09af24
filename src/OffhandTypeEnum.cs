/// <summary>
/// Offhand types. TOTAL equals 1 because shield is the only member.
/// </summary>
public enum OffhandTypeEnum { shield, TOTAL }
