// The game's own app lifecycle hooks.
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager>
{
    /// <summary>
    /// Only writes a log line; it does no other start-up work.
    /// </summary>
    public void MainAppStart()
    {
        Debug.Log("GameStateManager: main app start");
    }
}
