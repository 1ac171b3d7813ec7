// The game's own shelf (stock) upgrade button of a floor; FloorBase wires its click.
using UnityEngine;
using UnityEngine.UI;

public class ButtonShelf : MonoBehaviour
{
    public Button button;
    public UIElementAnchor elementAnchor;

    private FloorBase _floor;

    public void Init(FloorBase pFloor)
    {
        _floor = pFloor;
        button.onClick.AddListener(TutorialCallBack);
    }

    // The tutorial's step after the product: the first look at the stock lets the elevator's step follow.
    private void TutorialCallBack()
    {
        // Only a count of 1 moves on, to 2. Clicks at any other count change nothing, so repeated
        // clicks cannot skip a step.
        if (Singleton<FloorManager>.Instance.tutorialCounter == 1)
        {
            Singleton<FloorManager>.Instance.tutorialCounter++;
        }
    }
}
