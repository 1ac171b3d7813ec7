/*
 * Draws a delivery box sprite with a capacity label. It moves both between the "DeliveryTruck" and
 * "Elevator" sorting layers, and refreshes the label from FloorManager's elevatorCapacity every
 * frame unless GameManager's noCapacity flag is set.
 */
using UnityEngine;
using TMPro;

public class DeliveryBox : MonoBehaviour
{
    public SpriteRenderer boxImage;

    public TextMeshPro boxNumber;

    public void SetLayer(bool pTruck)
    {
        if(pTruck == true)
        {
            // The label's order stays one above the image on either layer, 4 over 3 or 3 over 2,
            // so the number draws on top of the box.
            boxNumber.GetComponent<MeshRenderer>().sortingLayerName = "DeliveryTruck";
            boxNumber.sortingOrder = 4;
            boxImage.sortingLayerName = "DeliveryTruck";
            boxImage.sortingOrder = 3;
        }
        else
        {
            boxNumber.GetComponent<MeshRenderer>().sortingLayerName = "Elevator";
            boxNumber.sortingOrder = 3;
            boxImage.sortingLayerName = "Elevator";
            boxImage.sortingOrder = 2;
        }
    }

    public void SetCapacity(int pCapacity)
    {
        // For example, a capacity of 12 shows "12x".
        boxNumber.text = pCapacity.ToString() + "x";
    }

    private void Awake()
    {
        // The label is hidden only here in Awake, so setting noCapacity later does not hide it,
        // though Update stops refreshing it.
        if (SingletonPermanent<GameManager>.Instance.noCapacity)
        {
            boxNumber.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (!SingletonPermanent<GameManager>.Instance.noCapacity)
        {
            SetCapacity(FloorManager.Instance.elevatorCapacity);
        }
    }
}
