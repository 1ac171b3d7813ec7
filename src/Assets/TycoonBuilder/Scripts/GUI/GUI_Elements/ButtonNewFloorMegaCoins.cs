/*
 * Same highlight as the new-floor button, but for buying a floor with mega coins. It listens to
 * MegaCoinsUpdated and compares generalSettings.megaCash with newFloorCostMegaCoins. It also
 * requires the TutorialFinished PlayerPrefs key to exist. Its glow defers to ButtonNewFloor: it
 * lights only while that button's glow is off, and Update turns it off whenever that glow is on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonNewFloorMegaCoins : Singleton<ButtonNewFloorMegaCoins>
{
    public RectTransform arrowPulse;
    public RectTransform arrowScale;
    public GameObject outline, newFloorGlow;
    public UIElementAnchor anchor;

    private bool buttonActive;
    public Transform updateElements;

    private void OnEnable()
    {
        FloorManager.MegaCoinsUpdated += OnMoneyUpdate;
        FloorManager.GlobalPulse += SetPulse;
    }

    private void OnDisable()
    {
        FloorManager.MegaCoinsUpdated -= OnMoneyUpdate;
        FloorManager.GlobalPulse -= SetPulse;
    }

    private void ActivateAnimation()
    {
        LeanTween.cancel(gameObject);
        arrowScale.gameObject.SetActive(true);

        LeanTween.value(gameObject, SetScale, 1, 10, 0.5f);
        LeanTween.value(gameObject, SetAlpha, 1, 0, 0.5f);
        LeanTween.delayedCall(gameObject, 1f, () => { arrowScale.gameObject.SetActive(false); });
    }

    private void SetPulse(float pValue)
    {
        pValue *= 0.4f;
        pValue = pValue + 1;
        arrowPulse.localScale = new Vector3(pValue, pValue);
    }

    private void SetScale(float pValue)
    {
        arrowScale.localScale = new Vector3(pValue, pValue);
    }

    private void SetAlpha(float pValue)
    {
        arrowScale.GetComponent<Image>().color = new Color(1, 1, 1, pValue);
    }

    private void Update()
    {
        // Because && binds tighter than ||, this reads as (y below zero and own glow on) or
        // ButtonNewFloor's glow on. The second part alone turns this glow off every frame while
        // the other one glows.
        if (gameObject.GetComponent<RectTransform>().anchoredPosition.y < 0 && newFloorGlow.activeSelf || Singleton<ButtonNewFloor>.Instance.newFloorGlow.activeSelf)
        {
            newFloorGlow.SetActive(false);
        }
    }

    public void OnMoneyUpdate()
    {
        // Only the existence of the TutorialFinished key is checked; its stored value is ignored.
        if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= Singleton<FloorManager>.Instance.newFloorCostMegaCoins && PlayerPrefs.HasKey("TutorialFinished"))
        {
            if (!buttonActive)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound("BoxComplete");
                updateElements.gameObject.SetActive(true);
                outline.SetActive(true);

                ActivateAnimation();
            }

            // Unlike ButtonNewFloor, the glow also stays off while ButtonNewFloor's glow is
            // active.
            if (gameObject.GetComponent<RectTransform>().anchoredPosition.y > 0 && !Singleton<ButtonNewFloor>.Instance.newFloorGlow.activeSelf)
            {
                newFloorGlow.SetActive(true);
            }
            buttonActive = true;
        }
        else
        {
            updateElements.gameObject.SetActive(false);
            outline.SetActive(false);
            newFloorGlow.SetActive(false);
            buttonActive = false;
        }
    }
}
