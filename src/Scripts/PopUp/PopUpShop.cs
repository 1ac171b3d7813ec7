/*
 * Drives the shop popup. Init reads ownership flags, store prices and saved cooldown keys to
 * choose which buttons, sold-out checks and starter-pack panels are visible. Update then counts
 * down the starter-pack window and two megacoin cooldowns every frame, and brings a claim button
 * back when its cooldown reaches zero. Free megacoins are granted straight from a button, while
 * video megacoins go through a coroutine that waits up to 15 seconds for a rewarded ad and passes
 * SetFreeMegaCoinsVideo to the ad manager as its callback. Paid purchases go through
 * PurchaseManager callbacks that refresh the displays or re-run Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using UnityEngine.Purchasing;

// script for handling the shop (coins and megacoins) popup
public class PopUpShop : Singleton<PopUpShop>
{
    /// <summary>
    /// Handle of the running LoadingButton coroutine, kept so that a repeated tap in
    /// GetFreeMegaCoinsVideo can stop the earlier run before it starts a new one.
    /// </summary>
    private Coroutine adloadingCoroutine;

    /// <summary>
    /// Buy button and sold-out check for the live premium. Init shows exactly one of the pair.
    /// </summary>
    public GameObject liveButton;
    public GameObject liveCheck;
    /// <summary>
    /// Same pairing for the idle premium, also decided in Init.
    /// </summary>
    public GameObject idleButton;
    public GameObject idleCheck;

    public TextMeshProUGUI livePrice;
    public TextMeshProUGUI idlePrice;

    /// <summary>
    /// Price labels for the six megacoin packs, filled from PurchaseManager each time Init runs.
    /// </summary>
    public TextMeshProUGUI mega1Price;
    public TextMeshProUGUI mega2Price;
    public TextMeshProUGUI mega3Price;
    public TextMeshProUGUI mega4Price;
    public TextMeshProUGUI mega5Price;
    public TextMeshProUGUI mega6Price;

    /// <summary>
    /// Amount labels for the same six packs, written as a TextMeshPro sprite tag followed by the
    /// pack amount.
    /// </summary>
    public TextMeshProUGUI mega1Coins;
    public TextMeshProUGUI mega2Coins;
    public TextMeshProUGUI mega3Coins;
    public TextMeshProUGUI mega4Coins;
    public TextMeshProUGUI mega5Coins;
    public TextMeshProUGUI mega6Coins;

    /// <summary>
    /// Shows the current megaCash balance and is rewritten only by UpdateMegaCoinDisplay.
    /// </summary>
    public TextMeshProUGUI currentMegaCoinText;

    /// <summary>
    /// Both count texts always carry the same megaCount value. The get or wait button shows
    /// depending on whether the "megaCoinsTimeFree" key exists, and Update writes the remaining
    /// time into megaCoinsFreeTime.
    /// </summary>
    [Header("FREE")]
    public TextMeshProUGUI megaCoinsFreeCountText;
    public TextMeshProUGUI megaCoinsFreeCountWaitText;
    public TextMeshProUGUI megaCoinsFreeTime;
    public GameObject getFreeButton;
    public GameObject waitFreeButton;

    /// <summary>
    /// Of these three buttons, Init, CheckVideo and SetFreeMegaCoinsVideo leave exactly one active
    /// at a time.
    /// </summary>
    [Header("VIDEO")]
    public GameObject getVideoButton;
    public GameObject waitVideoButton;
    public GameObject loadVideoButton;
    public TextMeshProUGUI megaCoinsVideoTime;

    /// <summary>
    /// Two tab panels. SetCoinsShop and SetCashShop swap which one is active.
    /// </summary>
    public GameObject coinsShop;
    public GameObject cashShop;

    // starter pack
    public GameObject startPack;
    /// <summary>
    /// Shown and hidden together with startPack. Update counts down the offer only while startPack
    /// is active.
    /// </summary>
    public GameObject startPackSpacer;
    public TextMeshProUGUI coinStarterPackText;
    public TextMeshProUGUI priceStarterPackText;
    public TextMeshProUGUI starterTimeLeftText;

	/// <summary>
	/// Shared by AdsAvailable and LoadingButton. LoadingButton resets it to false, and a found ad,
	/// the 15-second timeout or an AdsAvailable(false) event sets it to true, which ends the wait
	/// loop.
	/// </summary>
	private bool breakFlag = false;

    /// <summary>
    /// Size of the next free grant. Init loads it from "MegaCount", defaulting to
    /// freeMegaCoinsStart, and each free claim grows it. It stays 2 until Init has run.
    /// </summary>
    int megaCount = 2;

    /// <summary>
    /// Subscribing only while the popup is enabled keeps the handler off the static event once the
    /// popup is disabled.
    /// </summary>
    private void OnEnable()
    {
        // add event listener
        AdsManager.AdsAvailable += AdsAvailable;
    }

    private void OnDisable()
    {
        // remove event listener
        AdsManager.AdsAvailable -= AdsAvailable;
    }

	/// <summary>
	/// Only a false value has any effect. The first false since breakFlag was last reset shows the
	/// notice. Setting the flag also ends a pending LoadingButton wait the next time its loop
	/// condition is checked.
	/// </summary>
	public void AdsAvailable(bool pAvailable)
	{
        // only show message once
		if (!pAvailable)
		{
			if (!breakFlag)
			{
				Singleton<NotificationManager>.Instance.MakeNotification("NoInternet");
			}

            breakFlag = true;
		}
	}

	/// <summary>
	/// Switches to the coins panel only when superCashEnabled is set. Otherwise the panels stay as
	/// they were.
	/// </summary>
	public void SetCoinsShop()
    {
        if (SingletonPermanent<GameManager>.Instance.superCashEnabled)
        {
            coinsShop.SetActive(true);
            cashShop.SetActive(false);
        }
    }

    public void SetCashShop()
    {
        coinsShop.SetActive(false);
        cashShop.SetActive(true);
    }

    /// <summary>
    /// Offers the starter pack only while the install-day window is still open and none of
    /// starterPack, premiumIdle or premiumLive is owned. For example, an install 30 hours ago
    /// leaves −6 hours, so the panel is hidden.
    /// </summary>
    public void Init()
    {
        if (GetStarterPackTimeSpan().Ticks <= 0 || SingletonPermanent<GameManager>.Instance.starterPack
            || SingletonPermanent<GameManager>.Instance.premiumIdle || SingletonPermanent<GameManager>.Instance.premiumLive)
        {
            startPack.SetActive(false);
            startPackSpacer.SetActive(false);
        }
        else
        {
            startPack.SetActive(true);
            startPackSpacer.SetActive(true);
        }

        #region DISABLE SOLD BUYS
        // disable sold out premiums
        if (SingletonPermanent<GameManager>.Instance.premiumLive || SingletonPermanent<GameManager>.Instance.starterPack)
        {
            // Owning the starter pack also marks the live premium as sold out, and the idle block
            // below does the same.
            liveButton.SetActive(false);
            liveCheck.SetActive(true);
        }
        else
        {
            liveButton.SetActive(true);
            liveCheck.SetActive(false);
        }

        if (SingletonPermanent<GameManager>.Instance.premiumIdle || SingletonPermanent<GameManager>.Instance.starterPack)
        {
            idleButton.SetActive(false);
            idleCheck.SetActive(true);
        }
        else
        {
            idleButton.SetActive(true);
            idleCheck.SetActive(false);
        }
        #endregion

        // set store prices and amounts
        livePrice.text = SingletonPermanent<PurchaseManager>.Instance.GetLivePrice();
        idlePrice.text = SingletonPermanent<PurchaseManager>.Instance.GetIdlePrice();

        mega1Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega1Price();
        mega2Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega2Price();
        mega3Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega3Price();
        mega4Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega4Price();
        mega5Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega5Price();
        mega6Price.text = SingletonPermanent<PurchaseManager>.Instance.GetMega6Price();

        priceStarterPackText.text = SingletonPermanent<PurchaseManager>.Instance.GetStarterPackPrice();

        // Each amount is prefixed with a TextMeshPro sprite tag so the coin icon renders inline.
        mega1Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins1Amount;
        mega2Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins2Amount;
        mega3Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins3Amount;
        mega4Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins4Amount;
        mega5Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins5Amount;
        mega6Coins.text = "<sprite=1>" + SingletonPermanent<PurchaseManager>.Instance.megacoins6Amount;

        #region FREE
        // set values according to progress
        megaCount = PlayerPrefs.GetInt("MegaCount", Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsStart);

        // The label shows the size of the next grant, which is the amount the next claim will add.
        megaCoinsFreeCountText.text = "<sprite=1>" + megaCount;
        // The waiting label copies the ready label, so whichever button is visible shows the same
        // amount.
        megaCoinsFreeCountWaitText.text = megaCoinsFreeCountText.text;

        // check if already waiting
        if (PlayerPrefs.HasKey("megaCoinsTimeFree"))
        {
            // The key existing means a free claim is still cooling down. Update deletes it once
            // the time has run out.
            getFreeButton.SetActive(false);
            waitFreeButton.SetActive(true);
        }
        else
        {
            getFreeButton.SetActive(true);
            waitFreeButton.SetActive(false);
        }
        #endregion

        #region VIDEO
        // check if already waiting
        if (PlayerPrefs.HasKey("megaCoinsTime"))
        {
            // A running video cooldown shows only the wait button. Otherwise CheckVideo shows the
            // get button.
            getVideoButton.SetActive(false);
            loadVideoButton.SetActive(false);
            waitVideoButton.SetActive(true);
        }
        else
        {
            CheckVideo();
        }
        #endregion

        UpdateMegaCoinDisplay();
    }

    /// <summary>
    /// Updates the display.
    /// </summary>
    private void UpdateMegaCoinDisplay()
    {
        // Reads the balance from SaveGameManager's general settings. It is called after every
        // grant and purchase callback here.
        currentMegaCoinText.text = "<sprite=1> " + Singleton<SaveGameManager>.Instance.generalSettings.megaCash;
    }

    /// <summary>
    /// Check if a video is available and update shop for this.
    /// </summary>
    private void CheckVideo()
    {
        // Shows only the get-video button. Ad availability is not tested here; that happens in
        // LoadingButton after the tap.
        getVideoButton.SetActive(true);
        loadVideoButton.SetActive(false);
        waitVideoButton.SetActive(false);
    }

    /// <summary>
    /// The loading button.
    /// </summary>
    IEnumerator LoadingButton()
    {
        // Polls every 0.25 seconds for at most 15 seconds, which is 60 polls before the timeout.
        float timewaited = 0.0f;
        float timestep = 0.25f; // step for check null ref
        float maxTime = 15f;
		// The reset lets AdsAvailable show its notice again and keeps a flag left by an earlier
		// run from ending this loop at once.
		breakFlag = false;

        // if available, animations look better
		if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady)
		{
			// With an ad already loaded, the loading overlay is hidden first and the ad is shown
			// straight away.
			Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);

			SingletonPermanent<AdsManager>.Instance.ShowAd(SetFreeMegaCoinsVideo, null);
		}
		else
		{
			// No ad is ready, so one is requested and the loop below waits for it.
			SingletonPermanent<AdsManager>.Instance.RequestRewardedVideo();

			while (!breakFlag)
			{
				if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady)
				{
					breakFlag = true;
					// After the ad is shown, the loop still yields once more and then exits
					// because breakFlag is now true.
					SingletonPermanent<AdsManager>.Instance.ShowAd(SetFreeMegaCoinsVideo, null);

					// loading container build after, otherwise the loading plate is visible
					Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
				}
				yield return new WaitForSeconds(timestep);
				// timewaited grows by 0.25 on each pass. On the 60th pass it reaches 15 and the
				// loop ends without an ad.
				timewaited += timestep;
				if (timewaited >= maxTime)
				{
					breakFlag = true;
				}
			}

			// Hides the overlay on every way out of the loop, including the timeout and an
			// AdsAvailable(false) break.
			Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
		}
    }

    /// <summary>
    /// Gets the time span when the starterpack is available on this user. Used for availability and waiting time when reinstalling.
    /// </summary>
    /// <returns>The starter pack time span.</returns>
    TimeSpan GetStarterPackTimeSpan()
    {
        // only let user get starterpack within 24 hours after install

        // get time now
        DateTime timeNow = System.DateTime.UtcNow;

        // get datetime at beginning of game
        DateTime dateInstalled = Singleton<FloorManager>.Instance.installDate;

        // get time difference
        TimeSpan diff = timeNow.Subtract(dateInstalled);

        // get timespan of 1 day
        TimeSpan oneDay = TimeSpan.FromHours(24);
        // difference
        oneDay = oneDay.Subtract(diff);

        // The result is 24 hours minus the time since installDate. For example, an install 5 hours
        // ago gives 19 hours left, and anything past a day gives zero or a negative span.
        return oneDay;
    }

    /// <summary>
    /// Runs three independent sections every frame: the starter-pack countdown, the free cooldown
    /// and the video cooldown.
    /// </summary>
    private void Update()
    {
        // only update when starterpack is available
        if (startPack.activeSelf && !SingletonPermanent<GameManager>.Instance.starterPack)
        {
            // Computed fresh every frame, so the label ticks down while the popup is open.
            TimeSpan oneDayDiff = GetStarterPackTimeSpan();

            if (oneDayDiff.Ticks <= 0)
            {
                // When the window closes, only the label is hidden here. The panel itself stays
                // until Init runs again.
                starterTimeLeftText.gameObject.SetActive(false);
            }
            else
            {
                // "available for:"
                string availableForString = LocalizationManager.GetTranslation("AVAILABLEFOR");
                // The translated prefix and the remaining time go on two lines.
                starterTimeLeftText.text = availableForString + "\n" + oneDayDiff.ToReadableString();
            }
        }

        // check for free megacoins
        if (PlayerPrefs.HasKey("megaCoinsTimeFree"))
        {
            // update wait time
            Singleton<SaveGameManager>.Instance.CalculateMegaCoinTimeFree();

            // convert to timespan
            TimeSpan tsfree = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.megaCoinsLeftFree);

            // "free in:"
            string freeInString = LocalizationManager.GetTranslation("FREEIN");
            // CalculateMegaCoinTimeFree has just refreshed megaCoinsLeftFree, read as minutes, so
            // this label and the zero check below use the same value this frame.
            megaCoinsFreeTime.text = freeInString + "\n" + tsfree.ToReadableString();

            if (Singleton<SaveGameManager>.Instance.megaCoinsLeftFree <= 0)
            {
                // Deleting the key ends the cooldown. This section stops running and
                // GetFreeMegaCoins accepts a claim again.
                PlayerPrefs.DeleteKey("megaCoinsTimeFree");

                getFreeButton.SetActive(true);
                waitFreeButton.SetActive(false);
            }
        }

        // check for video megacoins
        if (PlayerPrefs.HasKey("megaCoinsTime"))
        {
            // update wait time
            Singleton<SaveGameManager>.Instance.CalculateMegaCoinTime();

            // convert to timespan
            TimeSpan ts = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.megaCoinsLeft);

            string waitString = LocalizationManager.GetTranslation("WAIT");
            // megaCoinsLeft was refreshed by CalculateMegaCoinTime just before being turned into
            // minutes here.
            megaCoinsVideoTime.text = waitString + "\n" + ts.ToReadableString();

            if (Singleton<SaveGameManager>.Instance.megaCoinsLeft <= 0)
            {
                // Removing the key lets GetFreeMegaCoinsVideo start again, and CheckVideo brings
                // back the get button.
                PlayerPrefs.DeleteKey("megaCoinsTime");

                CheckVideo();
            }
        }
    }

    /// <summary>
    /// Ignored while the video cooldown key exists. Otherwise it shows the loading overlay and
    /// starts LoadingButton, replacing any earlier run.
    /// </summary>
    public void GetFreeMegaCoinsVideo()
    {
        if (!PlayerPrefs.HasKey("megaCoinsTime"))
        {
            // stop any running loading coroutine
            if (adloadingCoroutine != null)
            {
                StopCoroutine(adloadingCoroutine);
            }

            Singleton<GuiManager>.Instance.loadingContainer.SetActive(true);
            adloadingCoroutine = StartCoroutine(LoadingButton());
        }
    }

    /// <summary>
    /// This guard is the only cooldown check for free claims, since SetFreeMegaCoinsFree has none
    /// of its own.
    /// </summary>
    public void GetFreeMegaCoins()
    {
        if (!PlayerPrefs.HasKey("megaCoinsTimeFree"))
        {
            SetFreeMegaCoinsFree();
        }
    }

    /// <summary>
    /// Logs first, so the analytics carry the balance from before the grant. It then starts the
    /// cooldown, announces and adds megaCount, grows megaCount, saves, and refreshes every display.
    /// </summary>
    public void SetFreeMegaCoinsFree()
    {
        // log to playfab
        if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
        {
            // The event body records floor count, session, user segment, the pre-grant balance,
            // and build id and number.
            var request = new WriteClientPlayerEventRequest();
            request.Body = new Dictionary<string, object>() {
                { "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
                { "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
                { "userSegment", SingletonPermanent<GameManager>.Instance.userSegment },
                { "megacoins", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
            { "buildID", SingletonPermanent<GameManager>.Instance.buildID },
            { "buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber }
	        };
            request.EventName = "adWatched_megacoins";
            // The PlayFab write is asynchronous, so the grant continues without waiting for
            // success or failure, which is only written to the log.
            PlayFabClientAPI.WritePlayerEvent(request, result => { Debug.Log("Success"); }, error => { Debug.LogError(error.GenerateErrorReport()); });
        }

        // log to unity analytics
        Analytics.CustomEvent(
                                "adWatched_megacoins",
                                new Dictionary<string, object> {
            { "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
            { "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
            { "userSegment", SingletonPermanent<GameManager>.Instance.userSegment },
            { "megacoins", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
            { "buildID", SingletonPermanent<GameManager>.Instance.buildID },
            { "buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber }
                                });

        // Called before the coins are added.
        Singleton<SaveGameManager>.Instance.SetMegaCoinsTimeFree();

        // megacoin announcement
        Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { megaCount.ToString(), "coin1" }, false);

        // The amount added is the value before growth, matching the number in the announcement
        // above.
        Singleton<SaveGameManager>.Instance.generalSettings.megaCash += megaCount;

        // show giant red arrow for incoming megacoins after floor 3
        if (megaCount == Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsStart && SingletonPermanent<GameManager>.Instance.currentMall == 1 && Singleton<FloorManager>.Instance.allFloors.Count == 3)
        {
            // Shown only while the count still equals the starting value, in mall 1, with exactly
            // 3 floors.
            Singleton<GuiManager>.Instance.speedTutorialArrow.SetActive(true);
        }
        // disable tutorial arrows from original trigger
        Singleton<GuiManager>.Instance.tutorialArrowFreeCoins.SetActive(false);

        // update value
        if (megaCount <= Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsMax - Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsAdd)
        {
            // Growth never pushes the count past freeMegaCoinsMax. For example, with an add of 2
            // and a max of 10, a count of 8 becomes 10, while a count of 9 stays 9.
            megaCount += Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsAdd;
        }
        // The next-grant size is kept in PlayerPrefs, separate from the general settings saved
        // next.
        PlayerPrefs.SetInt("MegaCount", megaCount);

        Singleton<SaveGameManager>.Instance.SaveGeneralSettings();

        // Refreshes the cash readouts held by GuiManager and FloorManager.
        Singleton<GuiManager>.Instance.UpdateCash();
        Singleton<FloorManager>.Instance.UpdateMegaCoins();

        // update display
        UpdateMegaCoinDisplay();

        // update values in shop
        megaCoinsFreeCountText.text = "<sprite=1>" + megaCount;
        megaCoinsFreeCountWaitText.text = megaCoinsFreeCountText.text;

        // Switches to the waiting button. Update shows the countdown until the key is deleted.
        getFreeButton.SetActive(false);
        waitFreeButton.SetActive(true);
    }

    /// <summary>
    /// Callback handed to ShowAd. It always grants exactly 1 megacoin, unlike the free grant, which
    /// grows, and it logs under its own event name.
    /// </summary>
    public void SetFreeMegaCoinsVideo()
    {
        // log to playfab
        if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
        {
            var request = new WriteClientPlayerEventRequest();
            request.Body = new Dictionary<string, object>() {
                { "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
                { "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
                { "userSegment", SingletonPermanent<GameManager>.Instance.userSegment },
                { "megacoins", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
            { "buildID", SingletonPermanent<GameManager>.Instance.buildID },
            { "buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber }
	        };
            request.EventName = "adWatched_megacoinsvideo";
            PlayFabClientAPI.WritePlayerEvent(request, result => { Debug.Log("Success"); }, error => { Debug.LogError(error.GenerateErrorReport()); });
        }
         // log to unity analytics
        Analytics.CustomEvent(
                                "adWatched_megacoinsvideo",
                                new Dictionary<string, object> {
            { "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
            { "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
            { "userSegment", SingletonPermanent<GameManager>.Instance.userSegment },
            { "megacoins", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
            { "buildID", SingletonPermanent<GameManager>.Instance.buildID },
            { "buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber }
                                });

        // Called before the coin is added.
        Singleton<SaveGameManager>.Instance.SetMegaCoinsTime();

        // megacoin announcement
        Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { "1", "coin1" }, false);

        // The balance is saved right after the increment.
        Singleton<SaveGameManager>.Instance.generalSettings.megaCash++;

        Singleton<SaveGameManager>.Instance.SaveGeneralSettings();

        Singleton<GuiManager>.Instance.UpdateCash();
        Singleton<FloorManager>.Instance.UpdateMegaCoins();

        // update display
        UpdateMegaCoinDisplay();


        // Shows only the wait button. Update swaps back through CheckVideo when the cooldown ends.
        getVideoButton.SetActive(false);
        loadVideoButton.SetActive(false);
        waitVideoButton.SetActive(true);
    }

    /// <summary>
    /// Allowed only when purchasing is available and no starter pack or premium is owned. The
    /// callback adds 10 megacoins, saves, and re-runs Init so the ownership flags are read again.
    /// </summary>
    public void BuyStarterPack()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable && !SingletonPermanent<GameManager>.Instance.starterPack && !SingletonPermanent<GameManager>.Instance.premiumLive
            && !SingletonPermanent<GameManager>.Instance.premiumIdle)
        {
            // Everything inside this callback runs only when PurchaseManager invokes it.
            SingletonPermanent<PurchaseManager>.Instance.BuyStarterPack(() =>
            {
                // megacoin announcement
                Singleton<NotificationManager>.Instance.MakeNotification("StarterPack", null, false);
                Singleton<SaveGameManager>.Instance.generalSettings.megaCash += 10;
                Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
                Init();
            });
        }
    }

    /// <summary>
    /// Buys the live premium. It is refused when the starter pack is owned, since Init already
    /// treats that as owning the live premium.
    /// </summary>
    public void BuySell()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable && !SingletonPermanent<GameManager>.Instance.premiumLive && !SingletonPermanent<GameManager>.Instance.starterPack)
        {
            // Make the purchase processing through PurchaseManager
            SingletonPermanent<PurchaseManager>.Instance.BuyLive(() =>
                {
                    // Idle money is recalculated before Init refreshes the shop.
                    Singleton<FloorManager>.Instance.CalculateIdleMoney();

                    Init();

                    // announce
                    Singleton<NotificationManager>.Instance.MakeNotification("PremiumSell", null, false);
                }
            );
        }
    }

    /// <summary>
    /// Buys the idle premium with the same guard and callback pattern as BuySell.
    /// </summary>
    public void BuyIdle()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable && !SingletonPermanent<GameManager>.Instance.premiumIdle && !SingletonPermanent<GameManager>.Instance.starterPack)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyIdle(() =>
                {
                    Singleton<FloorManager>.Instance.CalculateIdleMoney();

                    Init();

                    // announce
                    Singleton<NotificationManager>.Instance.MakeNotification("PremiumIdle", null, false);
                }
            );
        }
    }

    /// <summary>
    /// The callback adds no coins itself. It refreshes the cash readouts and the balance text, and
    /// announces the pack amount with the "coin1" icon.
    /// </summary>
    public void BuyMega1()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega1(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins1Amount.ToString(), "coin1" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }

    /// <summary>
    /// Same flow as BuyMega1 for the second pack, announced with "coin2".
    /// </summary>
    public void BuyMega2()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega2(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins2Amount.ToString(), "coin2" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }

    /// <summary>
    /// Same flow for the third pack, announced with "coin3".
    /// </summary>
    public void BuyMega3()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega3(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins3Amount.ToString(), "coin3" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }

    /// <summary>
    /// Same flow for the fourth pack, announced with "coin4".
    /// </summary>
    public void BuyMega4()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega4(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins4Amount.ToString(), "coin4" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }


    /// <summary>
    /// Same flow for the fifth pack, announced with "coin5".
    /// </summary>
    public void BuyMega5()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega5(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins5Amount.ToString(), "coin5" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }

    /// <summary>
    /// Same flow for the sixth pack, announced with "coin6".
    /// </summary>
    public void BuyMega6()
    {
        if (SingletonPermanent<PurchaseManager>.Instance.purchaseAvailable)
        {
            SingletonPermanent<PurchaseManager>.Instance.BuyMega6(() =>
            {
                Singleton<GuiManager>.instance.UpdateCash();
                Singleton<NotificationManager>.Instance.MakeNotification("NewMegaCoins", new[] { SingletonPermanent<PurchaseManager>.Instance.megacoins6Amount.ToString(), "coin6" }, false);

                Singleton<FloorManager>.Instance.UpdateMegaCoins();

                // update display
                UpdateMegaCoinDisplay();
            });
        }
    }
}
