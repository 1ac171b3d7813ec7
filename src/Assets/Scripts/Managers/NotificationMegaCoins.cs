/*
 * Notification panel for a coin reward that shows a count and exactly one of six coin images. Init
 * expects pParameters[0] to be the count and pParameters[1] to be the name of the coin to show; a
 * null array or fewer than two entries throws when indexed. It hides all six images first and then
 * turns one back on. For example, {"3", "coin2"} shows "3X" with only coin2 visible.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class NotificationMegaCoins : Singleton<NotificationMegaCoins>, INotifications
{
    public TextMeshProUGUI countText;
    public Image coin1;
    public Image coin2;
    public Image coin3;
    public Image coin4;
    public Image coin5;
    public Image coin6;

    public void Init(string[] pParameters = null)
    {
        countText.text = pParameters[0] + "X";
        coin1.gameObject.SetActive(false);
        coin2.gameObject.SetActive(false);
        coin3.gameObject.SetActive(false);
        coin4.gameObject.SetActive(false);
        coin5.gameObject.SetActive(false);
        coin6.gameObject.SetActive(false);

        // A key matching none of the cases leaves all six images hidden.
        switch (pParameters[1])
        {
            case "coin1":
                coin1.gameObject.SetActive(true);
                break;
            case "coin2":
                coin2.gameObject.SetActive(true);
                break;
            case "coin3":
                coin3.gameObject.SetActive(true);
                break;
            case "coin4":
                coin4.gameObject.SetActive(true);
                break;
            case "coin5":
                coin5.gameObject.SetActive(true);
                break;
            case "coin6":
                coin6.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
}
