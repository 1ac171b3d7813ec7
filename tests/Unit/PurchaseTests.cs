using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    // The managers a purchase reaches: GameManager, SaveGameManager (mega coins) and PurchaseManager (the store).
    static PurchaseManager Shop()
    {
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("purchase").FullName;
        Engine.Reset();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
        PurchaseManager tShop = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        Assert.True(tShop.purchaseAvailable);
        return tShop;
    }

    [Fact]
    public void UnpaidPurchaseGivesNothing()
    {
        PurchaseManager tShop = Shop();
        int tCalls = 0;
        tShop.BuyMega3(() => tCalls++);
        tShop.BuyLive(() => tCalls++);
        tShop.BuyStarterPack(() => tCalls++);

        Assert.Equal(0, tCalls);
        Assert.Equal(0, SaveGameManager.Instance.generalSettings.megaCash);
        GameManager.Instance.LoadPremium();
        Assert.False(GameManager.Instance.premiumLive || GameManager.Instance.starterPack);
        Assert.NotEmpty(tShop.GetMega3Price());
    }

    [Fact]
    public void PaidPurchaseGivesItsCoinsOnce()
    {
        PurchaseManager tShop = Shop();
        int tCalls = 0;
        StoreStandIn.PayNextPurchase = true;
        // One payment flag, two buys: only the first is paid, so there is one callback and the
        // coins are granted once.
        tShop.BuyMega2(() => tCalls++);
        tShop.BuyMega2(() => tCalls++);

        Assert.Equal(1, tCalls);
        Assert.Equal(tShop.megacoins2Amount, SaveGameManager.Instance.generalSettings.megaCash);
        Assert.Contains("\"megaCash\":" + tShop.megacoins2Amount, PlayerPrefs.GetString("GeneralSettings"));

        StoreStandIn.PayNextPurchase = true;
        tShop.BuyIdle(() => tCalls++);
        // Premium is cleared in memory; LoadPremium must then restore the idle premium from the
        // save, while live stays off.
        GameManager.Instance.premiumIdle = false;
        GameManager.Instance.LoadPremium();
        Assert.True(GameManager.Instance.premiumIdle);
        Assert.False(GameManager.Instance.premiumLive);
    }
}
