/*
 * Shows the product that belongs to the current floor count: its sprite and its translated name.
 * The floor count is turned into a segment and into an index within that segment.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class NotificationProduct : MonoBehaviour, INotifications
{
    public Image product;
    public TextMeshProUGUI productName;

    public void Init(string[] pParameters = null)
    {

        int tempSegmentID = ToolCollection.GetProductSegmentByID(Singleton<FloorManager>.Instance.allFloors.Count);
        int tempIndex = ToolCollection.GetProductIndexByID(tempSegmentID, Singleton<FloorManager>.Instance.allFloors.Count);


        // The sprite sheet has four entries per segment, so segment 2 with index 1 reads sprite 9.
        product.sprite = Singleton<ContentManager>.Instance.bigSprites[0].sprites[(tempSegmentID * 4) + tempIndex];

        productName.text = LocalizationManager.GetTranslation(Singleton<ContentManager>.Instance.productSegments[tempSegmentID].myProducts[tempIndex].productName);
    }
}
