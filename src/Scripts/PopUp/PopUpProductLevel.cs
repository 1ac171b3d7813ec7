/*
 * Shows one floor's product level panel: the current price and its gain at the next level, a cash
 * level-up button, a progress bar toward the next tier, and at tier boundaries a coin-paid mega
 * upgrade with a research timer. InitPopUp binds the floor, and UpdateButtons redraws everything.
 * It runs on open, after each purchase, through SetMultiLevel, and whenever
 * FloorManager.MoneyUpdated fires while the popup is enabled. SetBar, called last by
 * UpdateButtons, decides between the bar view and the mega upgrade view. Update refreshes the
 * research time every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class PopUpProductLevel : Singleton<PopUpProductLevel>, IMultiLevel
{

    /// <summary>
    /// Update reads this floor every frame, so it must be assigned, normally by InitPopUp, before
    /// the component updates.
    /// </summary>
    public FloorBase _floor;
    UnityAction _selectAction;

    public TextMeshProUGUI productText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI costText;
    public TextMeshProUGUI segmentText;
    public TextMeshProUGUI levelUpAddText;
    public TextMeshProUGUI floorText;
    public TextMeshProUGUI nextUpgradeText;
    public TextMeshProUGUI nextUpgradeTextInfo;

    public GameObject buttonActive;
    public GameObject buttonDisabled;

    public TextMeshProUGUI buttonActiveText;
    public TextMeshProUGUI buttonDisabledText;
    public TextMeshProUGUI buttonActiveTextCoins;

    public TextMeshProUGUI researchTimeText;

    public Image productImage;
    public Image productImageOld;
    public Image productImageNew;
    public Image productImageMask;

    public GameObject barContainer;
    public Image frontBar;
    public Image backBar;
    public TextMeshProUGUI oldUpgrade;
    public TextMeshProUGUI newUpgrade;
    public TextMeshProUGUI oldPrice;
    public TextMeshProUGUI newPrice;

  
    public GameObject coinContainer;
    public GameObject cashContainer;

    /// <summary>
    /// pLevel is ignored; the call only redraws the panel.
    /// </summary>
    public void SetMultiLevel(int pLevel)
    {
        OnMoneyUpdate();
    }

    public void InitPopUp(FloorBase pFloor, UnityAction pAction)
    {

        
        _selectAction = pAction;
        _floor = pFloor;

       floorText.text = I2.Loc.LocalizationManager.GetTranslation("FLOOR") + " " +(_floor.floorNumber+1);
        // Sprites are looked up as segmentID*4 + productID within the tier's set. For example,
        // segment 2, product 1 gives index 9, so each segment takes four slots.
        productImage.sprite = Singleton<ContentManager>.Instance.bigSprites[_floor.megaUpgrade].sprites[_floor.segmentID* 4 + _floor.productID];
        OnMoneyUpdate();
    }


    /// <summary>
    /// Pays for the mega upgrade with megaCash at productButton.coinCost and saves settings at
    /// once. After the upgrade it clears any loaded research timer. Without enough coins it opens
    /// the shop instead.
    /// </summary>
    public void LevelUpCoins()
    {

        if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= _floor.productButton.coinCost)
        {
            Singleton<SaveGameManager>.Instance.generalSettings.megaCash -= _floor.productButton.coinCost;
            Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
            Singleton<FloorManager>.Instance.LogSpendMegaCoins(_floor.productButton.coinCost, "PRODUCTUPGRADE");

            _floor.productButton.MakeMegaUpgrade();
            // The sprite is refreshed after MakeMegaUpgrade so it reflects the new megaUpgrade
            // tier.
            productImage.sprite = Singleton<ContentManager>.Instance.bigSprites[_floor.megaUpgrade].sprites[_floor.segmentID * 4 + _floor.productID];

            UpdateButtons();

            if (_floor.productButton.upgradeTimer.IsLoaded)
            {
                _floor.productButton.upgradeTimer.Delete();
            }

        }
        else
        {
            Singleton<GuiManager>.Instance.ShopPopUp();
        }
    }

    public void LevelUpCash()
    {


       

        // Both money and the level cap must allow the purchase; otherwise the call does nothing.
        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(_floor.productLevelCost) && _floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels)
        {

            Singleton<FloorManager>.Instance.currentMoney.Sub(_floor.productLevelCost);
            _floor.productLevel++;
            // Keeps the level at most maxProductLevels.
            _floor.productLevel = Mathf.Min(_floor.productLevel, Singleton<FloorManager>.Instance.maxProductLevels);
            // Cashier, shelf and product values are recalculated from the new level before the
            // money displays and idle income are refreshed.
            _floor.CalculateCashierLevel();
            _floor.CalculateShelfLevel();

            _floor.CalculateProductLevel();

            Singleton<GuiManager>.Instance.UpdateCash();
            Singleton<FloorManager>.Instance.UpdateMoney();
            Singleton<FloorManager>.Instance.UpdateMegaCoins();
            Singleton<FloorManager>.Instance.CalculateIdleMoney();

            MasterAudio.PlaySound("CelestaUp");
            
            UpdateButtons();
        }
        
    }

    private void OnEnable()
    {

        // MoneyUpdated is static, so the handler is removed in OnDisable. A hidden popup therefore
        // does not redraw, which is why OnMoneyUpdate is also called directly on open.
        FloorManager.MoneyUpdated += OnMoneyUpdate;
    }

    private void OnDisable()
    {

        FloorManager.MoneyUpdated -= OnMoneyUpdate;
    }




    /// <summary>
    /// Fills the before and after images, the prices and the tier names for the mega upgrade offer.
    /// </summary>
    private void SetMegaUpgradeImages(int pMegaUpgrade)
    {
        int newMegaUpgrade = pMegaUpgrade + 1;


        // Tier 4 is the highest one shown, so at tier 4 the old and new views show the same sprite
        // and name.
        if (newMegaUpgrade > 4)
        {
            newMegaUpgrade = 4;
        }




        productImageNew.sprite = Singleton<ContentManager>.Instance.bigSprites[newMegaUpgrade].sprites[_floor.segmentID * 4 + _floor.productID];
        productImageOld.sprite = Singleton<ContentManager>.Instance.bigSprites[pMegaUpgrade].sprites[_floor.segmentID * 4 + _floor.productID];
        productImageMask.sprite = Singleton<ContentManager>.Instance.bigSprites[newMegaUpgrade].sprites[_floor.segmentID * 4 + _floor.productID];




        string sellsForText = I2.Loc.LocalizationManager.GetTranslation("SELLSFOR");

        // The old price is the product at the last level of the current tier; the new price is the
        // next level at the next tier. With a stretch factor of 10 and megaUpgrade 1, these are
        // levels 20 and 21 at tiers 1 and 2. Both prices use _floor.megaUpgrade, not pMegaUpgrade.
        oldPrice.text = sellsForText + "\n<sprite=0>" + Singleton<ValueLibrary>.Instance.GetProductCost(((_floor.megaUpgrade + 1) * Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor), _floor.productNumber, _floor.megaUpgrade).GetNumberString();
        newPrice.text = sellsForText + "\n<sprite=0>" + Singleton<ValueLibrary>.Instance.GetProductCost(((_floor.megaUpgrade + 1) * Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor) + 1, _floor.productNumber, _floor.megaUpgrade + 1).GetNumberString();
       

        // Values outside 0 to 4 leave the label unchanged.
        switch (pMegaUpgrade)
        {


            case 0:
                oldUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("BASIC");
              
                break;
            case 1:
                oldUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("BRONZE");

                break;
            case 2:
                oldUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("SILVER");
                break;
            case 3:
                oldUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("GOLD");
                break;
            case 4:
                oldUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("DIAMOND");
                break;
            default:
                break;

        }


        switch (newMegaUpgrade)
        {


            case 0:
                newUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("BASIC");

                break;
            case 1:
                newUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("BRONZE");

                break;
            case 2:
                newUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("SILVER");
                break;
            case 3:
                newUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("GOLD");
                break;
            case 4:
                newUpgrade.text = I2.Loc.LocalizationManager.GetTranslation("DIAMOND");
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// pFront is the product level. The bar shows progress within the current block of
    /// productLevelStetchFactor levels.
    /// </summary>
    private void SetBar( int pFront, int pBack)
    {
      
        int tempProductLevel = pFront;
        int tempProductFactor = Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor;
        // multi counts completed blocks, and frontPaint counts the levels into the current one.
        // With a factor of 10 and level 23, multi is 2 and frontPaint is 3, so the fill is 0.3 and
        // the next upgrade text reads LEVEL 30. At level 20, frontPaint is 0 and the fill becomes
        // 0.1 * 2 = 0.2.
        int multi = Mathf.FloorToInt(tempProductLevel / (float)tempProductFactor);
        int frontPaint = tempProductLevel - (tempProductFactor * multi);

        float amount = (1f / tempProductFactor);

        if (frontPaint != 0)
        {
           frontBar.fillAmount = amount * frontPaint;
        }
        else
        {
            frontBar.fillAmount = amount * multi;
        }

        backBar.fillAmount = amount * (frontPaint + 1 + pBack);
        backBar.fillAmount = 0;

        string nextLevelString = I2.Loc.LocalizationManager.GetTranslation("LEVEL");

        nextUpgradeText.text = nextLevelString + " "+ ((multi + 1) * Singleton<ValueLibrary>.Instance.mallLibrary.productLevelStetchFactor);

      


        // A level on a block boundary, above zero and below the cap, turns the panel into the mega
        // upgrade offer. It swaps the bar and cash button for images and the coin button, enables
        // super cash if needed, and starts a research timer if none is loaded. Level 0 and the max
        // level take the bar branch.
        if (frontPaint == 0 && _floor.productLevel > 0 && _floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels)
        {
            SetMegaUpgradeImages(_floor.megaUpgrade);
             coinContainer.gameObject.SetActive(true);
             cashContainer.gameObject.SetActive(false);
            Singleton<FloorManager>.Instance.UpdateMegaCoins();

            barContainer.SetActive(false);

            
            if (!SingletonPermanent<GameManager>.Instance.superCashEnabled)
            {
                Singleton<GuiManager>.Instance.EnableSuperCash();
            }


            // The IsLoaded check stops a reopened panel from restarting a timer that is already
            // loaded.
            if (!_floor.productButton.upgradeTimer.IsLoaded)
            {
                _floor.productButton.InitTimer();
                _floor.productButton.upgradeTimer.SetTime();
            }



        }
        else
        {
            barContainer.SetActive(true);
            coinContainer.gameObject.SetActive(false);
            cashContainer.gameObject.SetActive(true);
        }


    }




    /// <summary>
    /// While a timer is loaded, this rewrites the research time each frame from _timeLeft, read as
    /// minutes, and shows zero once the timer has stopped. It also replaces the skip text set in
    /// UpdateButtons with productButton.coinCost.
    /// </summary>
    void Update()
    {
        if (_floor.productButton.upgradeTimer.IsLoaded)
        {

            if (_floor.productButton.upgradeTimer.IsRunning)
            {
                string time = I2.Loc.LocalizationManager.GetTranslation("RESEARCHTIME");
                researchTimeText.text = time +": " + ToolCollection.ToReadableString(System.TimeSpan.FromMinutes(_floor.productButton.upgradeTimer._timeLeft));

                string skipText = I2.Loc.LocalizationManager.GetTranslation("SKIP");
                buttonActiveTextCoins.text = "<sprite=1>" + _floor.productButton.coinCost + "<br>" + skipText;
                
            }
            else
            {
                string time = I2.Loc.LocalizationManager.GetTranslation("RESEARCHTIME");
                researchTimeText.text = time+": " + ToolCollection.ToReadableString(System.TimeSpan.FromMinutes(0));

                string skipText = I2.Loc.LocalizationManager.GetTranslation("SKIP");
                buttonActiveTextCoins.text = "<sprite=1>" + _floor.productButton.coinCost + "<br>" + skipText;

            }

        }
    }

    public void UpdateButtons()
    {


        // At max level the bar and cash view is shown here, and SetBar's else branch keeps it.
        if (_floor.productLevel >= Singleton<FloorManager>.Instance.maxProductLevels)
        {
            
            barContainer.SetActive(true);
            coinContainer.gameObject.SetActive(false);
            cashContainer.gameObject.SetActive(true);
        }
        


        // This cost is shown on the skip button below until Update replaces it while a timer is
        // loaded.
        int coinCost = Singleton<ValueLibrary>.Instance.GetProductMegaUpgrade(_floor.productLevel, _floor.productNumber);


        if (_floor.productLevel >= Singleton<FloorManager>.Instance.maxProductLevels)
        {
            levelText.text = "LEVEL MAX";
            nextUpgradeText.gameObject.SetActive(false);
            nextUpgradeTextInfo.gameObject.SetActive(false);
            barContainer.SetActive(true);
        }
        else
        {
            barContainer.SetActive(false);

            
            nextUpgradeText.gameObject.SetActive(true);
            nextUpgradeTextInfo.gameObject.SetActive(true);


            string levelString = I2.Loc.LocalizationManager.GetTranslation("LEVEL");
            levelText.text = levelString +" "+ _floor.productLevel;

            switch (_floor.megaUpgrade)
            {


                case 0:
                    levelText.text += " (" + I2.Loc.LocalizationManager.GetTranslation("BASIC") + ")";
                    break;
                case 1:
                    levelText.text += " (" + I2.Loc.LocalizationManager.GetTranslation("BRONZE") + ")";
                    break;
                case 2:
                    levelText.text += " (" + I2.Loc.LocalizationManager.GetTranslation("SILVER") + ")";
                    break;
                case 3:
                    levelText.text += " (" + I2.Loc.LocalizationManager.GetTranslation("GOLD") + ")";
                    break;
                case 4:
                    levelText.text += " (" + I2.Loc.LocalizationManager.GetTranslation("DIAMOND") + ")";
                    break;
                default:
                    break;

            }
        }

     
     
        costText.text = "<sprite=0>" + _floor.currentPrice.GetNumberString();
        if(_floor.productLevel < Singleton<FloorManager>.Instance.maxProductLevels) 
        {
            // The gain is the price at the next level minus the current price. For example, a
            // product selling for 100 that would sell for 120 at the next level shows +20.
            BigMoney priceGain = Singleton<ValueLibrary>.Instance.GetProductCost(_floor.productLevel + 1, _floor.productNumber, _floor.megaUpgrade);
            priceGain.Sub(_floor.currentPrice);
           
            levelUpAddText.text = "+<sprite=0>"+priceGain.GetNumberString();

        }
        else
        {
            levelUpAddText.text = "MAX";
        }

    
        


        // The active and disabled buttons differ only in whether the level cost is affordable; at
        // max level both are hidden.
        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(_floor.productLevelCost))
        {
            buttonActive.SetActive(true);
            buttonDisabled.SetActive(false);
        }
        else
        {
            buttonActive.SetActive(false);
            buttonDisabled.SetActive(true);
        }


        if(_floor.productLevel >= Singleton<FloorManager>.Instance.maxProductLevels)
        {
            buttonActive.SetActive(false);
            buttonDisabled.SetActive(false);
        }

        string levelUpstring = I2.Loc.LocalizationManager.GetTranslation("LEVELUP");
        // Both buttons carry the same cost text.
        buttonActiveText.text = "<sprite=0>" + _floor.productLevelCost.GetNumberString() + "<br>" + levelUpstring;
        buttonDisabledText.text = buttonActiveText.text;

        string skipText = I2.Loc.LocalizationManager.GetTranslation("SKIP");
        buttonActiveTextCoins.text = "<sprite=1>" + coinCost + "<br>" + skipText;

        // This call must stay after the container changes above, because SetBar sets the final
        // visibility of the bar, coin and cash containers.
        SetBar(_floor.productLevel, 1);


        // productName is used as the localization key.
        productText.text = I2.Loc.LocalizationManager.GetTranslation(Singleton<ContentManager>.Instance.productSegments[_floor.segmentID].myProducts[_floor.productID].productName);

    }

    /// <summary>
    /// Handler for FloorManager.MoneyUpdated, so affordability is redrawn whenever money changes.
    /// </summary>
    public void OnMoneyUpdate()
    {
        UpdateButtons();
    }
}
