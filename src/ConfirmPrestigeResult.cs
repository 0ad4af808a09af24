/// <summary>
/// A prestige confirmation either goes through or is cancelled because of notifications.
/// </summary>
public enum ConfirmPrestigeResult { Confirmed, CancelledDueToNotifications }
