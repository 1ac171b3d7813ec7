// The game's own interface (missing from the first commit): an in-game notice panel filled from strings.

public interface INotifications
{
    void Init(string[] pParameters = null);
}
