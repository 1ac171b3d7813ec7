/*
 * Holds references to one item's multiplier label, product image and forbidden marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProductComboItem : MonoBehaviour {

    public TextMeshProUGUI multiplier;
    public Image multiplierImage;
    public Image productImage;
    public Image forbiddenImage;
}
