// The start: scene 1's menu pop-ups: shop, settings, mall selection, languages, cloud save and load, rate,
// prestige and quit, each inactive as in the scene, with its handler buttons.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene1Gui
{
    /// <summary>
    /// The shop is built as children of its PopUpShop: each label or object the component updates
    /// is stored in its field as it is made, and each buy button calls one of the component's
    /// methods.
    /// </summary>
    static void BuildShopPopUp(Transform pCanvas)
    {
        PopUpShop tShop = PopUp<PopUpShop>(pCanvas, "PopUpShop", "Shop");
        // Gui keeps the pop-up's rect under its own field; every other builder here stores its
        // pop-up the same way, which is how the Gui handlers reach them.
        Gui.shopPopUp = RectOf(tShop);
        Transform tRoot = tShop.transform;
        tShop.currentMegaCoinText = Label(tRoot, "CurrentMegaCoinText");

        // The starter pack and its spacer are two separate objects held in two fields, startPack
        // and startPackSpacer, so each can be shown or hidden on its own.
        Transform tStarter = Ui("StartPack", tRoot);
        tShop.startPack = tStarter.gameObject;
        Label(tStarter, "StartPackInfo", "Starter pack: premium sales and idle cash");
        tShop.coinStarterPackText = Label(tStarter, "CoinStarterPackText", "<sprite=1>10");
        tShop.starterTimeLeftText = Label(tStarter, "StarterTimeLeftText");
        // A Handler without a caption gives a bare button; its price label is added under it, so
        // the button's text is the store price.
        Button tBuyStarter = Handler(tStarter, tShop.BuyStarterPack);
        tShop.priceStarterPackText = Label(tBuyStarter.transform, "PriceStarterPackText");
        tShop.startPackSpacer = Ui("StartPackSpacer", tRoot).gameObject;

        Transform tCoins = Ui("CoinsShop", tRoot);
        tShop.coinsShop = tCoins.gameObject;

        Transform tFree = Ui("FreeMegaCoins", tCoins);
        Button tGetFree = Handler(tFree, tShop.GetFreeMegaCoins);
        tShop.getFreeButton = tGetFree.gameObject;
        tShop.megaCoinsFreeCountText = Label(tGetFree.transform, "MegaCoinsFreeCountText");
        // The tutorial arrow belongs to Gui, not to the shop, and starts inactive; it sits under
        // the get button.
        Gui.tutorialArrowFreeCoins = Inactive(Label(tGetFree.transform, "TutorialArrowFreeCoins", "Free mega coins!").gameObject);
        // The wait button is a sibling of the get button inside FreeMegaCoins and starts hidden;
        // the shop holds both as getFreeButton and waitFreeButton.
        Transform tWaitFree = Ui("WaitFreeButton", tFree);
        tShop.waitFreeButton = Inactive(tWaitFree.gameObject);
        tShop.megaCoinsFreeCountWaitText = Label(tWaitFree, "MegaCoinsFreeCountWaitText");
        tShop.megaCoinsFreeTime = Label(tWaitFree, "MegaCoinsFreeTime");

        Transform tVideo = Ui("VideoMegaCoins", tCoins);
        // The video pack has the same get / wait pair as the free pack, plus a loading label; the
        // wait button and the loading label start inactive.
        tShop.getVideoButton = Handler(tVideo, tShop.GetFreeMegaCoinsVideo, "<sprite=1>1 for a video").gameObject;
        Transform tWaitVideo = Ui("WaitVideoButton", tVideo);
        tShop.waitVideoButton = Inactive(tWaitVideo.gameObject);
        tShop.megaCoinsVideoTime = Label(tWaitVideo, "MegaCoinsVideoTime");
        tShop.loadVideoButton = Inactive(Label(tVideo, "LoadVideoButton", "Loading video...").gameObject);

        // MegaPack fills two fields per pack: the return value gives the price label and the out
        // parameter the coin amount label.
        tShop.mega1Price = MegaPack(tCoins, 1, tShop.BuyMega1, out tShop.mega1Coins);
        tShop.mega2Price = MegaPack(tCoins, 2, tShop.BuyMega2, out tShop.mega2Coins);
        tShop.mega3Price = MegaPack(tCoins, 3, tShop.BuyMega3, out tShop.mega3Coins);
        tShop.mega4Price = MegaPack(tCoins, 4, tShop.BuyMega4, out tShop.mega4Coins);
        tShop.mega5Price = MegaPack(tCoins, 5, tShop.BuyMega5, out tShop.mega5Coins);
        tShop.mega6Price = MegaPack(tCoins, 6, tShop.BuyMega6, out tShop.mega6Coins);

        // The cash shop holds the two premium purchases: every sale earns x2, and idle cash lasts
        // longer.
        Transform tCash = Ui("CashShop", tRoot);
        tShop.cashShop = tCash.gameObject;
        Transform tLive = Ui("PremiumLive", tCash);
        Label(tLive, "PremiumLiveInfo", "Premium: every sale earns x2");
        Button tBuyLive = Handler(tLive, tShop.BuySell);
        tShop.liveButton = tBuyLive.gameObject;
        tShop.livePrice = Label(tBuyLive.transform, "LivePrice");
        // The Owned mark starts hidden next to the buy button.
        tShop.liveCheck = Inactive(Label(tLive, "LiveCheck", "Owned").gameObject);
        Transform tIdle = Ui("PremiumIdle", tCash);
        Label(tIdle, "PremiumIdleInfo", "Premium: idle cash for 2 h instead of 1 h");
        Button tBuyIdle = Handler(tIdle, tShop.BuyIdle);
        tShop.idleButton = tBuyIdle.gameObject;
        tShop.idlePrice = Label(tBuyIdle.transform, "IdlePrice");
        tShop.idleCheck = Inactive(Label(tIdle, "IdleCheck", "Owned").gameObject);
        // The cash shop is switched off only after all its children exist, so the coins shop is
        // the part that shows first.
        tCash.gameObject.SetActive(false);

        // The Close button calls Gui.RemovePopUps rather than a shop method; the other pop-ups
        // close the same way.
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    // A mega coin pack of the shop: its amount, its buy button and store price; returns the price text.
    static TMPro.TextMeshProUGUI MegaPack(Transform pParent, int pNumber, UnityEngine.Events.UnityAction pBuy, out TMPro.TextMeshProUGUI pCoins)
    {
        // For example, pNumber 3 gives an object MegaPack3 holding Mega3Coins, and a buy button
        // whose child label is Mega3Price.
        Transform tPack = Ui("MegaPack" + pNumber, pParent);
        pCoins = Label(tPack, "Mega" + pNumber + "Coins");
        Button tBuy = Handler(tPack, pBuy);
        return Label(tBuy.transform, "Mega" + pNumber + "Price");
    }

    /// <summary>
    /// The settings pop-up is made of toggle buttons, each holding an on and an off label, plus
    /// action buttons that call PopUpSettings or Gui methods.
    /// </summary>
    static void BuildSettingsPopUp(Transform pCanvas)
    {
        PopUpSettings tSettings = PopUp<PopUpSettings>(pCanvas, "PopUpSettings", "Settings");
        Gui.settingsPopUp = RectOf(tSettings);
        Transform tRoot = tSettings.transform;
        tSettings.buildText = Label(tRoot, "BuildText");

        Button tMusic = Handler(tRoot, tSettings.ToggleMusic);
        // In each toggle the on label starts active and the off label inactive, so all three
        // settings show as on until the component updates them.
        tSettings.musicOn = Label(tMusic.transform, "MusicOn", "Music: on").gameObject;
        tSettings.musicOff = Inactive(Label(tMusic.transform, "MusicOff", "Music: off").gameObject);
        Button tSound = Handler(tRoot, tSettings.ToggleSound);
        tSettings.soundOn = Label(tSound.transform, "SoundOn", "Sound: on").gameObject;
        tSettings.soundOff = Inactive(Label(tSound.transform, "SoundOff", "Sound: off").gameObject);
        Button tNotifications = Handler(tRoot, tSettings.ToggleNotifications);
        tSettings.notificationsOn = Label(tNotifications.transform, "NotificationsOn", "Notifications: on").gameObject;
        tSettings.notificationsOff = Inactive(Label(tNotifications.transform, "NotificationsOff", "Notifications: off").gameObject);

        Handler(tRoot, tSettings.Language, "Language");
        // The cloud save and load buttons start hidden; the save date is a child of the load
        // button, so it is hidden with it.
        tSettings.saveButton = Inactive(Handler(tRoot, tSettings.SaveGame, "Cloud save").gameObject);
        Button tLoad = Handler(tRoot, tSettings.LoadGame, "Cloud load");
        tSettings.loadButton = Inactive(tLoad.gameObject);
        tSettings.saveDate = Label(tLoad.transform, "SaveDate");
        Handler(tRoot, tSettings.RestorePurchases, "Restore purchases");
        Button tLeaderboards = Handler(tRoot, tSettings.ShowLeaderboards, "Leaderboards");
        // Each platform list holds exactly one object: the leaderboards button for Android, the
        // inactive Game Center label for Apple.
        tSettings.androidButtons = new System.Collections.Generic.List<GameObject> { tLeaderboards.gameObject };
        GameObject tGameCenter = Label(tRoot, "GameCenter", "Game Center").gameObject;
        tSettings.appleButtons = new System.Collections.Generic.List<GameObject> { Inactive(tGameCenter) };
        Handler(tRoot, tSettings.Share, "Share");
        Handler(tRoot, tSettings.FeedBackButton, "Feedback");
        Handler(tRoot, tSettings.Facebook, "Facebook");
        Handler(tRoot, Gui.PrivacyButton, "Privacy");
        Handler(tRoot, Gui.RateButton, "Rate");
        // The loading label starts hidden over the settings.
        tSettings.loadingContainer = Inactive(Label(tRoot, "LoadingContainer", "Loading...").gameObject);

        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static void BuildMallSelectionPopUp(Transform pCanvas)
    {
        // The mall selection holds, under one Content rect, three sets of floor pictures, three
        // mall anchors and three mini panels.
        PopUpMallSelection tMalls = PopUp<PopUpMallSelection>(pCanvas, "PopUpMallSelection", "Malls");
        Gui.mallSelectionPopUp = RectOf(tMalls);
        Transform tRoot = tMalls.transform;
        // Content is also the parent of every anchor that MiniMall makes, and it is passed to
        // MiniMall as refRect.
        RectTransform tContent = Ui("Content", tRoot) as RectTransform;
        tMalls.content = tContent;
        tMalls.mall1Floors = MallFloors(tContent, 1);
        tMalls.mall2Floors = MallFloors(tContent, 2);
        tMalls.mall3Floors = MallFloors(tContent, 3);
        // The array is indexed by mall minus one: miniPopUps[0] is mall 1's panel.
        tMalls.miniPopUps = new[] { MiniMall(tContent, tMalls, 1), MiniMall(tContent, tMalls, 2), MiniMall(tContent, tMalls, 3) };
        tMalls.loadingContainer = Inactive(Label(tRoot, "LoadingContainer", "Loading...").gameObject);
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    // The 19 floor pictures of a mall in the mall selection (the code hides those not yet built).
    static Transform[] MallFloors(Transform pParent, int pMall)
    {
        Transform tFloors = Ui("Mall" + pMall + "Floors", pParent);
        // Index i holds the picture named Floor(i + 1): index 0 is Floor1, and index 18, the last,
        // is Floor19.
        Transform[] tResult = new Transform[19];
        for (int i = 0; i < tResult.Length; i++)
        {
            tResult[i] = Picture(tFloors, "Floor" + (i + 1)).transform;
        }
        return tResult;
    }

    // The small panel of one mall: its numbers and select button, or locked / buy / coming soon.
    static MiniPopUpMallSelect MiniMall(Transform pParent, PopUpMallSelection pMalls, int pMall)
    {
        MiniPopUpMallSelect tMini = SceneKit.Make<MiniPopUpMallSelect>("MiniPopUpMall" + pMall, pParent, true);
        Transform tRoot = tMini.transform;
        // The anchor is created under Content, not under the panel, as Mall1Anchor, Mall2Anchor or
        // Mall3Anchor.
        tMini.anchor = Ui("Mall" + pMall + "Anchor", pParent).gameObject;
        tMini.refRect = pParent as RectTransform;
        tMini.topLeft = Ui("TopLeft", tRoot).gameObject;
        tMini.bottomRight = Ui("BottomRight", tRoot).gameObject;
        tMini.headline = Label(tRoot, "Headline");

        // The unlocked container is named after the mall, so that "click Mall2/SelectMall" picks mall 2's button.
        Transform tUnlocked = Ui("Mall" + pMall, tRoot);
        tMini.unlockedContainer = tUnlocked.gameObject;
        tMini.numbers = Label(tUnlocked, "Numbers");
        // The select button is wired through a SelectMallArgument on the button itself; for mall 2
        // its persistent onClick call ends in pMalls.SelectMall(2). The listener is added with
        // UnityEditor's UnityEventTools.
        Button tSelect = SceneKit.Button(tUnlocked, "SelectMall", "Go to mall " + pMall);
        SelectMallArgument tArgument = SceneKit.Add<SelectMallArgument>(tSelect.gameObject);
        tArgument.target = pMalls;
        tArgument.mall = pMall;
        UnityEditor.Events.UnityEventTools.AddPersistentListener(tSelect.onClick, tArgument.SelectMall);
        tMini.buttonSelect = tSelect.gameObject;

        // The locked and buy containers are built active next to the unlocked one; no container is
        // hidden here.
        Transform tLocked = Ui("LockedContainer", tRoot);
        tMini.lockedContainer = tLocked.gameObject;
        // The text names the previous mall: mall 3 reads "Build more floors in mall 2 first".
        tMini.lockedText = Label(tLocked, "LockedText", "Build more floors in mall " + (pMall - 1) + " first");
        tMini.lockedButtonText = Label(tLocked, "LockedButtonText", "Locked");

        Transform tBuy = Ui("BuyContainer", tRoot);
        tMini.buyContainer = tBuy.gameObject;
        tMini.buyButtonText = Label(tBuy, "BuyButtonText");

        // The coming-soon label is also built active, and available is set to true for each of the
        // three panels.
        tMini.comingSoon = Label(tRoot, "ComingSoon", "Coming soon").gameObject;
        tMini.available = true;
        return tMini;
    }

    static void BuildSmallPopUps(Transform pCanvas)
    {
        // Six small pop-ups are built here. Each stores its rect on Gui and has one action button
        // and one button calling Gui.RemovePopUps ("Later", "Stay" or "Close").
        PopUpRate tRate = PopUp<PopUpRate>(pCanvas, "PopUpRate", "Do you like the game? Rate it!");
        Gui.ratePopUp = RectOf(tRate);
        // The Rate button calls the same Gui.RateButton as the settings pop-up's Rate.
        Handler(tRate.transform, Gui.RateButton, "Rate");
        Handler(tRate.transform, Gui.RemovePopUps, "Later");

        PopUpPrestige tPrestige = PopUp<PopUpPrestige>(pCanvas, "PopUpPrestige", "Prestige: start this mall again with a bonus");
        Gui.prestigePopUp = RectOf(tPrestige);
        Handler(tPrestige.transform, tPrestige.PrestigeReset, "Prestige");
        Handler(tPrestige.transform, Gui.RemovePopUps, "Close");

        PopUpQuit tQuit = PopUp<PopUpQuit>(pCanvas, "PopUpQuit", "Quit the game?");
        Gui.quitPopUp = RectOf(tQuit);
        Handler(tQuit.transform, tQuit.QuitGame, "Quit");
        Handler(tQuit.transform, Gui.RemovePopUps, "Stay");

        PopUpLanguages tLanguages = PopUp<PopUpLanguages>(pCanvas, "PopUpLanguages", "Language");
        Gui.languagesPopUp = RectOf(tLanguages);
        // The first argument is the name stored and used for the object, the second is the caption
        // shown: "German" is stored, "Deutsch" is shown.
        Language(tLanguages.transform, "English", "English");
        Language(tLanguages.transform, "German", "Deutsch");
        Handler(tLanguages.transform, Gui.RemovePopUps, "Close");

        LoadPopUp tLoad = PopUp<LoadPopUp>(pCanvas, "PopUpLoad", "Load your cloud save? This mall progress is replaced.");
        Gui.loadPopUp = RectOf(tLoad);
        Handler(tLoad.transform, tLoad.LoadGame, "Load");
        // The loading label is added after the Load button and starts hidden; the save pop-up's
        // label below reads "Saving..." instead.
        tLoad.loadingContainer = Inactive(Label(tLoad.transform, "LoadingContainer", "Loading...").gameObject);
        Handler(tLoad.transform, Gui.RemovePopUps, "Close");

        PopUpSave tSave = PopUp<PopUpSave>(pCanvas, "PopUpSave", "Save your game to the cloud?");
        Gui.savePopUp = RectOf(tSave);
        Handler(tSave.transform, tSave.SaveGame, "Save");
        tSave.loadingContainer = Inactive(Label(tSave.transform, "LoadingContainer", "Saving...").gameObject);
        Handler(tSave.transform, Gui.RemovePopUps, "Close");
    }

    // A language of the languages pop-up (its name as I2 knows it).
    static void Language(Transform pParent, string pLanguage, string pShown)
    {
        // The entry object is named after the stored language name, so two calls with the same
        // name give two objects with equal names.
        LanguageEntry tEntry = SceneKit.Make<LanguageEntry>(pLanguage, pParent, true);
        tEntry.languageName = pLanguage;
        tEntry.languageNameText = Label(tEntry.transform, "LanguageNameText", pShown);
        // The Selected label and the Select button both start active; LanguageEntry shows which
        // one applies.
        tEntry.buttonSelected = Label(tEntry.transform, "ButtonSelected", "Selected").gameObject;
        tEntry.buttonSelect = Handler(tEntry.transform, tEntry.Select, "Select").gameObject;
    }
}

// The int argument of the select button's persistent call (SelectMall(1..3)), which a scene file holds with the call;
// the engine stand-in's UnityEventTools has no AddIntPersistentListener, so the argument is kept here.
public class SelectMallArgument : MonoBehaviour
{
    public PopUpMallSelection target;
    public int mall;

    /// <summary>
    /// Forwards the stored mall number: with mall = 3 it calls target.SelectMall(3). If target is
    /// unassigned, the call throws a NullReferenceException.
    /// </summary>
    public void SelectMall()
    {
        target.SelectMall(mall);
    }
}
