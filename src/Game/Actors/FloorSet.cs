// The game's own per-segment decoration of a floor: its floor number labels and colours.
using TMPro;
using UnityEngine;

/// <summary>
/// A plain data holder with no behaviour of its own.
/// </summary>
public class FloorSet : MonoBehaviour
{
    public TextMeshPro floorNumberSmall;
    public TextMeshPro floorNumberBig;
    public Color textColor;
    public Color textColorHighlight;
}
