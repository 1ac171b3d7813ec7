/*
 * Holds the text label used by a category entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class CategoryItem : MonoBehaviour
{
    public TextMeshProUGUI categoryText;
}
