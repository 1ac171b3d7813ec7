/*
 * Shows a floor number and at most one of four banner texts, chosen by SetBanner. Each case sets
 * all four banner objects, so switching from one type to another never leaves an earlier banner
 * visible. Any value without its own case hides all four. floorNumber and bannerNewShops are not
 * changed by this code.
 */
using UnityEngine;
using TMPro;

public class DummyFloor : MonoBehaviour
{
    public TextMeshPro floorNumber;

    public GameObject bannerNewShops;

    public GameObject newStoresTest;

    public GameObject newMallText;

    public GameObject newBoosterText;

    public GameObject finalFloor;

    public void SetBanner(BANNERTYPE pType)
    {
        switch (pType)
        {
            case BANNERTYPE.NEWBOOSTER:
                {
                    newStoresTest.SetActive(false);
                    newMallText.SetActive(false);
                    newBoosterText.SetActive(true);
                    finalFloor.SetActive(false);
                    break;
                }
            case BANNERTYPE.NEWMALL:
                {
                    newStoresTest.SetActive(false);
                    newMallText.SetActive(true);
                    newBoosterText.SetActive(false);
                    finalFloor.SetActive(false);
                    break;
                }
            case BANNERTYPE.NEWSTORES:
                {
                    newStoresTest.SetActive(true);
                    newMallText.SetActive(false);
                    newBoosterText.SetActive(false);
                    finalFloor.SetActive(false);
                    break;
                }
            case BANNERTYPE.FINALFLOOR:
                {
                    newStoresTest.SetActive(false);
                    newMallText.SetActive(false);
                    newBoosterText.SetActive(false);
                    finalFloor.SetActive(true);
                    break;
                }
            // Any BANNERTYPE value not listed above lands here and clears every banner.
            default:
                {
                    newStoresTest.SetActive(false);
                    newMallText.SetActive(false);
                    newBoosterText.SetActive(false);
                    finalFloor.SetActive(false);
                    break;
                }
        }
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
