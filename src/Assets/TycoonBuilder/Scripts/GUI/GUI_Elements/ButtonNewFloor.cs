/*
 * Highlights the new-floor button when money covers newFloorCost and tutorialCounter has reached
 * 4. On the hidden-to-shown transition it plays a sound and a burst. In mall 1 with fewer than two
 * floors, it also shows tutorial text and can create a guiding arrow. The glow follows the
 * button's anchored y position: OnMoneyUpdate turns it on only above zero, and Update turns it off
 * below zero. When the floor becomes unaffordable, the arrow is removed through Remove rather than
 * just hidden.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonNewFloor : Singleton<ButtonNewFloor>
{
    public RectTransform arrowPulse;
    public RectTransform arrowScale;
    public GameObject outline, newFloorGlow;
    public UIElementAnchor anchor;

    /// <summary>
    /// Tracks whether the highlight is shown, so the sound, the tutorial text and the burst run
    /// only when it turns on.
    /// </summary>
    private bool buttonActive;

    public Transform arrow;
    public Transform updateElements;

    private void OnEnable()
    {
        FloorManager.MoneyUpdated += OnMoneyUpdate;
        FloorManager.GlobalPulse += SetPulse;
    }

    private void OnDisable()
    {
        FloorManager.MoneyUpdated -= OnMoneyUpdate;
        FloorManager.GlobalPulse -= SetPulse;
    }

    private void ActivateAnimation()
    {
        LeanTween.cancel(gameObject);
        arrowScale.gameObject.SetActive(true);

        // The burst grows from 1 to 10 over 0.5 s, but arrowScale is hidden only after 1 s. For
        // the last half second it sits at scale 10 with alpha 0.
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
        // Checked every frame: a y below zero hides the glow, while exactly zero leaves it as it
        // is.
        if (gameObject.GetComponent<RectTransform>().anchoredPosition.y < 0 && newFloorGlow.activeSelf)
        {
            newFloorGlow.SetActive(false);
        }
    }

    public void OnMoneyUpdate()
    {
        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(Singleton<FloorManager>.Instance.newFloorCost) && Singleton<FloorManager>.Instance.tutorialCounter >= 4)
        {
            if (!buttonActive)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound("BoxComplete");
                updateElements.gameObject.SetActive(true);
                outline.SetActive(true);


                // While this condition holds, the tutorial text appears every time the button
                // turns on. The arrow, however, is created only when tutorialCounter is exactly 4
                // and no arrow exists yet.
                if (Singleton<FloorManager>.Instance.allFloors.Count < 2 && SingletonPermanent<GameManager>.Instance.currentMall == 1)
                {
                    string pText = I2.Loc.LocalizationManager.GetTranslation("TUTORIAL_NEWFLOOR");

                    Singleton<TutorialManager>.Instance.MakeTutorial(new string[] { pText}, null );

                    if (arrow == null && Singleton<FloorManager>.Instance.tutorialCounter == 4)
                    {
                        arrow = Instantiate(Singleton<GuiManager>.Instance.arrowPreFab);
                        arrow.GetComponent<ArrowButton>().Init(GetComponent<Button>(), TutorialCallBack);
                        arrow.parent = Singleton<GuiManager>.Instance.arrowContainer;
                        arrow.GetComponent<ArrowButton>().anchor.GameAnchorObject = GetComponent<UIElementAnchor>().GameAnchorObject;
                        arrow.localScale = Vector3.one;
                        arrow.localPosition = Vector3.zero;
                    }
                }

                ActivateAnimation();
            }
            // Re-evaluated on every affordable update, even while already active. If the button
            // has moved back above y = 0, the next money event relights the glow.
            if (gameObject.GetComponent<RectTransform>().anchoredPosition.y > 0)
            {
                newFloorGlow.SetActive(true);
            }
            buttonActive = true;

        }
        else
        {
            if (arrow != null)
            {
                arrow.GetComponent<ArrowButton>().Remove();
            }

            updateElements.gameObject.SetActive(false);

            outline.SetActive(false);
            newFloorGlow.SetActive(false);
            buttonActive = false;
        }
    }

    public void TutorialCallBack()
    {
        // Moving the counter past 4 stops any further arrow creation in OnMoneyUpdate.
        Singleton<FloorManager>.Instance.tutorialCounter++;
    }
}
