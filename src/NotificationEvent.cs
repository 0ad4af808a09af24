/// <summary>
/// A notification for the notification feed: its kind, the day (since the start of time) it
/// happened and the text shown.
/// </summary>
public class NotificationEvent
{
    public NotificationType Type;
    public int Day;
    public string Text;

    public NotificationEvent(NotificationType type, int day, string text)
    {
        Type = type;
        Day = day;
        Text = text;
    }
}
