// The start: scene 1's upgrade pop-ups (cashier, shelf, elevator, product level), the boosters pop-up and the
// idle-income pop-up, each inactive as in the scene, with its handler buttons.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene1Gui
{
    // A pop-up: inactive, under the canvas, with its component and a title.
    static T PopUp<T>(Transform pCanvas, string pName, string pTitle) where T : MonoBehaviour
    {
        // The object is made through Ui and gets an Image, then the pop-up component T and a
        // "Title" label. It is set inactive only after those are added, so every pop-up built here
        // starts hidden under the canvas with its title in place.
        GameObject tObject = Ui(pName, pCanvas).gameObject;
        SceneKit.Add<Image>(tObject);
        T tPopUp = SceneKit.Add<T>(tObject);
        Label(tObject.transform, "Title", pTitle);
        tObject.SetActive(false);
        return tPopUp;
    }

    /// <summary>
    /// GuiManager's pop-up fields hold RectTransforms, not the pop-up components. This returns the
    /// RectTransform on the component's object, which it has because the object was made through Ui
    /// as a UI object.
    /// </summary>
    static RectTransform RectOf(Component pComponent)
    {
        return pComponent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Each builder adds its pop-up as the next child of the canvas in this order. Build calls this
    /// after the HUD and the background image and before the tutorial panel and notices, so a
    /// pop-up's place among the canvas children follows from this order.
    /// </summary>
    static void BuildPopUps(Transform pCanvas)
    {
        BuildIdlePopUp(pCanvas);
        BuildCustomerPopUp(pCanvas);
        BuildSettingsPopUp(pCanvas);
        BuildCashierPopUp(pCanvas);
        BuildShelfPopUp(pCanvas);
        BuildDoublePopUp(pCanvas);
        BuildMallSelectionPopUp(pCanvas);
        BuildProductLevelPopUp(pCanvas);
        BuildShopPopUp(pCanvas);
        BuildElevatorPopUp(pCanvas);
        BuildSmallPopUps(pCanvas);
        BuildProductPopUp(pCanvas);
    }

    // The level-up button of an upgrade pop-up (its active face, shown while affordable) and beside it the disabled
    // face (not a button), each with the price text.
    static Button LevelUpButton(Transform pParent, UnityEngine.Events.UnityAction pHandler, out GameObject pActive, out GameObject pDisabled,
        out TextMeshProUGUI pActiveText, out TextMeshProUGUI pDisabledText)
    {
        // The active face is the Button itself. The disabled face is a plain sibling under the
        // same parent with no Button, so clicking it calls nothing. The caller gets both objects
        // and both price texts through the out parameters to switch between them, and also gets
        // the Button back; the product pop-up ignores that return value.
        Button tButton = Handler(pParent, pHandler);
        pActive = tButton.gameObject;
        pActiveText = Label(tButton.transform, "ButtonActiveText");
        pDisabled = Ui("ButtonDisabled", pParent).gameObject;
        pDisabledText = Label(pDisabled.transform, "ButtonDisabledText");
        return tButton;
    }

    // The x1 / multi / max selector of an upgrade pop-up.
    static MultiLevelContainer MultiLevel(Transform pParent, MonoBehaviour pPopUp, string pMultiName)
    {
        // levelNames is indexed 0 to 2, in the same order as the SetLevel0, SetLevel1 and
        // SetLevel2 buttons below. For example, the cashier passes "x5", so its names are x1, x5
        // and MAX. levelText starts at "x1", matching index 0. The toggle button calls
        // ToggleVisible, and the LevelSelection row starts hidden.
        MultiLevelContainer tContainer = SceneKit.Make<MultiLevelContainer>("MultiLevelContainer", pParent, true);
        tContainer.popUp = pPopUp;
        tContainer.levelNames = new[] { "x1", pMultiName, "MAX" };
        Button tToggle = Handler(tContainer.transform, tContainer.ToggleVisible);
        tContainer.levelText = Label(tToggle.transform, "LevelText", "x1");
        GameObject tSelection = Ui("LevelSelection", tContainer.transform).gameObject;
        tContainer.levelSelection = tSelection;
        Handler(tSelection.transform, tContainer.SetLevel0, "x1");
        Handler(tSelection.transform, tContainer.SetLevel1, pMultiName);
        Handler(tSelection.transform, tContainer.SetLevel2, "MAX");
        tSelection.SetActive(false);
        return tContainer;
    }

    /// <summary>
    /// The idle pop-up has two faces under one root: NormalPopUp, which stays active, and
    /// DoubledPopUp, which is set inactive at the end. Only the outer pop-up and the doubled face
    /// start hidden.
    /// </summary>
    static void BuildIdlePopUp(Transform pCanvas)
    {
        PopUpIdle tPopUp = PopUp<PopUpIdle>(pCanvas, "PopUpIdle", "Welcome back!");
        Gui.idlePopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;

        Transform tNormal = Ui("NormalPopUp", tRoot);
        tPopUp.normalPopUp = tNormal.gameObject;
        tPopUp.timeText = Label(tNormal, "TimeText");
        tPopUp.idleCashText = Label(tNormal, "IdleCashText");
        tPopUp.bonusText = Label(tNormal, "BonusText");
        tPopUp.totalText = Label(tNormal, "TotalText");
        Handler(tNormal, tPopUp.Collect, "Collect");
        // The double button and its "Loading video..." label are separate siblings in the normal
        // face, and only the label starts inactive.
        Button tDouble = Handler(tNormal, tPopUp.CollectDouble);
        tPopUp.doubleButton = tDouble.gameObject;
        tPopUp.doubleButtonText = Label(tDouble.transform, "DoubleButtonText");
        tPopUp.doubleButtonLoad = Inactive(Label(tNormal, "DoubleButtonLoad", "Loading video...").gameObject);
        // CollectTriple (more for mega coins) stays reachable; megaTripleButton is the badge that
        // InitPopUp hides and no code shows again.
        Button tTriple = Handler(tNormal, tPopUp.CollectTriple);
        tPopUp.tripleButtonText = Label(tTriple.transform, "TripleButtonText");
        Label(tTriple.transform, "TripleCost", "<sprite=1>5");
        tPopUp.megaTripleButton = Inactive(Label(tNormal, "MegaTripleButton", "<sprite=1>5").gameObject);

        // The doubled face has its own Collect button, wired to ReturnDouble rather than Collect.
        Transform tDoubled = Ui("DoubledPopUp", tRoot);
        tPopUp.doublePopUp = tDoubled.gameObject;
        tPopUp.collectText = Label(tDoubled, "CollectText", "Awesome, you multiplied your idle cash!");
        tPopUp.totalTextDouble = Label(tDoubled, "TotalTextDouble");
        Handler(tDoubled, tPopUp.ReturnDouble, "Collect");
        tDoubled.gameObject.SetActive(false);
    }

    /// <summary>
    /// The cashier, shelf and elevator pop-ups share one layout: texts, a multi-level selector, a
    /// level-up button with its disabled face, and a Close button that calls
    /// GuiManager.RemovePopUps. The middle selector name differs per pop-up: x5 here, x2 for the
    /// shelf and x1 for the elevator.
    /// </summary>
    static void BuildCashierPopUp(Transform pCanvas)
    {
        PopUpCashier tPopUp = PopUp<PopUpCashier>(pCanvas, "PopUpCashier", "Cashier");
        Gui.cashierPopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.floorText = Label(tRoot, "FloorText");
        tPopUp.levelText = Label(tRoot, "LevelText");
        tPopUp.timeNumber = Label(tRoot, "TimeNumber");
        tPopUp.levelUpAddText = Label(tRoot, "LevelUpAddText");
        tPopUp.optimalText = Label(tRoot, "OptimalText");
        tPopUp.progressBar = Picture(tRoot, "ProgressBar");
        tPopUp.progressBarTotal = Picture(tRoot, "ProgressBarTotal");
        tPopUp.multiLevelContainer = MultiLevel(tRoot, tPopUp, "x5");
        tPopUp.levelButton = LevelUpButton(tRoot, tPopUp.LevelUp, out tPopUp.buttonActive, out tPopUp.buttonDisabled,
            out tPopUp.buttonActiveText, out tPopUp.buttonDisabledText);
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static void BuildShelfPopUp(Transform pCanvas)
    {
        PopUpShelf tPopUp = PopUp<PopUpShelf>(pCanvas, "PopUpShelf", "Stock");
        Gui.shelfPopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.floorText = Label(tRoot, "FloorText");
        tPopUp.levelText = Label(tRoot, "LevelText");
        tPopUp.shelfSpaceText = Label(tRoot, "ShelfSpaceText");
        tPopUp.timeNumber = Label(tRoot, "TimeNumber");
        tPopUp.levelUpAddText = Label(tRoot, "LevelUpAddText");
        tPopUp.optimalText = Label(tRoot, "OptimalText");
        // Only the shelf pop-up gets an ArrowTransform and an extra "Reset shelves" button wired
        // to ResetShelfs.
        tPopUp.arrowTransform = Ui("ArrowTransform", tRoot);
        tPopUp.multiLevelContainer = MultiLevel(tRoot, tPopUp, "x2");
        tPopUp.levelButton = LevelUpButton(tRoot, tPopUp.LevelUp, out tPopUp.buttonActive, out tPopUp.buttonDisabled,
            out tPopUp.buttonActiveText, out tPopUp.buttonDisabledText);
        Handler(tRoot, tPopUp.ResetShelfs, "Reset shelves");
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static void BuildElevatorPopUp(Transform pCanvas)
    {
        PopUpElevator tPopUp = PopUp<PopUpElevator>(pCanvas, "PopUpElevator", "Elevator");
        Gui.elevatorPopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.floorText = Label(tRoot, "FloorText");
        tPopUp.levelText = Label(tRoot, "LevelText");
        tPopUp.capacityText = Label(tRoot, "CapacityText");
        tPopUp.capacityNowText = Label(tRoot, "CapacityNowText");
        tPopUp.durationNowText = Label(tRoot, "DurationNowText");
        tPopUp.timeNumber = Label(tRoot, "TimeNumber");
        tPopUp.levelUpAddText = Label(tRoot, "LevelUpAddText");
        tPopUp.levelUpTimeAdd = Label(tRoot, "LevelUpTimeAdd");
        tPopUp.optimalText = Label(tRoot, "OptimalText");
        tPopUp.progressBar = Picture(tRoot, "ProgressBar");
        tPopUp.progressBarTotal = Picture(tRoot, "ProgressBarTotal");
        tPopUp.multiLevelContainer = MultiLevel(tRoot, tPopUp, "x1");
        tPopUp.levelButton = LevelUpButton(tRoot, tPopUp.LevelUp, out tPopUp.buttonActive, out tPopUp.buttonDisabled,
            out tPopUp.buttonActiveText, out tPopUp.buttonDisabledText);
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static void BuildProductLevelPopUp(Transform pCanvas)
    {
        PopUpProductLevel tPopUp = PopUp<PopUpProductLevel>(pCanvas, "PopUpProductLevel", "Product");
        Gui.productLevelPopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.floorText = Label(tRoot, "FloorText");
        tPopUp.productText = Label(tRoot, "ProductText");
        tPopUp.segmentText = Label(tRoot, "SegmentText");
        tPopUp.levelText = Label(tRoot, "LevelText");
        tPopUp.costText = Label(tRoot, "CostText");
        tPopUp.levelUpAddText = Label(tRoot, "LevelUpAddText");
        tPopUp.productImage = Picture(tRoot, "ProductImage");
        tPopUp.nextUpgradeTextInfo = Label(tRoot, "NextUpgradeTextInfo", "Next upgrade at");
        tPopUp.nextUpgradeText = Label(tRoot, "NextUpgradeText");

        // The product pop-up keeps three groups under its root: the progress bar container, the
        // cash container with the level-up button wired to LevelUpCash, and the coin container.
        // Only the coin container is set inactive here.
        Transform tBar = Ui("BarContainer", tRoot);
        tPopUp.barContainer = tBar.gameObject;
        tPopUp.backBar = Picture(tBar, "BackBar");
        tPopUp.frontBar = Picture(tBar, "FrontBar");

        Transform tCash = Ui("CashContainer", tRoot);
        tPopUp.cashContainer = tCash.gameObject;
        // The returned Button is discarded because this pop-up stores only the two faces and their
        // texts.
        LevelUpButton(tCash, tPopUp.LevelUpCash, out tPopUp.buttonActive, out tPopUp.buttonDisabled,
            out tPopUp.buttonActiveText, out tPopUp.buttonDisabledText);

        Transform tCoins = Ui("CoinContainer", tRoot);
        tPopUp.coinContainer = tCoins.gameObject;
        tPopUp.productImageOld = Picture(tCoins, "ProductImageOld");
        tPopUp.oldUpgrade = Label(tCoins, "OldUpgrade");
        tPopUp.oldPrice = Label(tCoins, "OldPrice");
        tPopUp.productImageNew = Picture(tCoins, "ProductImageNew");
        tPopUp.productImageMask = Picture(tCoins, "ProductImageMask");
        tPopUp.newUpgrade = Label(tCoins, "NewUpgrade");
        tPopUp.newPrice = Label(tCoins, "NewPrice");
        tPopUp.researchTimeText = Label(tCoins, "ResearchTimeText");
        // The coin container's button calls LevelUpCoins, and only its text label is kept on the
        // pop-up.
        Button tSkip = Handler(tCoins, tPopUp.LevelUpCoins);
        tPopUp.buttonActiveTextCoins = Label(tSkip.transform, "ButtonActiveTextCoins");
        tCoins.gameObject.SetActive(false);

        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static void BuildDoublePopUp(Transform pCanvas)
    {
        // The boosters are items under the scroll view's Content object. The video booster sits
        // directly in Content, and the mega-coin boosters sit in the MegaBoosters group.
        PopUpDoubleSpeed tPopUp = PopUp<PopUpDoubleSpeed>(pCanvas, "PopUpDoubleSpeed", "Boosters");
        Gui.doublePopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.incomeText = Label(tRoot, "IncomeText", "Boost your income!");
        tPopUp.scrollRect = SceneKit.Make<ScrollRect>("ScrollView", tRoot, true);
        Transform tContent = Ui("Content", tPopUp.scrollRect.transform);

        // The last Booster argument is the minimum floor: 2 for the video booster and 3 for every
        // booster in the mega group.
        BoosterItem tDouble = Booster(tContent, "DoubleSpeedItem", "2x speed (watch a video)", 2);
        Button tDoubleButton = Handler(tDouble.transform, tPopUp.SetDoubleWarpButton, "Watch video");
        tPopUp.doubleButton = tDoubleButton.gameObject;
        // Each Disabled cover starts inactive, and its Available label is its child, so that text
        // shows only while the cover is active. The cover is added after the item's button, so it
        // is a later sibling drawn over it.
        tPopUp.disabledDouble = Inactive(Cover(tDouble.transform, "DisabledDouble"));
        tPopUp.availableDouble = Label(tPopUp.disabledDouble.transform, "AvailableDouble");

        Transform tMega = Ui("MegaBoosters", tContent);
        // superCashContainer is an array with exactly one entry, the MegaBoosters group that holds
        // all the mega-coin items.
        tPopUp.superCashContainer = new[] { tMega.gameObject };

        tPopUp.tripleSpeedItem = Booster(tMega, "TripleSpeedItem", "3x speed", 3);
        // The triple item gets two buttons: one labelled "MC 1" that calls SetTimeWarpTripple, and
        // one with no label that calls SetTrippleWarpButton.
        Handler(tPopUp.tripleSpeedItem.transform, tPopUp.SetTimeWarpTripple, "MC 1");
        Handler(tPopUp.tripleSpeedItem.transform, tPopUp.SetTrippleWarpButton);
        tPopUp.disabledTriple = Inactive(Cover(tPopUp.tripleSpeedItem.transform, "DisabledTriple"));
        tPopUp.availableTriple = Label(tPopUp.disabledTriple.transform, "AvailableTriple");

        tPopUp.quadSpeedItem = Booster(tMega, "QuadSpeedItem", "4x speed", 3);
        Handler(tPopUp.quadSpeedItem.transform, tPopUp.SetTimeWarpMega, "MC 2");
        tPopUp.disabled4X = Inactive(Cover(tPopUp.quadSpeedItem.transform, "Disabled4X"));
        tPopUp.available4X = Label(tPopUp.disabled4X.transform, "Available4X");

        // The spinner, elevator burn and joker items have only a price button each, with no
        // Disabled cover or Available label on the pop-up.
        BoosterItem tSpinner = Booster(tMega, "SpinnerItem", "Sign spinner: +25% sales", 3);
        Handler(tSpinner.transform, tPopUp.SetSpinnerCoins, "MC 1");
        BoosterItem tBurn = Booster(tMega, "ElevatorBurnItem", "Elevator burn: unlimited restock", 3);
        Handler(tBurn.transform, tPopUp.ActivateElevatorBurn, "MC 2");
        BoosterItem tJoker = Booster(tMega, "JokerItem", "Joker: a customer who always buys", 3);
        Handler(tJoker.transform, tPopUp.SetJoker, "MC 3");

        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    // A booster of the boosters pop-up, locked under an overlay until its floor (or a later mall).
    static BoosterItem Booster(Transform pParent, string pName, string pInfo, int pMinFloor)
    {
        // Every booster gets minMall 1 and starts covered. Its Overlay is a Cover that is left
        // active, so the item's buttons take no clicks until code hides the overlay. UnlockText is
        // a child of the overlay, so it hides along with it.
        BoosterItem tItem = SceneKit.Make<BoosterItem>(pName, pParent, true);
        tItem.minFloor = pMinFloor;
        tItem.minMall = 1;
        Label(tItem.transform, "Info", pInfo);
        tItem.overlay = Cover(tItem.transform, "Overlay");
        tItem.unlockText = Label(tItem.overlay.transform, "UnlockText");
        return tItem;
    }
}
