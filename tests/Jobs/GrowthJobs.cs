/*
 * Drives the game end to end through the Play harness: each test starts it, sends commands such as
 * "click", "wait", "key" and "show" to Play.Do, and asserts on the text Play.Do returns or on
 * singleton state such as megaCash and the floor list. Most tests begin with FromSave, which
 * starts the game, writes a mall save into PlayerPrefs and waits past the start screen, so a test
 * can open at any floor count and cash amount. Offline time is faked by writing DateTime.ToBinary
 * timestamps hours in the past into PlayerPrefs before Play.Start(true) runs the game again. Ad
 * and store results are steered by the IDLESHOP_ADS_FAIL variable and the static flags
 * RewardBasedVideoAd.FailLoads and StoreStandIn.PayNextPurchase; this is state shared across
 * tests, and the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;
using Xunit;

// New floors, boosters, shop, idle income, save and resume, malls, prestige.
public class GrowthJobs
{
    // A player whose mall 1 has pFloors floors (as SaveGameManager saves it) and pMoney cash.
    static void FromSave(int pFloors, string pMoney = "1e30", bool pAdsFail = false)
    {
        // The ad-failure variable is set only around Play.Start and cleared right after, so a
        // later Play.Start does not inherit it.
        Environment.SetEnvironmentVariable("IDLESHOP_ADS_FAIL", pAdsFail ? "1" : null);
        Play.Start();
        Environment.SetEnvironmentVariable("IDLESHOP_ADS_FAIL", null);
        // Product and customer lists start empty, and the cash is kept as a string; the default
        // "1e30" is large enough for every cash purchase these tests make.
        SaveGameManager.Mall tMall = new SaveGameManager.Mall { allFloors = new List<SaveGameManager.Mall.Floor>(), productsUnlocked = new List<SaveGameManager.Mall.PseudoDictionaryEntry>(), customersUnlocked = new List<int>(), currentMoney = pMoney, elevatorLevel = 1 };
        for (int i = 0; i < pFloors; i++)
        {
            // Products cycle 0 to 3 and the segment rises every four floors: for i = 5 this gives
            // productID 1 and segmentID 1.
            tMall.allFloors.Add(new SaveGameManager.Mall.Floor { floorNumber = i, productID = i % 4, segmentID = i / 4, cashierLevel = 1, stockLevel = 1, productLevel = 1 });
        }
        PlayerPrefs.SetString("Mall", JsonUtility.ToJson(tMall));
        PlayerPrefs.SetString("TutorialFinished", "true");
        // The save is written after Play.Start, and these waits and the AcceptAndContinue click
        // come before any test command.
        Play.Do("wait 3", "click AcceptAndContinue", "wait 8");
    }

    /// <summary>
    /// Reads and writes megaCash directly, so a test can set a mega-coin balance without buying
    /// one.
    /// </summary>
    static int Coins
    {
        get { return Singleton<SaveGameManager>.Instance.generalSettings.megaCash; }
        set { Singleton<SaveGameManager>.Instance.generalSettings.megaCash = value; }
    }

    /// <summary>
    /// Builds a new BigMoney from the string form of currentMoney; callers parse it with
    /// double.Parse to compare amounts.
    /// </summary>
    static BigMoney Cash
    {
        get { BigMoney tCash = new BigMoney(); tCash.CreateFromString(Singleton<FloorManager>.Instance.currentMoney.GetString()); return tCash; }
    }

    /// <summary>
    /// With 100 mega coins the purchase leaves 93, so the fourth floor costs 7 coins here; with 1
    /// coin the shop opens instead.
    /// </summary>
    [Fact]
    public void NewFloorForCashOrMegaCoins()
    {
        FromSave(2);
        Play.Do("click BuyFloor", "wait 2");
        Assert.Contains("TotalFloorText: 3/20", Play.Do("show GroundFloor"));
        Assert.Contains("New product unlocked", Play.Do("show Notifications"));
        Assert.Contains("NEW BOOSTER", Play.Do("show NewFloor"));
        Coins = 1;
        Play.Do("click CancelNotification", "click BuyFloorCoins");
        Assert.Contains("Canvas/PopUpShop/Title", Play.Do("show PopUpShop"));
        Coins = 100;
        Play.Do("click RemovePopUps", "click BuyFloorCoins", "wait 2");
        Assert.Contains("TotalFloorText: 4/20", Play.Do("show GroundFloor"));
        Assert.Equal(93, Coins);
    }

    [Fact]
    public void BoostersForAnAdOrMegaCoins()
    {
        // Starts with no cash and with ads failing, so the first double-warp request shows no
        // SpeedIcon even after 16 seconds.
        FromSave(3, "0", true);
        Play.Do("click DoublePopUp", "click SetDoubleWarpButton", "wait 16");
        Assert.DoesNotContain("SpeedIcon", Play.Do("show Hud"));
        RewardBasedVideoAd.FailLoads = false;
        Play.Do("click RemovePopUps", "click DoublePopUp", "click SetDoubleWarpButton", "wait 2");
        Assert.Contains("MultiText: x2", Play.Do("show SpeedIcon"));
        Coins = 10;
        Play.Do("click RemovePopUps", "click DoublePopUp");
        // While the x2 booster runs, the mega-coin time warp button is not offered, and Play.Do
        // answers "no button".
        Assert.Equal("no button SetTimeWarpMega", Play.Do("click SetTimeWarpMega"));
        // Moving the stored booster start back one hour lets the x2 booster count as over, so the
        // mega-coin boosters can be bought below.
        BoosterTime tRunning = JsonUtility.FromJson<BoosterTime>(PlayerPrefs.GetString("BOOSTERTIME"));
        tRunning.timestamp = DateTime.Now.AddHours(-1).ToBinary().ToString();
        PlayerPrefs.SetString("BOOSTERTIME", JsonUtility.ToJson(tRunning));
        Play.Do("click RemovePopUps", "wait 2");
        foreach (string tBooster in new[] { "SetTimeWarpMega", "SetSpinnerCoins", "ActivateElevatorBurn", "SetJoker" })
        {
            Play.Do("click DoublePopUp", "click " + tBooster, "wait 1");
        }
        string tHud = Play.Do("show Hud");
        Assert.Contains("SpeedIcon/MultiText: x4", tHud);
        Assert.Contains("BonusIcon/TimeText", tHud);
        Assert.Contains("ElevatorIcon/TimeText", tHud);
        Assert.Contains("JokerBooster", Play.Do("show Notifications"));
        // The four boosters took 8 of the 10 coins, and the speed booster sets stepLength to 4,
        // matching the x4 shown in the Hud.
        Assert.Equal(2, Coins);
        Assert.Equal(4, Singleton<FloorManager>.Instance.stepLength);
        // With 2 coins left, a second joker sends the player to the shop.
        Play.Do("click DoublePopUp", "click SetJoker");
        Assert.Contains("Canvas/PopUpShop/Title", Play.Do("show PopUpShop"));
    }

    [Fact]
    public void ShopCoinsStarterPackAndBilling()
    {
        FromSave(3);
        Play.Do("click ShopPopUp", "click GetFreeMegaCoins", "click GetFreeMegaCoinsVideo", "wait 2");
        string tShop = Play.Do("show PopUpShop");
        Assert.Contains("MegaCoinsFreeTime: Free in", tShop);
        Assert.Contains("MegaCoinsVideoTime: Wait", tShop);
        Assert.Contains("StarterTimeLeftText: Available for", tShop);
        // Without PayNextPurchase the starter pack and BuyMega1 clicks do not change the balance;
        // the flag is set again before each of the two paid clicks, which together raise the
        // balance from 7 to 47.
        Play.Do("click BuyStarterPack", "click BuyMega1");
        Assert.Equal(7, Coins);
        StoreStandIn.PayNextPurchase = true;
        Play.Do("click BuyMega1");
        StoreStandIn.PayNextPurchase = true;
        Play.Do("click BuyStarterPack", "click RemovePopUps", "click ShopPopUpCash");
        Assert.Equal(47, Coins);
        Assert.DoesNotContain("BuySell", Play.Do("show PopUpShop"));
        // Console output is captured so the restore message can be checked; the old writer is put
        // back before the assertion.
        StringWriter tOut = new StringWriter();
        TextWriter tConsole = Console.Out;
        Console.SetOut(tOut);
        Play.Do("click RemovePopUps", "click SettingsPopUp", "click RestorePurchases");
        Console.SetOut(tConsole);
        Assert.Contains("Restore purchases: done", tOut.ToString());
        // Backdating the last free-coin claim by 5 hours lets the restarted shop offer free coins
        // again.
        PlayerPrefs.SetString("megaCoinsTimeFree", DateTime.Now.AddHours(-5).ToBinary().ToString());
        Play.Start(true);
        Play.Do("wait 11", "click ShopPopUp");
        Assert.Contains("GetFreeMegaCoins/MegaCoinsFreeCountText: MC 2", Play.Do("show PopUpShop"));
    }

    // Quits by the quit pop-up, comes back 2 h later and takes the idle cash with pButton (pTimes the idle cash).
    static void ReturnAndCollect(string pButton, double pTimes, params string[] pThen)
    {
        Play.Do("key escape", "click QuitGame");
        PlayerPrefs.SetString("lastTime", DateTime.Now.AddHours(-2).ToBinary().ToString());
        Play.Start(true);
        Assert.Contains("Time offline: 2h", Play.Do("wait 11", "show PopUpIdle"));
        BigMoney tIdle = UnityEngine.Object.FindObjectOfType<PopUpIdle>()._idleBigMoney;
        // Expected cash is the current cash plus pTimes times the idle amount; the range allows up
        // to half the idle amount more. For cash 100, idle 50 and pTimes 2, the result must fall
        // between 200 and 225.
        double tBefore = double.Parse(Cash.GetString()) + double.Parse(tIdle.GetString()) * pTimes;
        Play.Do(pButton);
        Play.Do(pThen);
        Assert.InRange(double.Parse(Cash.GetString()), tBefore, tBefore + double.Parse(tIdle.GetString()) / 2);
    }

    [Fact]
    public void IdleIncomeOnReturn()
    {
        FromSave(3, "0");
        ReturnAndCollect("click Collect", 1);
        ReturnAndCollect("click CollectDouble", 2, "wait 1", "click ReturnDouble");
        // CollectTriple is checked against four times the idle amount.
        ReturnAndCollect("click CollectTriple", 4, "click ReturnDouble");
        // None of the three collections spent mega coins.
        Assert.Equal(0, Coins);
        Play.Do("key escape", "click QuitGame");
        PlayerPrefs.SetString("lastTime", DateTime.Now.AddHours(-2).ToBinary().ToString());
        // With ads failing, neither CollectTriple nor CollectDouble ends the pop-up: after 16
        // seconds its normal Collect view is still shown.
        Environment.SetEnvironmentVariable("IDLESHOP_ADS_FAIL", "1");
        Play.Start(true);
        Environment.SetEnvironmentVariable("IDLESHOP_ADS_FAIL", null);
        Play.Do("wait 11", "click CollectTriple", "click CollectDouble", "wait 16");
        Assert.Contains("NormalPopUp/Collect", Play.Do("show PopUpIdle"));

        // A speed booster that ran out before the quit: no speed bonus, nothing taken off.
        Play.Do("click Collect", "key escape", "click QuitGame");
        PlayerPrefs.SetString("lastTime", DateTime.Now.AddHours(-2).ToBinary().ToString());
        PlayerPrefs.SetString("BOOSTERTIME", JsonUtility.ToJson(new BoosterTime { timestamp = DateTime.Now.AddHours(-3).ToBinary().ToString(), duration = 5, factor = 2 }));
        Play.Start(true);
        Assert.Contains("Speed bonus: $0", Play.Do("wait 11", "show PopUpIdle"));
    }

    [Fact]
    public void SaveAndResume()
    {
        // 1000 cash and 20 coins give enough for the purchases below, and the changes are all
        // checked after the restart.
        FromSave(3, "1000");
        Coins = 20;
        Play.Do("click BuyFloor", "click CashierSign 2", "click LevelUp", "click RemovePopUps", "click DoublePopUp", "click ActivateElevatorBurn", "click ShopPopUp", "click GetFreeMegaCoins", "click RemovePopUps");
        double tCash = double.Parse(Cash.GetString());
        Play.Do("key escape", "click QuitGame");
        SaveGameManager.Mall tSaved = JsonUtility.FromJson<SaveGameManager.Mall>(PlayerPrefs.GetString("Mall"));
        SaveGameManager.Mall.Floor tSecond = tSaved.allFloors[1];
        // Changing the saved product of the second floor and writing the list back into
        // PlayerPrefs lets the productID 3 assertion show that the restart loaded the save.
        tSecond.productID = 3;
        tSaved.allFloors[1] = tSecond;
        PlayerPrefs.SetString("Mall", JsonUtility.ToJson(tSaved));
        Play.Start(true);
        Play.Do("wait 11");
        Assert.Contains("TotalFloorText: 4/20", Play.Do("show GroundFloor"));
        Assert.Equal(3, Singleton<FloorManager>.Instance.allFloors[1].productID);
        Assert.Contains("levelText: Level 2", Play.Do("show ButtonContainer"));
        // Cash may have grown by up to 100 between the quit and the check.
        Assert.InRange(double.Parse(Cash.GetString()), tCash, tCash + 100);
        // After the purchases above, 19 of the 20 coins remain once the game resumes.
        Assert.Equal(19, Coins);
        string tHud = Play.Do("show Hud");
        // The elevator booster bought before the quit is still counting down after the restart.
        Assert.Contains("ElevatorIcon/TimeText: 01:", tHud);
        Assert.Contains("ShopWaitTime: MC  Free in", tHud);
    }

    [Fact]
    public void MallTwoOpensAndSwitchBack()
    {
        // Seven floors are too few for mall 2; the eighth floor, bought below, unlocks it.
        FromSave(7);
        Play.Do("click MallSelectPopUp");
        Assert.Contains("Build more floors in mall 1 first", Play.Do("show MiniPopUpMall2"));
        Play.Do("click RemovePopUps", "click BuyFloor", "wait 1");
        Assert.Contains("A new mall is available", Play.Do("show Notifications"));
        Play.Do("click CancelNotification", "click DoublePopUp", "click SetDoubleWarpButton", "wait 2");
        Play.Do("click MallSelectPopUp", "click Mall2/SelectMall", "wait 3");
        string tGround = Play.Do("show GroundFloor");
        Assert.Contains("MallSign: Mall 2", tGround);
        Assert.Contains("TotalFloorText: 1/20", tGround);
        Assert.True(SingletonPermanent<GameManager>.Instance.mainAppStartFired);
        // Backdating lastTime before switching back makes the return to mall 1 show the idle
        // pop-up, with its 8 floors kept.
        PlayerPrefs.SetString("lastTime", DateTime.Now.AddHours(-2).ToBinary().ToString());
        Play.Do("click MallSelectPopUp", "click Mall1/SelectMall", "wait 3");
        Assert.Contains("TotalFloorText: 8/20", Play.Do("show GroundFloor"));
        Assert.Contains("Time offline: 2h", Play.Do("show PopUpIdle"));
    }

    [Fact]
    public void TwentyFloorsAtMostThenPrestige()
    {
        // From 19 floors one purchase reaches the 20-floor top, after which BuyFloor is gone;
        // prestige then resets to 1 floor and shows the new first-floor price.
        FromSave(19);
        Play.Do("click BuyFloor", "wait 1");
        Assert.Contains("top floor of this mall", Play.Do("show Notifications"));
        Assert.DoesNotContain("BuyFloor", Play.Do("show ButtonContainer"));
        Play.Do("click CancelNotification", "click PrestigePopUp", "click PrestigeReset", "wait 3");
        string tGround = Play.Do("show GroundFloor");
        Assert.Contains("TotalFloorText: 1/20", tGround);
        Assert.Contains("PrestigeNumber: 1", tGround);
        Assert.Contains("NewFloorCost: $90", Play.Do("show BuyFloor"));
    }
}
