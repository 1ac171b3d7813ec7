/*
 * Shows and animates the elevator-upgrade button's highlight each time FloorManager reports a
 * money change, and drives the tutorial arrow that points at it. OnEnable subscribes to
 * MoneyUpdated and GlobalPulse, and OnDisable removes both handlers. OnMoneyUpdate first checks
 * that the elevator is unlocked, then checks that it is affordable and below its level cap. When
 * the button goes from hidden to shown, it turns on updateElements and plays a one-shot burst.
 * Between events, GlobalPulse keeps scaling arrowPulse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonElevator : Singleton<ButtonElevator>
{
    public RectTransform arrowPulse;
    public RectTransform arrowScale;
    public Transform arrow;
    public Transform arrowTransform;

    /// <summary>
    /// True while the highlight is shown, so OnMoneyUpdate plays the burst only on the
    /// hidden-to-shown transition and not on every money event.
    /// </summary>
    private bool buttonActive;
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

    /// <summary>
    /// AddListener does not check for duplicates, so calling this twice makes one click run the
    /// action twice.
    /// </summary>
    public void InitButton(UnityEngine.Events.UnityAction pAction)
    {
        gameObject.GetComponent<Button>().onClick.AddListener(pAction);
    }

    private void ActivateAnimation()
    {
        // Cancels tweens still running on this object, so an earlier burst cannot keep writing
        // scale and alpha alongside the new one.
        LeanTween.cancel(gameObject);
        arrowPulse.gameObject.SetActive(true);
        arrowScale.gameObject.SetActive(true);

        // Over 0.5 s, arrowScale grows from 1 to 5 while its image fades from alpha 1 to 0. The
        // delayed call hides it when both tweens end.
        LeanTween.value(gameObject, SetScale, 1, 5, 0.5f);
        LeanTween.value(gameObject, SetAlpha, 1, 0, 0.5f);
        LeanTween.delayedCall(gameObject, 0.5f, () => { arrowScale.gameObject.SetActive(false); });
    }

    private void SetPulse(float pValue)
    {
        // Maps the pulse value to a scale of 1 + 0.4 × value. For example, 0.5 gives 1.2 and 0
        // gives 1.0.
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
        // Sets plain white with the given alpha, which replaces any tint the image had.
        arrowScale.GetComponent<Image>().color = new Color(1, 1, 1, pValue);
    }

    public void OnMoneyUpdate()
    {
        // Unlock gate: any mall after the first, or, in the first mall, a hired cashier and
        // elevator man, at least one floor, and tutorialCounter at 2 or more. When this gate
        // fails, the method changes nothing.
        if (SingletonPermanent<GameManager>.Instance.currentMall > 1 || (Singleton<FloorManager>.Instance.hasCashier && Singleton<FloorManager>.Instance.hasElevatorMan && Singleton<FloorManager>.Instance.allFloors.Count >= 1 && Singleton<FloorManager>.Instance.tutorialCounter >= 2))
            if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(Singleton<FloorManager>.Instance.currentElevatorCost) && Singleton<FloorManager>.Instance.elevatorLevel < Singleton<FloorManager>.Instance.maxElevatorLevels)
            {
                if (!buttonActive)
                {
                    updateElements.gameObject.SetActive(true);
                    ActivateAnimation();
                }
                buttonActive = true;

                Singleton<ElevatorButtonHelper>.Instance.outline.SetActive(true);


                // The tutorial arrow is created only once, at tutorial step 2 in mall 1 with zero
                // prestige. It is anchored to the same game object as this button. Later
                // affordable updates only show the existing arrow again.
                if (arrow == null && Singleton<FloorManager>.Instance.tutorialCounter == 2 && SingletonPermanent<GameManager>.Instance.currentMall == 1 && Singleton<SaveGameManager>.Instance.GetPrestige() == 0)
                {
                    arrow = Instantiate(Singleton<GuiManager>.Instance.arrowPreFab);
                    arrow.GetComponent<ArrowButton>().Init(GetComponent<Button>(), TutorialCallBack);
                    arrow.parent = Singleton<GuiManager>.Instance.arrowContainer;
                    arrow.GetComponent<ArrowButton>().anchor.GameAnchorObject = GetComponent<UIElementAnchor>().GameAnchorObject;
                    arrow.localScale = Vector3.one;
                    arrow.localPosition = Vector3.zero;
                }
                else
                {
                    if (arrow != null)
                    {
                        arrow.GetComponent<ArrowButton>().SetArrowActive(true);
                    }
                }
            }
            else
            {
                // When the upgrade is unaffordable or at max level, the arrow is hidden but kept
                // for reuse. The highlight and the shared outline are turned off.
                if (arrow != null)
                {
                    arrow.GetComponent<ArrowButton>().SetArrowActive(false);
                }


                updateElements.gameObject.SetActive(false);
                buttonActive = false;
                Singleton<ElevatorButtonHelper>.Instance.outline.SetActive(false);
            }
    }

    /// <summary>
    /// Passed to the arrow through Init. It shows two tutorial pages, or one page when noCapacity
    /// is set. It then advances tutorialCounter past 2, so the arrow-creation check above no longer
    /// matches.
    /// </summary>
    public void TutorialCallBack()
    {
        if (!SingletonPermanent<GameManager>.Instance.noCapacity)
        {
            string pText1 = I2.Loc.LocalizationManager.GetTranslation("ELEVATORTUTORIAL1");
            string pText2 = I2.Loc.LocalizationManager.GetTranslation("ELEVATORTUTORIAL2");

            Singleton<TutorialManager>.Instance.MakeTutorial(new string[] { pText1, pText2 }, null);
        }
        else
        {
            string pText3 = I2.Loc.LocalizationManager.GetTranslation("ELEVATORTUTORIAL3");
            Singleton<TutorialManager>.Instance.MakeTutorial(new string[] { pText3 }, null);
        }

        Singleton<FloorManager>.Instance.tutorialCounter++;
    }
}
