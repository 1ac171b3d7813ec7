/*
 * Plays whole sessions the way the Play helper drives them: each test starts the program, clicks
 * and waits through typed commands, and reads back the text that "show" prints, then checks that
 * text or the live FloorManager and its first floor. Play.Start(true) reuses the data folder so
 * the next start resumes the save, while a plain Play.Start begins a new player. The speed buttons
 * make a short wait earn enough cash to reach the upgrade pop-ups. Floor0 and Cash read the
 * running managers directly, so they hold only after a mall scene has loaded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start, the tutorial, the running mall and the upgrade pop-ups.
public class StartAndUpgradeJobs
{
    /// <summary>
    /// First floor in the FloorManager's list, looked up on every read so a restarted program's new
    /// manager is used.
    /// </summary>
    static FloorBase Floor0
    {
        get { return Singleton<FloorManager>.Instance.allFloors[0]; }
    }

    [Fact]
    public void StartConsentLoginAndMall()
    {
        Play.Start();
        // Before any wait, the intro text is what the screen shows.
        Assert.Contains("CyneRa Games presents", Play.Do("show"));
        // Standard output is captured only around the privacy click, where the link opening is
        // printed, and is restored before the next commands run.
        StringWriter tOut = new StringWriter();
        TextWriter tConsole = Console.Out;
        Console.SetOut(tOut);
        Play.Do("wait 3", "click OpenPrivacyLink");
        Console.SetOut(tConsole);
        Assert.Contains("[OpenURL] https://www.cynera.com/privacy", tOut.ToString());
        Assert.Contains("Mall 1", Play.Do("click AcceptAndContinue", "wait 8", "show GroundFloor/MallSign"));
        // Same data folder: the consent accepted above is saved, so the resumed start reaches the
        // mall through waits alone, with no consent click.
        Play.Start(true);
        Assert.Contains("Mall 1", Play.Do("wait 11", "show GroundFloor/MallSign"));
        // A fresh folder again, so the consent shows; declining it asks the engine to quit.
        Play.Start();
        Play.Do("wait 3", "click Decline");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LoginRefusedShowsUnableThenRetry()
    {
        Play.Start();
        // With the login offline, the mall cannot load and the logo canvas shows the failure text;
        // going back online before Retry lets the same session reach the mall.
        PlayFab.PlayFabClientAPI.Offline = true;
        Assert.Contains("Unable to connect", Play.Do("wait 3", "click AcceptAndContinue", "wait 8", "show LogoCanvas"));
        PlayFab.PlayFabClientAPI.Offline = false;
        Assert.Contains("Mall 1", Play.Do("click Retry", "wait 8", "show GroundFloor/MallSign"));
    }

    [Fact]
    public void TutorialOpensTheMallHiresAndLeadsToTheUpgrades()
    {
        Play.ToMall();
        Assert.Contains("Welcome", Play.Do("show TutorialPanel"));
        // Two tutorial pages, then opening the mall; the wait lets the first customers come in.
        Play.Do("click TutorialNext", "click TutorialNext", "click OpenMallButton", "wait 15");
        // Each of the three rounds hires through both tutorial buttons and leaves time for the
        // helpers to work. After them, the tutorial is stored as finished and both the cashier and
        // the elevator man are hired.
        for (int i = 0; i < 3; i++)
        {
            Play.Do("click TutorialCashierButton", "wait 8", "click TutorialDeliveryButton", "wait 12");
        }
        Assert.True(PlayerPrefs.HasKey("TutorialFinished"));
        Assert.True(Singleton<FloorManager>.Instance.hasCashier && Singleton<FloorManager>.Instance.hasElevatorMan);
        Assert.DoesNotContain("Tutorial", Play.Do("show Canvas/ButtonContainer"));
        // At SetSpeed25, the 30 seconds earn the cash that the product step of the tutorial needs.
        Assert.Contains("Raise your product", Play.Do("click SetSpeed25", "wait 30", "click ProductButton", "show TutorialPanel"));
        Play.Do("click TutorialNext", "click RemovePopUps", "click ShelfButton", "click RemovePopUps", "wait 1");
        Assert.Contains("The elevator brings", Play.Do("click ElevatorButton", "show TutorialPanel"));
        Play.Do("click TutorialNext", "click TutorialNext", "click RemovePopUps");
        Assert.Contains("Title: Cashier", Play.Do("click CashierSign", "show PopUpCashier"));
        Assert.Contains("Build a new floor", Play.Do("click RemovePopUps", "wait 1", "show TutorialPanel"));
    }

    [Fact]
    public void MallSellsRestocksWithinCapacityAndAngryCustomersLeave()
    {
        // ToMall(true) skips the tutorial, so the mall runs on its own from the start.
        Play.ToMall(true);
        bool tQueue = false, tAngry = false;
        // Forty one-second steps. The queue and angry flags are OR-ed over all steps, while the
        // capacity rules must hold at every step: product on the shelf never above the stock
        // level, elevator load never above its level.
        for (int i = 0; i < 40; i++)
        {
            Play.Do("wait 1");
            tQueue |= Floor0.customersInQueue.Count > 0;
            tAngry |= UnityEngine.Object.FindObjectsOfType<CustomerBase>().Any(c => c.moodAngry.activeSelf);
            Assert.True(Floor0.productQuantity <= Floor0.stockLevel);
            Assert.True(Singleton<FloorManager>.Instance.elevatorCapacity <= Singleton<FloorManager>.Instance.elevatorLevel);
        }
        Assert.True(tQueue && tAngry);
        Assert.Contains("IdleMoney: $288", Play.Do("show Hud/IdleMoney"));
        double tStart = Cash;
        Play.Do("wait 10");
        double tNormal = Cash - tStart;
        Play.Do("click SetSpeed25", "wait 10");
        // Worked check: if 10 s at normal speed earn tNormal, then Cash - tStart - tNormal is what
        // the 10 s at SetSpeed25 earned alone, and it must exceed ten times tNormal.
        Assert.True(tNormal > 0 && Cash - tStart - tNormal > 10 * tNormal);
        // The HUD must show the same short form that GetNumberString gives for the manager's
        // money.
        Assert.Contains(Singleton<FloorManager>.Instance.currentMoney.GetNumberString(), Play.Do("show Hud/CurrentCash"));
        // Resumed, x100 switched on just as the elevator comes back before the truck has driven off: the mall plays on.
        Play.Do("click SetSpeed1", "key escape", "click QuitGame");
        // The save was written by quitting at normal speed; the waits of 11 and 16 seconds set the
        // moment the speed is switched, and the only check is that cash still grows after it.
        Play.Start(true);
        Play.Do("wait 11", "wait 16");
        tStart = Cash;
        Play.Do("click SetSpeed25", "wait 10");
        Assert.True(Cash > tStart);
    }

    [Fact]
    public void CashierPopUpLevelsByOneFiveOrMax()
    {
        Play.ToMall(true);
        // Earn cash at speed, drop back to normal speed, then open the cashier pop-up.
        Play.Do("click SetSpeed25", "wait 30", "click SetSpeed1", "click CashierSign");
        // The default step buys one level, 1 to 2.
        Assert.Contains("LevelText: Level 2", Play.Do("click LevelUp", "show PopUpCashier"));
        // SetLevel1, reached after ToggleVisible, buys five levels per click: 2 to 7.
        Assert.Contains("LevelText: Level 7", Play.Do("click ToggleVisible", "click SetLevel1", "click LevelUp", "show PopUpCashier"));
        // SetLevel2 buys as many levels as the cash covers; afterwards the button is shown
        // disabled, the level is past 8 and the serving time is below 300.
        string tShown = Play.Do("click ToggleVisible", "click SetLevel2", "click LevelUp", "show PopUpCashier");
        Assert.Contains("ButtonDisabled", tShown);
        Assert.True(Floor0.cashierLevel > 8 && Floor0.cashierDuration < 300);
        // The sign over the cashier must show the level the floor holds.
        Assert.Contains("Level " + Floor0.cashierLevel, Play.Do("show CashierSign"));
    }

    [Fact]
    public void ShelfPopUpRaisesTheStock()
    {
        Play.ToMall(true);
        Play.Do("click SetSpeed25", "wait 30", "click SetSpeed1", "click ShelfButton");
        // Same order as for the cashier: one level, the SetLevel1 step, then the max step, which
        // leaves the button disabled.
        Assert.Contains("Stock size 2", Play.Do("click LevelUp", "show PopUpShelf"));
        Assert.Contains("Stock size 4", Play.Do("click ToggleVisible", "click SetLevel1", "click LevelUp", "show PopUpShelf"));
        Assert.Contains("ButtonDisabled", Play.Do("click ToggleVisible", "click SetLevel2", "click LevelUp", "show PopUpShelf"));
        Assert.True(Floor0.stockLevel > 5);
        // Ghost products on the shelf follow the stock level but stop at 15: a stock of 20 gives
        // 15 ghosts, a stock of 7 gives 7.
        Assert.Equal(Math.Min(Floor0.stockLevel, 15), Floor0.productShelfGhost.Count);
    }

    [Fact]
    public void ElevatorPopUpRaisesCapacityAndSpeed()
    {
        Play.ToMall(true);
        Play.Do("click SetSpeed25", "wait 30", "click SetSpeed1", "click ElevatorButton");
        // One elevator level doubles the shown capacity and shortens the shown trip.
        string tShown = Play.Do("click LevelUp", "show PopUpElevator");
        Assert.Contains("CapacityText: 2x", tShown);
        Assert.Contains("DurationNowText: 06:21s", tShown);
        // After the pop-up closes, 15 seconds let the elevator run, so its box count shows the new
        // capacity.
        Assert.Contains("boxNumber: 2x", Play.Do("click RemovePopUps", "wait 15", "show Elevator"));
    }

    [Fact]
    public void ProductLevelForCashThenTierByResearchOrMegaCoins()
    {
        Play.Start();
        // Writes a save before the mall loads: two floors, with products 0 and 1 at product level
        // 74, and 1e9 in cash, which covers every level bought for cash in this test.
        SaveGameManager.Mall tMall = new SaveGameManager.Mall { allFloors = new System.Collections.Generic.List<SaveGameManager.Mall.Floor>(), productsUnlocked = new System.Collections.Generic.List<SaveGameManager.Mall.PseudoDictionaryEntry>(), customersUnlocked = new System.Collections.Generic.List<int>(), currentMoney = "1e9", elevatorLevel = 1 };
        for (int i = 0; i < 2; i++)
        {
            tMall.allFloors.Add(new SaveGameManager.Mall.Floor { floorNumber = i, productID = i, cashierLevel = 1, stockLevel = 1, productLevel = 74 });
        }
        PlayerPrefs.SetString("Mall", JsonUtility.ToJson(tMall));
        PlayerPrefs.SetString("TutorialFinished", "true");
        Play.Do("wait 3", "click AcceptAndContinue", "wait 8", "click ProductButton");
        // One level for cash lifts floor 1 to 75, still Basic, and starts a research whose time is
        // shown.
        string tShown = Play.Do("click LevelUpCash", "wait 1", "show PopUpProductLevel");
        Assert.Contains("Level 75 (Basic)", tShown);
        Assert.Contains("Research time: 29m", tShown);
        // Paying mega coins moves it on to 76, Bronze, and leaves a coin balance of 2.
        Assert.Contains("Level 76 (Bronze)", Play.Do("click LevelUpCoins", "show PopUpProductLevel"));
        Assert.Equal(2, Singleton<SaveGameManager>.Instance.generalSettings.megaCash);
        // On the second floor the same coin step cannot be paid, so the shop pop-up opens instead.
        Play.Do("click RemovePopUps", "click ProductButton 2", "click LevelUpCash", "wait 1", "click LevelUpCoins");
        Assert.Contains("Canvas/PopUpShop/Title", Play.Do("show PopUpShop"));
        // Backdating the second floor's research key by an hour ends its research. The time left
        // then shows 0s, and the tier step costs no coins, so the balance stays 2.
        PlayerPrefs.SetString("Mall_1_Floor_1", DateTime.Now.AddHours(-1).ToBinary().ToString());
        Play.Do("click RemovePopUps", "wait 1", "click ProductButton 2", "wait 1");
        Assert.Contains("Research time: 0s", Play.Do("show PopUpProductLevel"));
        Assert.Contains("Level 76 (Bronze)", Play.Do("click LevelUpCoins", "show PopUpProductLevel"));
        Assert.Equal(2, Singleton<SaveGameManager>.Instance.generalSettings.megaCash);
    }

    /// <summary>
    /// Current money as a double, parsed with the invariant culture so the dot in GetString's text
    /// reads the same on any machine locale.
    /// </summary>
    static double Cash
    {
        get { return double.Parse(Singleton<FloorManager>.Instance.currentMoney.GetString(), System.Globalization.CultureInfo.InvariantCulture); }
    }
}
