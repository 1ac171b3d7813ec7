/*
 * A product button on one floor, with two upgrade paths: a level-up paid in money and a timed mega
 * upgrade paid in mega coins. OnMoneyUpdate highlights the money path when it is affordable, below
 * max level, and the level is zero or not a multiple of productLevelStetchFactor. At positive
 * multiples, OnCoinsUpdate takes over: it shows megaUpgradeShine and starts upgradeTimer. Update
 * advances the timer, fills the overlay and tracks coinCost. When the timer stops, the cost
 * becomes 0 and the coin highlight turns on. InitButton must run before Update, because it sets
 * _floor and upgradeTimer.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonProduct : MonoBehaviour
{
    public Image productPicture;

    /// <summary>
    /// Together these two numbers choose the product sprite, at index segment × 4 + product.
    /// </summary>
    private int _productNumber, _segmentNumber;
    private FloorBase _floor;

    public Image selectBox;
    public Image upgradeOverlay;

    public TextMeshProUGUI moneyText, moneyFadeText;
    public GameObject buttonBGOutline, buttonBGOutlineCoins;
    public RectTransform arrowPulse;
    public RectTransform arrowScale;

    public RectTransform arrowPulseCoins;
    public RectTransform arrowScaleCoins;
    public Transform arrow;
    public Transform arrowTransform;

    /// <summary>
    /// These flags let each path's burst play only when its own highlight switches on.
    /// </summary>
    private bool buttonActive, buttonActiveCoins;

    public Transform updateElements, updateElementsCoins;
    public GameObject megaUpgradeShine;

    public string timerName;
    public MyTimer upgradeTimer;

    public int coinCost;
    public int coinCostOld;
    public TextMeshProUGUI upgradeTime;

    private void OnEnable()
    {
        FloorManager.MoneyUpdated += OnMoneyUpdate;
        FloorManager.MegaCoinsUpdated += OnCoinsUpdate;
        FloorManager.GlobalPulse += SetPulse;
        FloorManager.GlobalPulse += SetPulseCoins;
    }

    private void OnDisable()
    {
        FloorManager.MoneyUpdated -= OnMoneyUpdate;
        FloorManager.MegaCoinsUpdated -= OnCoinsUpdate;
        FloorManager.GlobalPulse -= SetPulse;
        FloorManager.GlobalPulse -= SetPulseCoins;
    }

    public void InitTimer()
    {
        // Asks for the mega-upgrade value with -1 as the duration argument, the same value
        // CalculateCoinCost uses when no timer is running. The timer length is that value times
        // megaUpgradeWait. The name is built from the mall and floor numbers.
        int pTimersGoal = Singleton<ValueLibrary>.Instance.GetProductMegaUpgrade(_floor.productLevel, _floor.productNumber, -1f);
        timerName = "Mall_" + SingletonPermanent<GameManager>.Instance.currentMall + "_Floor_" + _floor.floorNumber;
        upgradeTimer = new MyTimer();
        upgradeTimer.Init(timerName, pTimersGoal * Singleton<ValueLibrary>.Instance.mallLibrary.megaUpgradeWait);

    }
    private void Update()
    {
        if (upgradeTimer.IsLoaded)
        {
            upgradeTimer.CalculateTime();

            if (!upgradeTimer.IsRunning)
            {
                // The timer has ended, so the mega upgrade costs nothing and the coin highlight
                // turns on.
                coinCost = 0;
                upgradeOverlay.gameObject.SetActive(false);

                if (!buttonActiveCoins)
                {
                    updateElementsCoins.gameObject.SetActive(true);
                    ActivateAnimationCoins();
                }

                buttonActiveCoins = true;

                buttonBGOutlineCoins.SetActive(true);
            }
            else
            {
                upgradeOverlay.gameObject.SetActive(true);


                // For example, 30 elapsed of 120 gives a ratio of 0.25 and a fill of 0.75, so the
                // overlay shrinks as the wait goes by.
                double ratio = upgradeTimer._timeSince / upgradeTimer._duration;

                //setting the upgrade overlay
                upgradeOverlay.fillAmount = (float)(1 - ratio);

                // _timeLeft is read as minutes.
                upgradeTime.text = ToolCollection.ToReadableString(TimeSpan.FromMinutes(upgradeTimer._timeLeft), false);

                CalculateCoinCost();

                // OnCoinsUpdate runs only when the cost changes, not on every frame.
                if (coinCostOld != coinCost)
                {
                    OnCoinsUpdate();
                }
                coinCostOld = coinCost;
            }
        }
        else
        {
            upgradeOverlay.gameObject.SetActive(false);
        }
    }

    public void MakeMegaUpgrade()
    {
        // The level is raised and then clamped to maxProductLevels. megaUpgrade is floor((level −
        // 1) / factor): with a factor of 10, levels 1–10 give 0 and level 11 gives 1. A negative
        // result, as at level 0, is clamped to 0.
        _floor.productLevel++;
        _floor.productLevel = Mathf.Min(_floor.productLevel, Singleton<FloorManager>.Instance.maxProductLevels);

        _floor.megaUpgrade = Mathf.FloorToInt((_floor.productLevel - 1) / (float)Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor);
        if (_floor.megaUpgrade < 0) { _floor.megaUpgrade = 0; }

        // After the level change, the cashier, shelf and product levels are recalculated first,
        // then the money, coins and idle income displays are refreshed.
        _floor.CalculateCashierLevel();

        _floor.CalculateShelfLevel();
        _floor.CalculateProductLevel();

        Singleton<GuiManager>.Instance.UpdateCash();

        Singleton<FloorManager>.Instance.UpdateMoney();
        Singleton<FloorManager>.Instance.UpdateMegaCoins();
        Singleton<FloorManager>.Instance.CalculateIdleMoney();
        DarkTonic.MasterAudio.MasterAudio.PlaySound("CelestaUp");

        // Redraws the picture for the new megaUpgrade tier and updates the shelf sprites to match.
        _floor.productButton.SetProductPicture(_floor.segmentID, _floor.productID, _floor.megaUpgrade);
        _floor.UpdateShelfProductSprites();

    }

    public void SetUpgrade(bool pUpgrade)
    {
        if (pUpgrade == true)
        {
            if (!buttonBGOutline.activeSelf)
            {
                // The sound plays only on the product-0 button, and only when its outline switches
                // on.
                if (_productNumber == 0) DarkTonic.MasterAudio.MasterAudio.PlaySound("BoxComplete");
                buttonBGOutline.SetActive(true);
            }
        }
        else
        {
            buttonBGOutline.SetActive(false);
        }
    }
    private void ActivateAnimation()
    {
        LeanTween.cancel(gameObject);
        updateElements.gameObject.SetActive(true);

        arrowPulse.gameObject.SetActive(true);
        arrowScale.gameObject.SetActive(true);

        // Same 0.5 s burst as the coin version below, but on the money-path elements.
        LeanTween.value(gameObject, SetScale, 1, 5, 0.5f);
        LeanTween.value(gameObject, SetAlpha, 1, 0, 0.5f);
        LeanTween.delayedCall(gameObject, 0.5f, () => { arrowScale.gameObject.SetActive(false); });
    }
    private void ActivateAnimationCoins()
    {
        LeanTween.cancel(gameObject);
        updateElementsCoins.gameObject.SetActive(true);

        arrowPulseCoins.gameObject.SetActive(true);
        arrowScaleCoins.gameObject.SetActive(true);

        LeanTween.value(gameObject, SetScaleCoins, 1, 5, 0.5f);
        LeanTween.value(gameObject, SetAlphaCoins, 1, 0, 0.5f);
        LeanTween.delayedCall(gameObject, 0.5f, () => { arrowScaleCoins.gameObject.SetActive(false); });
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

    private void SetPulseCoins(float pValue)
    {
        pValue *= 0.4f;
        pValue = pValue + 1;
        arrowPulseCoins.localScale = new Vector3(pValue, pValue);
    }

    private void SetScaleCoins(float pValue)
    {
        arrowScaleCoins.localScale = new Vector3(pValue, pValue);
    }

    private void SetAlphaCoins(float pValue)
    {
        arrowScaleCoins.GetComponent<Image>().color = new Color(1, 1, 1, pValue);
    }

    /// <summary>
    /// The fade text grows from 1 to 5 and fades out over 0.5 s, then hides itself. The cancel
    /// restarts the effect if it is triggered again mid-way.
    /// </summary>
    public void MakeMoneyEffect()
    {
        LeanTween.cancel(moneyFadeText.gameObject);
        moneyFadeText.gameObject.SetActive(true);
        LeanTween.value(moneyFadeText.gameObject, SetMakeMoneyScale, 1, 5, 0.5f);
        LeanTween.value(moneyFadeText.gameObject, SetMakeMoneyAlpha, 1, 0, 0.5f).setOnComplete(() => { moneyFadeText.gameObject.SetActive(false); });
    }

    private void SetMakeMoneyAlpha(float pValue)
    {
        // Keeps the text's RGB and changes only its alpha.
        Color pColor = moneyFadeText.color;
        pColor.a = pValue;
        moneyFadeText.color = pColor;
    }

    private void SetMakeMoneyScale(float pValue)
    {
        moneyFadeText.gameObject.transform.localScale = new Vector3(pValue, pValue);
    }

    public void SetMoney(string pMoney)
    {
        // At max level the main text shows MAX, while the fade text still shows the amount.
        if (_floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels)
        {
            moneyText.text = "<sprite=0>" + pMoney;
            moneyFadeText.text = "<sprite=0>" + pMoney;
        }
        else
        {
            moneyText.text = "MAX";
            moneyFadeText.text = "<sprite=0>" + pMoney;
        }
    }

    /// <summary>
    /// _floor is set first because SetProductPicture, InitTimer and CalculateCoinCost all read it.
    /// </summary>
    public void InitButton(UnityEngine.Events.UnityAction pAction, int pSegmentNumber, int pProductNumber, FloorBase pFloor)
    {
        _productNumber = pProductNumber;
        _segmentNumber = pSegmentNumber;
        _floor = pFloor;

        SetProductPicture(_segmentNumber, _productNumber, _floor.megaUpgrade);

        gameObject.GetComponent<Button>().onClick.AddListener(pAction);
        moneyFadeText.gameObject.SetActive(false);
        InitTimer();

        CalculateCoinCost();
    }

    public void SetProductPicture(int pSegmentNumber, int pProductNumber, int pMegaUpgrade)
    {
        // bigSprites is indexed by megaUpgrade tier, and each tier holds four products per
        // segment. For example, segment 2, product 1 gives index 9.
        productPicture.sprite = Singleton<ContentManager>.Instance.bigSprites[pMegaUpgrade].sprites[(pSegmentNumber * 4) + (pProductNumber)];
    }

    public void CalculateCoinCost()
    {
        float pActualUpgradeDuration = -1;

        // The value passed is the remaining fraction of the running timer, read through
        // _floor.productButton. For example, 0.25 elapsed gives 0.75. When no timer is running, -1
        // is passed.
        if (upgradeTimer.IsLoadedAndRunning)
        {
            double ratio = _floor.productButton.upgradeTimer._timeSince / _floor.productButton.upgradeTimer._duration;

            pActualUpgradeDuration = (1 - (float)ratio);
        }

        coinCost = Singleton<ValueLibrary>.Instance.GetProductMegaUpgrade(_floor.productLevel, _floor.productNumber, pActualUpgradeDuration);
    }

    public void OnCoinsUpdate()
    {
        // The coin path applies at positive multiples of the factor below max. With a factor of
        // 10, that means levels 10, 20, and so on. The money highlight is cleared here because
        // only one path applies at a time.
        if (_floor.productLevel % Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor == 0 && _floor.productLevel > 0 && _floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels)
        {
            updateElements.gameObject.SetActive(false);
            buttonActive = false;
            buttonBGOutline.SetActive(false);

            CalculateCoinCost();

            //Activate upgrade
            if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= coinCost)
            {
                if (!buttonActiveCoins)
                {
                    updateElementsCoins.gameObject.SetActive(true);
                    ActivateAnimationCoins();
                }

                buttonActiveCoins = true;

                buttonBGOutlineCoins.SetActive(true);
            }
            else
            {
                updateElementsCoins.gameObject.SetActive(false);
                buttonActiveCoins = false;
                buttonBGOutlineCoins.SetActive(false);
            }

            // Starts the wait timer the first time the button reaches a mega level, if no timer is
            // loaded yet.
            if (!upgradeTimer.IsLoaded)
            {
                _floor.productButton.InitTimer();
                _floor.productButton.upgradeTimer.SetTime(false);
            }


            megaUpgradeShine.SetActive(true);

        }
        else
        {
            megaUpgradeShine.SetActive(false);
            updateElementsCoins.gameObject.SetActive(false);
            buttonActiveCoins = false;
            buttonBGOutlineCoins.SetActive(false);
        }
    }

    public void OnMoneyUpdate()
    {
        // When this gate fails, the method changes nothing, so any earlier highlight stays as it
        // is.
        if (SingletonPermanent<GameManager>.Instance.currentMall > 1 || (Singleton<FloorManager>.Instance.hasCashier && Singleton<FloorManager>.Instance.hasElevatorMan))
        {
            if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(_floor.productLevelCost) && _floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels)
            {
                // The money path covers level 0 and every level that is not a multiple of the
                // factor. Multiples are left to OnCoinsUpdate.
                if (_floor.productLevel % Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor != 0 || _floor.productLevel == 0)
                {
                    if (Singleton<FloorManager>.Instance.tutorialCounter >= 0)
                    {
                        if (!buttonActive)
                        {
                            updateElements.gameObject.SetActive(true);

                            ActivateAnimation();
                        }

                        buttonActive = true;
                        buttonBGOutline.SetActive(true);
                        updateElementsCoins.gameObject.SetActive(false);
                        buttonActiveCoins = false;
                        buttonBGOutlineCoins.SetActive(false);

                        // The arrow is created only once, for floor 0 at tutorial step 0 in mall 1
                        // with zero prestige.
                        if (arrow == null && Singleton<FloorManager>.Instance.tutorialCounter == 0 && _floor.floorNumber == 0 && SingletonPermanent<GameManager>.Instance.currentMall == 1 && Singleton<SaveGameManager>.Instance.GetPrestige() == 0)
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

                        // Returning here skips the hide block below. Every other path through the
                        // gate falls through to it.
                        return;
                    }
                }
            }

            if (arrow != null)
            {
                arrow.GetComponent<ArrowButton>().SetArrowActive(false);
            }

            updateElements.gameObject.SetActive(false);
            buttonActive = false;
            buttonBGOutline.SetActive(false);
        }

    }

    public void TutorialCallBack()
    {
        // Shows the product tutorial page and advances tutorialCounter past 0, so the arrow check
        // above stops matching.
        string pText = I2.Loc.LocalizationManager.GetTranslation("PRODUCTTUTORIAL");
        Singleton<TutorialManager>.Instance.MakeTutorial(new string[] { pText }, null);
        Singleton<FloorManager>.Instance.tutorialCounter++;

    }

}
