/*
 * Greys out a booster with an overlay and an unlock label until its floor or mall requirement is
 * met, and exposes the result through isEnabled. The check runs each time the object is enabled
 * and only when an overlay is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoosterItem : MonoBehaviour
{
    public int minFloor;
    public int minMall;
    public GameObject overlay;
    public TextMeshProUGUI unlockText;
    public bool isEnabled = false;

    private void OnEnable()
    {
        if(overlay != null)
        {
            string locFloor = I2.Loc.LocalizationManager.GetTermTranslation("FLOOR");
            unlockText.text = locFloor + " " + minFloor;

            // Either condition unlocks it. For example, with minFloor 5 and minMall 1, being in
            // mall 2 unlocks it at any floor count, and in mall 1 it unlocks at 5 floors.
            if (SingletonPermanent<GameManager>.Instance.currentMall > minMall ||
                Singleton<FloorManager>.instance.allFloors.Count >= minFloor)
            {
                overlay.SetActive(false);
                isEnabled = true;
            }
            else
            {
                isEnabled = false;
                overlay.SetActive(true);
            }
        }
        
    }

    private void Awake()
    {
    }

    void Update()
    {
        
    }
}
