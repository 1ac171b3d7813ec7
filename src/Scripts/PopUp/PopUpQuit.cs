using UnityEngine;

public class PopUpQuit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void QuitGame()
    {
        // Saves before Application.Quit so progress is written before the app closes.
        Singleton<SaveGameManager>.Instance.SaveGame();
        Application.Quit();
    }


    
}
