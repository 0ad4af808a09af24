/// <summary>
/// NPC types. Count equals 1 because Merchant is the only member.
/// </summary>
public enum NpcType {
    Merchant,
    Count
}
