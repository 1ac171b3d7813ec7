/*
 * Fills a customer notification with the portraits and name of the customer segment derived from
 * the current floor count; any parameters passed to Init are ignored.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class NotificationCustomers : MonoBehaviour, INotifications
{
    public Image[] customers;
    public TextMeshProUGUI customerName;
    public void Init(string[] pParameters = null)
    {

        int tempSegmentID = ToolCollection.GetProductSegmentByID(Singleton<FloorManager>.Instance.allFloors.Count);

        // Image i takes sprite i of the segment, so customerSprite needs at least as many entries
        // as there are images.
        for (int i = 0; i < customers.Length; i++)
        {
            customers[i].sprite = Singleton<ContentManager>.Instance.customers[tempSegmentID].customerSprite[i];
        }

        customerName.text = Singleton<ContentManager>.Instance.customers[tempSegmentID].name;
    }
}
