// The start: the GUI of scene 1 (the mall), built in code as the scene file holds it: the canvas with the
// GuiManager, the HUD, the world-anchored HUD buttons, the pop-ups with their items and prefabs, the notice
// panels and the tutorial panel. Pop-ups start inactive; each handler the scene calls sits on a button named
// after it (persistent call, so copies keep it).
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene1Gui
{
    // What the world builder reads.
    public static Canvas Canvas;
    public static GuiManager Gui;
    public static Transform ButtonContainer;        // the floors' UI buttons are instantiated here (FloorBase)
    public static Transform ArrowContainer;         // tutorial arrows
    public static Transform ArrowPrefab;            // GuiManager.arrowPreFab (ArrowButton + UIElementAnchor)
    public static Transform ProductButtonPrefab;    // FloorManager.productButton (ButtonProduct + Button + UIElementAnchor)
    public static Button OpenMallButton;            // FloorManager.openMallButton (ButtonOpenMall)
    public static NotificationManager Notifications;
    public static TutorialManager Tutorial;
    public static GameObject TutorialPanel;

    public static void Build()
    {
        GameObject tRoot = SceneKit.Make("Canvas", null, true);
        Canvas = SceneKit.Add<Canvas>(tRoot);
        tRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
        Gui = SceneKit.Add<GuiManager>(tRoot);
        Transform tCanvas = tRoot.transform;
        Gui.canvas = Canvas;
        Gui.upColor = new Color(0.2f, 0.8f, 0.2f, 1f);
        Gui.neutralColor = Color.white;
        Gui.downColor = new Color(0.9f, 0.2f, 0.2f, 1f);

        ButtonContainer = Ui("ButtonContainer", tCanvas);
        Gui.buttonContainer = ButtonContainer;
        BuildAnchoredButtons(ButtonContainer);
        ArrowContainer = Ui("ArrowContainer", tCanvas);
        Gui.arrowContainer = ArrowContainer;
        ArrowPrefab = BuildArrowPrefab();
        Gui.arrowPreFab = ArrowPrefab;
        ProductButtonPrefab = BuildProductButtonPrefab();

        BuildHud(Ui("Hud", tCanvas));

        GameObject tBackground = Ui("BackgroundImage", tCanvas).gameObject;
        SceneKit.Add<Image>(tBackground);
        Gui.backgroundImage = tBackground.GetComponent<RectTransform>();
        Handler(tBackground.transform, Gui.BackgroundButton);
        tBackground.SetActive(false);

        BuildPopUps(tCanvas);
        BuildTutorialPanel(tCanvas);
        BuildNotifications(tCanvas);

        GameObject tLoading = Ui("LoadingContainer", tCanvas).gameObject;
        Label(tLoading.transform, "LoadingText", "Loading...");
        Gui.loadingContainer = tLoading;
        tLoading.SetActive(false);
    }

    // The HUD: cash, idle income, mega coins, booster icons and the pop-up buttons.
    static void BuildHud(Transform pHud)
    {
        Gui.currentCash = Label(pHud, "CurrentCash");
        Gui.idleMoney = Label(pHud, "IdleMoney");
        Gui.idleTrendUp = Picture(pHud, "IdleTrendUp").rectTransform;

        GameObject tMegaDisplay = Ui("MegaCoinsDisplay", pHud).gameObject;
        Gui.megaCoinsDisplay = tMegaDisplay;
        Gui.megaCoinsText = Label(tMegaDisplay.transform, "MegaCoinsText");
        tMegaDisplay.SetActive(false);

        Gui.speedIcon = BoosterIcon(pHud, "SpeedIcon");
        Gui.bonusIcon = BoosterIcon(pHud, "BonusIcon");
        Gui.elevatorIcon = BoosterIcon(pHud, "ElevatorIcon");
        Gui.premiumLive = Inactive(Label(pHud, "PremiumLive", "x2 sales (premium)").gameObject);
        Gui.premiumIdle = Inactive(Label(pHud, "PremiumIdle", "x2 idle cash (premium)").gameObject);

        Handler(pHud, Gui.SettingsPopUp, "Settings");

        Button tShop = Handler(pHud, Gui.ShopPopUp, "Shop");
        Gui.megaCoinsButton = Inactive(tShop.gameObject);
        Gui.shopOutline = Inactive(Outline(tShop.transform, "ShopOutline"));
        Gui.shopFlare = Inactive(Picture(tShop.transform, "ShopFlare").gameObject);
        Transform tWait = Ui("ShopWaitTimeContainer", tShop.transform);
        Gui.shopWaitTimeContainer = tWait.gameObject;
        Gui.shopWaitTime = Label(tWait, "ShopWaitTime");
        Gui.megaCoinsTutorialArrow = Inactive(Label(tShop.transform, "MegaCoinsTutorialArrow", "Get your mega coins here!").gameObject);

        Handler(pHud, Gui.ShopPopUpCash, "Premium");

        Button tBoosters = Handler(pHud, Gui.DoublePopUp, "Boosters");
        Gui.timeWarpButton = Inactive(tBoosters.gameObject);
        Gui.speedTutorialArrow = Inactive(Label(tBoosters.transform, "SpeedTutorialArrow", "Speed up your mall here!").gameObject);

        Transform tMall = Ui("MallButtonContainer", pHud);
        Gui.mallButtonContainer = Inactive(tMall.gameObject);
        Button tMallButton = Handler(tMall, Gui.MallSelectPopUp, "Malls");
        Gui.mallButtonNormal = Picture(tMallButton.transform, "MallButtonNormal").gameObject;
        Gui.mallButtonHighlight = Inactive(Outline(tMallButton.transform, "MallButtonHighlight"));
        Gui.mallTutorialArrow = Inactive(Label(tMallButton.transform, "MallTutorialArrow", "A new mall is waiting!").gameObject);

        Handler(pHud, Gui.CustomerPopUp, "Customers");

        Transform tSpeed = Ui("SpeedButtons", pHud);
        Handler(tSpeed, Gui.SetSpeed1, "x1");
        Handler(tSpeed, Gui.SetSpeed2, "x2");
        Handler(tSpeed, Gui.SetSpeed5, "x3");
        Handler(tSpeed, Gui.SetSpeed10, "x10");
        Handler(tSpeed, Gui.SetSpeed25, "x100");
    }

    // A booster icon of the HUD (shown by FloorManager while its booster runs); a tap opens the boosters.
    static BoosterIcon BoosterIcon(Transform pParent, string pName)
    {
        GameObject tObject = Ui(pName, pParent).gameObject;
        SceneKit.Add<Image>(tObject);
        BoosterIcon tIcon = SceneKit.Add<BoosterIcon>(tObject);
        tIcon.button = SceneKit.Add<Button>(tObject);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(tIcon.button.onClick, Gui.DoublePopUp);
        tIcon.multiText = Label(tObject.transform, "MultiText");
        tIcon.timeText = Label(tObject.transform, "TimeText");
        tObject.SetActive(false);
        return tIcon;
    }

    // The HUD buttons that follow a world object (FloorManager.Awake sets their anchors).
    static void BuildAnchoredButtons(Transform pContainer)
    {
        Button tNewFloor = Handler(pContainer, Gui.BuyFloor);
        Gui.newFloorButton = tNewFloor.gameObject;
        UIElementAnchor tAnchor = SceneKit.Add<UIElementAnchor>(tNewFloor.gameObject);
        ButtonNewFloor tButtonNewFloor = SceneKit.Add<ButtonNewFloor>(tNewFloor.gameObject);
        tButtonNewFloor.anchor = tAnchor;
        Label(tNewFloor.transform, "NewFloorLabel", "New floor");
        Gui.newFloorCost = Label(tNewFloor.transform, "NewFloorCost");
        tButtonNewFloor.outline = Inactive(Outline(tNewFloor.transform, "Outline"));
        tButtonNewFloor.newFloorGlow = Inactive(Picture(tNewFloor.transform, "NewFloorGlow").gameObject);
        Transform tUpdate = UpdateElements(tNewFloor.transform, out tButtonNewFloor.arrowPulse, out tButtonNewFloor.arrowScale);
        tButtonNewFloor.updateElements = tUpdate;

        Button tNewFloorCoins = Handler(pContainer, Gui.BuyFloorCoins);
        Gui.newFloorButtonMegaCoins = Inactive(tNewFloorCoins.gameObject);
        tAnchor = SceneKit.Add<UIElementAnchor>(tNewFloorCoins.gameObject);
        ButtonNewFloorMegaCoins tButtonCoins = SceneKit.Add<ButtonNewFloorMegaCoins>(tNewFloorCoins.gameObject);
        tButtonCoins.anchor = tAnchor;
        Label(tNewFloorCoins.transform, "NewFloorLabel", "New floor");
        Gui.newFloorCostMegaCoins = Label(tNewFloorCoins.transform, "NewFloorCostMegaCoins");
        tButtonCoins.outline = Inactive(Outline(tNewFloorCoins.transform, "Outline"));
        tButtonCoins.newFloorGlow = Inactive(Picture(tNewFloorCoins.transform, "NewFloorGlow").gameObject);
        tButtonCoins.updateElements = UpdateElements(tNewFloorCoins.transform, out tButtonCoins.arrowPulse, out tButtonCoins.arrowScale);

        Button tPrestige = Handler(pContainer, Gui.PrestigePopUp, "Prestige");
        SceneKit.Add<UIElementAnchor>(tPrestige.gameObject);
        Gui.prestigeButton = Inactive(tPrestige.gameObject);

        Button tElevator = SceneKit.Button(pContainer, "ElevatorButton", "Elevator");
        SceneKit.Add<UIElementAnchor>(tElevator.gameObject);
        ButtonElevator tButtonElevator = SceneKit.Add<ButtonElevator>(tElevator.gameObject);
        tButtonElevator.arrowTransform = Ui("ArrowTransform", tElevator.transform);
        tButtonElevator.updateElements = UpdateElements(tElevator.transform, out tButtonElevator.arrowPulse, out tButtonElevator.arrowScale);
        Gui.elevatorButton = tElevator.gameObject;    // active: UpdateGuiButtons hides it only in mall 1 before the tutorial ends

        OpenMallButton = SceneKit.Button(pContainer, "OpenMallButton", "Open the mall");
        SceneKit.Add<UIElementAnchor>(OpenMallButton.gameObject);
        SceneKit.Add<ButtonOpenMall>(OpenMallButton.gameObject);
        OpenMallButton.gameObject.SetActive(false);
    }

    // The pulsing arrows of an upgradable button, hidden until the code shows them.
    static Transform UpdateElements(Transform pParent, out RectTransform pArrowPulse, out RectTransform pArrowScale)
    {
        Transform tUpdate = Ui("UpdateElements", pParent);
        pArrowPulse = Picture(tUpdate, "ArrowPulse").rectTransform;
        pArrowScale = Picture(tUpdate, "ArrowScale").rectTransform;
        tUpdate.gameObject.SetActive(false);
        return tUpdate;
    }

    // The tutorial arrow prefab: follows the button's world anchor; its click calls back once.
    static Transform BuildArrowPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("ArrowButton", true, typeof(Image), typeof(UIElementAnchor), typeof(ArrowButton));
        tPrefab.GetComponent<ArrowButton>().anchor = tPrefab.GetComponent<UIElementAnchor>();
        tPrefab.GetComponent<Image>().sprite = SceneKit.Sprite("ArrowButton");
        Label(tPrefab.transform, "ArrowText", "Tap here!");
        return tPrefab.transform;
    }

    // ---- small makers ----

    static Transform Ui(string pName, Transform pParent)
    {
        return SceneKit.Make(pName, pParent, true).transform;
    }

    static TextMeshProUGUI Label(Transform pParent, string pName, string pText = "")
    {
        return (TextMeshProUGUI)SceneKit.Text(pParent, pName, pText);
    }

    static Image Picture(Transform pParent, string pName)
    {
        Image tImage = SceneKit.Make<Image>(pName, pParent, true);
        tImage.sprite = SceneKit.Sprite(pName);
        return tImage;
    }

    // A highlight that pulses with FloorManager.GlobalPulse.
    static GameObject Outline(Transform pParent, string pName)
    {
        GameObject tOutline = Picture(pParent, pName).gameObject;
        SceneKit.Add<HighlightPulse>(tOutline);
        return tOutline;
    }

    static Button Handler(Transform pParent, UnityAction pHandler, string pLabel = null)
    {
        return SceneKit.Button(pParent, pHandler, pLabel);
    }

    static GameObject Inactive(GameObject pObject)
    {
        pObject.SetActive(false);
        return pObject;
    }

    // A cover drawn over its siblings (a lock or a disabled state): while active, their buttons take no clicks.
    static GameObject Cover(Transform pParent, string pName)
    {
        return SceneKit.Make<RaycastCover>(pName, pParent, true).gameObject;
    }
}

// The start's stand-in for a full-size Image drawn on top: Unity's raycast stops at it, so the buttons beside it
// (its siblings and theirs) can't be clicked while it is active.
public class RaycastCover : MonoBehaviour
{
}
