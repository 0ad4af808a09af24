/// <summary>
/// One notification: its type, the day number it belongs to and its text, all set together by the
/// constructor.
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
