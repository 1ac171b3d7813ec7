// The game's own selector: x1 / multi / max in the cashier, shelf and elevator pop-ups.
using UnityEngine;
using TMPro;

public class MultiLevelContainer : MonoBehaviour
{
    public int currentLevel;

    // The pop-up that implements IMultiLevel.
    public MonoBehaviour popUp;

    // The three choices, shown by SetVisible (the toggle button stays).
    public GameObject levelSelection;

    // The label of the toggle button and the names of the choices.
    public TextMeshProUGUI levelText;
    public string[] levelNames = { "x1", "x5", "MAX" };

    public void SetVisible(bool pVisible)
    {
        if (levelSelection != null)
        {
            levelSelection.SetActive(pVisible);
        }
    }

    public void ToggleVisible()
    {
        // Without levelSelection this does nothing, because SetVisible ignores null.
        SetVisible(levelSelection != null && !levelSelection.activeSelf);
    }

    public void SetLevel0()
    {
        SelectLevel(0);
    }

    public void SetLevel1()
    {
        SelectLevel(1);
    }

    public void SetLevel2()
    {
        SelectLevel(2);
    }

    public void SelectLevel(int pLevel)
    {
        currentLevel = pLevel;

        // A level past levelNames is still stored and passed on; only the label stays as it was.
        if (levelText != null && levelNames != null && pLevel < levelNames.Length)
        {
            levelText.text = levelNames[pLevel];
        }

        // The choices close before the pop-up hears of the new level.
        SetVisible(false);

        IMultiLevel tPopUp = popUp as IMultiLevel;
        if (tPopUp != null)
        {
            tPopUp.SetMultiLevel(currentLevel);
        }
    }
}
