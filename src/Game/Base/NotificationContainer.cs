// The game's own type: a queued in-game notice of NotificationManager.

public class NotificationContainer
{
    public string name;
    /// <summary>
    /// The strings handed to a notice panel, of the form INotifications.Init takes.
    /// </summary>
    public string[] parameters;
    public bool autoClose;
}
