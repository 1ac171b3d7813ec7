// The game's own in-app purchases, on Unity IAP: the shop's products, their store
// prices, and each purchase's reward (mega coins saved, premium flags recorded for GameManager.LoadPremium). Kept
// across scenes.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// As the IStoreListener, Unity IAP calls OnInitialized, OnInitializeFailed, ProcessPurchase and
/// OnPurchaseFailed on this object.
/// </summary>
public class PurchaseManager : SingletonPermanent<PurchaseManager>, IStoreListener
{
    const string premiumLiveID = "premium_live";
    const string premiumIdleID = "premium_idle";
    const string starterPackID = "starter_pack";
    const string megaCoinsID = "megacoins_";

    /// <summary>
    /// False until OnInitialized runs. Buy, GetPrice and RestorePurchases do nothing while it is
    /// false; GetPrice returns "-" instead.
    /// </summary>
    public bool purchaseAvailable;
    /// <summary>
    /// Coins per pack. GetMegaCoinsAmount maps pack 1 to megacoins1Amount, and so on up to pack 6.
    /// </summary>
    public int megacoins1Amount = 30;
    public int megacoins2Amount = 80;
    public int megacoins3Amount = 180;
    public int megacoins4Amount = 400;
    public int megacoins5Amount = 900;
    public int megacoins6Amount = 2000;

    private IStoreController _storeController;
    private IExtensionProvider _storeExtensions;
    /// <summary>
    /// Holds one pending buyer only. A second Buy before the first finishes replaces it, and
    /// ProcessPurchase then calls the newer callback.
    /// </summary>
    private Action _callBack;

    public override void Awake()
    {
        base.Awake();
        // A duplicate stops here, so products are registered and IAP is initialized once.
        if (instance != this)
        {
            return;
        }

        ConfigurationBuilder tBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        tBuilder.AddProduct(premiumLiveID, ProductType.NonConsumable);
        tBuilder.AddProduct(premiumIdleID, ProductType.NonConsumable);
        tBuilder.AddProduct(starterPackID, ProductType.NonConsumable);
        // Registers megacoins_1 to megacoins_6 as consumables. The Buy and price methods build
        // their ids the same way.
        for (int i = 1; i <= 6; i++)
        {
            tBuilder.AddProduct(megaCoinsID + i, ProductType.Consumable);
        }
        // This runs asynchronously; the answer comes later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, tBuilder);
    }

    public void OnInitialized(IStoreController pController, IExtensionProvider pExtensions)
    {
        _storeController = pController;
        _storeExtensions = pExtensions;
        purchaseAvailable = true;
    }

    public void OnInitializeFailed(InitializationFailureReason pError)
    {
        purchaseAvailable = false;
        Debug.Log("Purchasing not available: " + pError);
    }

    // A paid purchase: gives what the product gives, then calls the buyer's callback.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs pArgs)
    {
        string tID = pArgs.purchasedProduct.definition.id;
        switch (tID)
        {
            case premiumLiveID:
                SetPremium(GameManager.PREMIUMLIVEKEY);
                break;
            case premiumIdleID:
                SetPremium(GameManager.PREMIUMIDLEKEY);
                break;
            case starterPackID:
                SetPremium(GameManager.STARTERPACKKEY);
                break;
            default:
                // Any id that is not one of the three premiums is taken to be "megacoins_N".
                // Example: "megacoins_3" parses to 3, which gives megacoins3Amount, 180.
                AddMegaCoins(GetMegaCoinsAmount(int.Parse(tID.Substring(megaCoinsID.Length))));
                break;
        }

        // The field is cleared before the callback runs, so a Buy started from inside the callback
        // keeps its own callback.
        Action tCallBack = _callBack;
        _callBack = null;
        if (tCallBack != null)
        {
            tCallBack();
        }
        // The reward has already been granted and saved by this point, so the transaction is
        // reported to IAP as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product pProduct, PurchaseFailureReason pReason)
    {
        // A failed purchase drops the pending callback, so the buyer is never called.
        _callBack = null;
        Debug.Log("Purchase failed: " + (pProduct != null ? pProduct.definition.id : "?") + " " + pReason);
    }

    public string GetLivePrice()
    {
        return GetPrice(premiumLiveID);
    }

    public string GetIdlePrice()
    {
        return GetPrice(premiumIdleID);
    }

    public string GetStarterPackPrice()
    {
        return GetPrice(starterPackID);
    }

    public string GetMega1Price()
    {
        return GetPrice(megaCoinsID + 1);
    }

    public string GetMega2Price()
    {
        return GetPrice(megaCoinsID + 2);
    }

    public string GetMega3Price()
    {
        return GetPrice(megaCoinsID + 3);
    }

    public string GetMega4Price()
    {
        return GetPrice(megaCoinsID + 4);
    }

    public string GetMega5Price()
    {
        return GetPrice(megaCoinsID + 5);
    }

    public string GetMega6Price()
    {
        return GetPrice(megaCoinsID + 6);
    }

    public void BuyLive(Action pCallBack)
    {
        Buy(premiumLiveID, pCallBack);
    }

    public void BuyIdle(Action pCallBack)
    {
        Buy(premiumIdleID, pCallBack);
    }

    // The starter pack's 10 mega coins are added by the shop's callback.
    public void BuyStarterPack(Action pCallBack)
    {
        Buy(starterPackID, pCallBack);
    }

    public void BuyMega1(Action pCallBack)
    {
        Buy(megaCoinsID + 1, pCallBack);
    }

    public void BuyMega2(Action pCallBack)
    {
        Buy(megaCoinsID + 2, pCallBack);
    }

    public void BuyMega3(Action pCallBack)
    {
        Buy(megaCoinsID + 3, pCallBack);
    }

    public void BuyMega4(Action pCallBack)
    {
        Buy(megaCoinsID + 4, pCallBack);
    }

    public void BuyMega5(Action pCallBack)
    {
        Buy(megaCoinsID + 5, pCallBack);
    }

    public void BuyMega6(Action pCallBack)
    {
        Buy(megaCoinsID + 6, pCallBack);
    }

    public void RestorePurchases()
    {
        if (!purchaseAvailable)
        {
            return;
        }
        // The restore result is only logged. What gets restored goes through ProcessPurchase,
        // which records the premium flags.
        _storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(tResult =>
        {
            Debug.Log("Restore purchases: " + (tResult ? "done" : "failed"));
        });
    }

    private void Buy(string pID, Action pCallBack)
    {
        if (!purchaseAvailable)
        {
            return;
        }
        // Stored before the purchase starts, so ProcessPurchase finds it when the store answers.
        _callBack = pCallBack;
        _storeController.InitiatePurchase(pID);
    }

    private string GetPrice(string pID)
    {
        if (!purchaseAvailable)
        {
            return "-";
        }
        return _storeController.products.WithID(pID).metadata.localizedPriceString;
    }

    private int GetMegaCoinsAmount(int pPack)
    {
        int[] tAmounts = { megacoins1Amount, megacoins2Amount, megacoins3Amount, megacoins4Amount, megacoins5Amount, megacoins6Amount };
        // pPack starts at 1, so pack 1 is index 0.
        return tAmounts[pPack - 1];
    }

    private void AddMegaCoins(int pAmount)
    {
        Singleton<SaveGameManager>.Instance.generalSettings.megaCash += pAmount;
        // Saved right away, so the bought coins are kept even if the game closes before the next
        // save.
        Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
    }

    private void SetPremium(string pKey)
    {
        PlayerPrefs.SetInt(pKey, 1);
        PlayerPrefs.Save();
        // Reloads the flags, so a starter pack turns on both premiums at once.
        SingletonPermanent<GameManager>.Instance.LoadPremium();
    }
}
