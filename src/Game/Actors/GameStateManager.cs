// The game's own app lifecycle hooks (missing from the first commit).
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager>
{
    public void MainAppStart()
    {
        Debug.Log("GameStateManager: main app start");
    }
}
