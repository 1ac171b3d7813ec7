// The game's own interface: an in-game notice panel filled from strings.

public interface INotifications
{
    /// <summary>
    /// Implementations must accept null, which callers get by passing no argument.
    /// </summary>
    void Init(string[] pParameters = null);
}
