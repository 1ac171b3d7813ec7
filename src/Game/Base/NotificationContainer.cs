// The game's own type (missing from the first commit): a queued in-game notice of NotificationManager.

public class NotificationContainer
{
    public string name;
    public string[] parameters;
    public bool autoClose;
}
