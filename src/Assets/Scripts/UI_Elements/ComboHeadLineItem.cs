/*
 * Holds the multiplier and combo labels of a combo headline.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class ComboHeadLineItem : MonoBehaviour
{
    public TextMeshProUGUI multiplierText;
    public TextMeshProUGUI comboText;
}
