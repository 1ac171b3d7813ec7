/*
 * Wraps a level button: InitButton adds a click listener (each call adds one more), SetState
 * toggles interactability and SetNumber shows the level label.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.Events;

public class LevelButton : MonoBehaviour
{
    public TextMeshProUGUI levelNumber;

    public void InitButton(UnityAction pAction)
    {
        gameObject.GetComponent<Button>().onClick.AddListener(pAction);
    }

    public void SetState(bool pActive)
    {
        gameObject.GetComponent<Button>().interactable = pActive;
    }

    public void SetNumber(int pNumber)
    {
        levelNumber.text = pNumber.ToString();
    }
}
