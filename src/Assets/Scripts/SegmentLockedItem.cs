/*
 * Shows a locked customer entry in the product pop-up. Init copies the customer's sprites into
 * both the buy and locked image sets, and SetUnlocked switches which set is visible. SetUpgrade
 * starts or stops a highlight with a pulsing arrow. The unlock button asks the PopUpProduct
 * singleton to unlock the customer stored by Init and then refreshes it, so Init must run before
 * UnlockButton.
 */
using Singleton.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SegmentLockedItem : MonoBehaviour
{
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI reachText;
    private int _customerID;
    public GameObject buttonBGOutline;
    public GameObject flare;
    public Transform updateElements;
    public RectTransform arrowPulse;
    public RectTransform arrowScale;
    public GameObject buyObjects;
    public GameObject lockedObjects;
    public Image[] buySprites;
    public Image[] lockedSprites;

    public void SetUnlocked(bool pUnlocked)
    {
        if (pUnlocked)
        {
            buyObjects.SetActive(true);
            lockedObjects.SetActive(false);
        }
        else
        {
            buyObjects.SetActive(false);
            lockedObjects.SetActive(true);
        }
    }

    public void Init(int pCustomerID)
    {
        this._customerID = pCustomerID;
        // Sprite i goes to image i, so the customer's sprite list needs at least as many entries
        // as each image array.
        for (int i=0; i < lockedSprites.Length; i++)
        {
            lockedSprites[i].sprite = Singleton<ContentManager>.Instance.customers[pCustomerID].customerSprite[i];
        }
        for (int i = 0; i < buySprites.Length; i++)
        {
            buySprites[i].sprite = Singleton<ContentManager>.Instance.customers[pCustomerID].customerSprite[i];
        }
    }

    public void SetUpgrade(bool pUpgrade)
    {
        if (pUpgrade)
        {
            // updateElements is active while the highlight runs, so a repeated true call does not
            // restart the animation.
            if (!updateElements.gameObject.activeSelf)
            {
                ActivateAnimation();
                flare.SetActive(true);
                buttonBGOutline.SetActive(true);
            }
        }
        else
        {
            // Cancelling stops the endless pulse loop, which would otherwise keep running on the
            // hidden elements.
            LeanTween.cancel(this.gameObject);
            this.updateElements.gameObject.SetActive(false);
            buttonBGOutline.SetActive(false);
            flare.SetActive(false);
        }
    }

    void ActivateAnimation()
    {
        LeanTween.cancel(this.gameObject);
        this.updateElements.gameObject.SetActive(true);

        arrowPulse.gameObject.SetActive(true);
        arrowScale.gameObject.SetActive(true);
        // The pulse loops between 0.6 and 1 scale every second, while the other arrow bursts from
        // 1x to 5x as it fades out and is hidden after 0.5 seconds.
        LeanTween.value(this.gameObject, SetPulse, .6f, 1f, 1f).setLoopPingPong();
        LeanTween.value(this.gameObject, SetScale, 1f, 5f, .5f);
        LeanTween.value(this.gameObject, SetAlpha, 1f, 0f, .5f);
        LeanTween.delayedCall(this.gameObject, .5f, delegate () { arrowScale.gameObject.SetActive(false); });
    }

    void SetPulse(float pValue)
    {
        arrowPulse.localScale = new Vector3(pValue, pValue);
    }

    void SetScale(float pValue)
    {
        arrowScale.localScale = new Vector3(pValue, pValue);
    }

    void SetAlpha(float pValue)
    {
        arrowScale.GetComponent<Image>().color = new Color(1f, 1f, 1f, pValue);
    }

    void SetAlphaOutline(float pValue)
    {
        buttonBGOutline.GetComponent<Image>().color = new Color(1f, 1f, 1f, pValue);
    }

    public void UnlockButton()
    {
        Singleton<PopUpProduct>.Instance.UnlockCustomers(this._customerID);
        Singleton<PopUpProduct>.Instance.UpdatePopUp();
    }
}
