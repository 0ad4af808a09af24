/// <summary>
/// Two notification kinds: world events and guild events.
/// </summary>
public enum NotificationType {
    WorldEvent,
    GuildEvent
}
