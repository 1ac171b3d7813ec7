// The game's own shelf (stock) upgrade button of a floor (missing from the first commit); FloorBase wires its click.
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
    }
}
