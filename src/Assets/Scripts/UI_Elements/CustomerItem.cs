/*
 * One customer row in the customer pop-up. Init stores the customer id, BuyButton hands that id to
 * CustomerPopUp to unlock and then refreshes the pop-up, and SetUpgrade turns an attention
 * animation on or off. The animation uses LeanTween on this GameObject: a looping pulse on one
 * arrow and a one-time grow-and-fade on another.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class CustomerItem : MonoBehaviour
{
    public TextMeshProUGUI customer;
    public Transform buyButton;
    public TextMeshProUGUI buyButtonText;

    private int _customerID;

    public GameObject buttonBGOutline;
    public Transform updateElements;
    public RectTransform arrowPulse;
    public RectTransform arrowScale;

    public void Init(int pCustomerID)
    {
        _customerID = pCustomerID;
    }

    public void BuyButton()
    {
        Singleton<CustomerPopUp>.Instance.UnlockCustomers(_customerID);
        Singleton<CustomerPopUp>.Instance.UpdatePopUp();
    }

    public void SetUpgrade(bool pUpgrade)
    {
        if (pUpgrade)
        {
            // Skipped when the upgrade hint is already visible, so repeated true calls don't
            // restart the animation.
            if (!updateElements.gameObject.activeSelf)
            {
                ActivateAnimation();
                buttonBGOutline.SetActive(true);
            }
        }
        else
        {
            updateElements.gameObject.SetActive(false);
            buttonBGOutline.SetActive(false);
        }
    }

    private void ActivateAnimation()
    {
        // Clears earlier tweens on this object so they don't stack with the new ones.
        LeanTween.cancel(gameObject);
        updateElements.gameObject.SetActive(true);
        arrowPulse.gameObject.SetActive(true);
        arrowScale.gameObject.SetActive(true);
        // Pulses between 0.6 and 1.0 scale over one second and loops until it is cancelled.
        LeanTween.value(gameObject, SetPulse, 0.6f, 1.0f, 1.0f).setLoopPingPong();
        // arrowScale grows from 1 to 5 while it fades to transparent, both over 0.5 seconds, and
        // the delayed call hides it when they finish.
        LeanTween.value(gameObject, SetScale, 1.0f, 5.0f, 0.5f);
        LeanTween.value(gameObject, SetAlpha, 1.0f, 0.0f, 0.5f);
        LeanTween.delayedCall(gameObject, 0.5f, () => arrowScale.gameObject.SetActive(false));
    }

    private void SetPulse(float pValue)
    {
        arrowPulse.localScale = new Vector3(pValue, pValue);
    }

    private void SetScale(float pValue)
    {
        arrowScale.localScale = new Vector3(pValue, pValue);
    }

    private void SetAlpha(float pValue)
    {
        arrowScale.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, pValue);
    }
}
