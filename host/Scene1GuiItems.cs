// The start: scene 1's list pop-ups (customers, products) with their item prefabs, the floors' product button
// prefab, the notice panels of NotificationManager and the tutorial panel of TutorialManager.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene1Gui
{
    /// <summary>
    /// Pictures builds exactly this many images per group, named 1 to 3.
    /// </summary>
    const int CustomerPictures = 3;     // portraits shown per customer group (ContentManager.customers[i].customerSprite)

    /// <summary>
    /// The pop-up's RectTransform goes to GuiManager.customerPopUp. The scroll view, the container
    /// and both prefabs are handed to CustomerPopUp.
    /// </summary>
    static void BuildCustomerPopUp(Transform pCanvas)
    {
        CustomerPopUp tPopUp = PopUp<CustomerPopUp>(pCanvas, "PopUpCustomers", "Customers");
        Gui.customerPopUp = RectOf(tPopUp);
        Transform tRoot = tPopUp.transform;
        tPopUp.scrollRect = SceneKit.Make<ScrollRect>("ScrollView", tRoot, true);
        // Ui returns a Transform; the as-cast yields null rather than throwing if the object
        // carries no RectTransform.
        tPopUp.container = Ui("Container", tPopUp.scrollRect.transform) as RectTransform;
        tPopUp.customerPreFab = BuildCustomerItemPrefab();
        tPopUp.spacerSmallPreFab = SceneKit.Prefab("SpacerSmall", true).transform;
        Handler(tRoot, Gui.RemovePopUps, "Close");
    }

    static Transform BuildCustomerItemPrefab()
    {
        // The item prefab carries an Image and a CustomerItem; every field wired below is a child
        // of the prefab, so the references stay inside its hierarchy.
        GameObject tPrefab = SceneKit.Prefab("CustomerItem", true, typeof(Image), typeof(CustomerItem));
        CustomerItem tItem = tPrefab.GetComponent<CustomerItem>();
        tItem.customer = Label(tPrefab.transform, "Customer");
        // The listener targets this prefab's own CustomerItem.BuyButton. CustomerItem stores the
        // button's Transform, not the Button, and the button's label is a child of it.
        Button tBuy = Handler(tPrefab.transform, tItem.BuyButton);
        tItem.buyButton = tBuy.transform;
        tItem.buyButtonText = Label(tBuy.transform, "BuyButtonText");
        // The outline and the upgrade arrows start hidden, so a fresh item shows only the name and
        // the buy button.
        tItem.buttonBGOutline = Inactive(Outline(tPrefab.transform, "ButtonBGOutline"));
        tItem.updateElements = UpdateElements(tPrefab.transform, out tItem.arrowPulse, out tItem.arrowScale);
        return tPrefab.transform;
    }

    // The products pop-up (no code opens it in this version; its list is made by CreatePopUp).
    static void BuildProductPopUp(Transform pCanvas)
    {
        PopUpProduct tPopUp = PopUp<PopUpProduct>(pCanvas, "PopUpProduct", "Products");
        Transform tRoot = tPopUp.transform;
        // FloorText sits on the pop-up root, outside the scroll view, so it does not scroll with
        // the list.
        tPopUp.floorText = Label(tRoot, "FloorText");
        tPopUp.scrollRect = SceneKit.Make<ScrollRect>("ScrollView", tRoot, true);
        tPopUp.container = Ui("Container", tPopUp.scrollRect.transform) as RectTransform;
        // The fitter and the vertical layout group both sit on the container, so the list stacks
        // its rows top to bottom and grows with them.
        tPopUp.contentSizeFitter = SceneKit.Add<ContentSizeFitter>(tPopUp.container.gameObject);
        tPopUp.verticalLayoutGroup = SceneKit.Add<VerticalLayoutGroup>(tPopUp.container.gameObject);
        tPopUp.arrowTransform = Ui("ArrowTransform", tRoot);

        // One prefab is built per kind of row: category header, product, combo, combo headline,
        // locked segment, and two spacer sizes.
        GameObject tCategory = SceneKit.Prefab("CategoryItem", true, typeof(CategoryItem));
        tCategory.GetComponent<CategoryItem>().categoryText = Label(tCategory.transform, "CategoryText");
        tPopUp.categoryPreFab = tCategory.transform;
        tPopUp.productPreFab = BuildProductItemPrefab();
        tPopUp.comboPreFab = BuildComboItemPrefab();
        GameObject tHeadLine = SceneKit.Prefab("ComboHeadLineItem", true, typeof(ComboHeadLineItem));
        tHeadLine.GetComponent<ComboHeadLineItem>().multiplierText = Label(tHeadLine.transform, "MultiplierText");
        tHeadLine.GetComponent<ComboHeadLineItem>().comboText = Label(tHeadLine.transform, "ComboText");
        tPopUp.comboHeadLine = tHeadLine.transform;
        tPopUp.segmentLockedPreFab = BuildSegmentLockedPrefab();
        tPopUp.spacerPreFab = SceneKit.Prefab("Spacer", true).transform;
        tPopUp.spacerSmallPreFab = SceneKit.Prefab("SpacerSmall", true).transform;

        // A button under the pop-up root, labelled "Show the products", calls CreatePopUp
        // directly.
        Handler(tRoot, tPopUp.CreatePopUp, "Show the products");
    }

    static Transform BuildProductItemPrefab()
    {
        // The product row starts with Buy and Select visible; the Selected and Locked labels, the
        // outline and the flare start hidden.
        GameObject tPrefab = SceneKit.Prefab("ProductItem", true, typeof(Image), typeof(ProductItem));
        ProductItem tItem = tPrefab.GetComponent<ProductItem>();
        Transform tRoot = tPrefab.transform;
        tItem.productImage = Picture(tRoot, "ProductImage");
        tItem.productName = Label(tRoot, "ProductName");
        tItem.sellText = Label(tRoot, "SellText");
        // The row stores the buy button as a GameObject, and CostText is its child, so hiding the
        // button hides the cost with it.
        Button tBuy = Handler(tRoot, tItem.Buy);
        tItem.buyButton = tBuy.gameObject;
        tItem.costText = Label(tBuy.transform, "CostText");
        tItem.selectButton = Handler(tRoot, tItem.Select, "Select").gameObject;
        tItem.selectedButton = Inactive(Label(tRoot, "SelectedButton", "Selected").gameObject);
        tItem.lockedButton = Inactive(Label(tRoot, "LockedButton", "Locked").gameObject);
        tItem.buttonBGOutline = Inactive(Outline(tRoot, "ButtonBGOutline"));
        tItem.flare = Inactive(Picture(tRoot, "Flare").gameObject);
        tItem.updateElements = UpdateElements(tRoot, out tItem.arrowPulse, out tItem.arrowScale);
        tItem.arrowTransform = Ui("ArrowTransform", tRoot);
        return tRoot;
    }

    static Transform BuildComboItemPrefab()
    {
        // ComboItem has no Image; the fitter on its container sizes it to the pieces placed there.
        GameObject tPrefab = SceneKit.Prefab("ComboItem", true, typeof(ComboItem));
        ComboItem tItem = tPrefab.GetComponent<ComboItem>();
        tItem.container = Ui("Container", tPrefab.transform) as RectTransform;
        tItem.contentSizeFitter = SceneKit.Add<ContentSizeFitter>(tItem.container.gameObject);

        // Five piece prefabs are referenced by ComboItem: product, multiple, plus, equals and
        // spacer.
        GameObject tProduct = SceneKit.Prefab("ProductComboItem", true, typeof(ProductComboItem));
        ProductComboItem tProductItem = tProduct.GetComponent<ProductComboItem>();
        tProductItem.productImage = Picture(tProduct.transform, "ProductImage");
        tProductItem.forbiddenImage = Picture(tProduct.transform, "ForbiddenImage");
        tProductItem.multiplierImage = Picture(tProduct.transform, "MultiplierImage");
        tProductItem.multiplier = Label(tProduct.transform, "Multiplier");
        tItem.productComboItemPreFab = tProduct.transform;

        GameObject tMultiple = SceneKit.Prefab("MultipleComboItem", true, typeof(MultipleItem));
        tMultiple.GetComponent<MultipleItem>().multipleText = Label(tMultiple.transform, "MultipleText");
        tItem.multipleComboItemPreFab = tMultiple.transform;

        // The plus and equals pieces carry no script; each is a fixed "+" or "=" label.
        GameObject tPlus = SceneKit.Prefab("PlusComboItem", true);
        Label(tPlus.transform, "Plus", "+");
        tItem.plusComboItemPreFab = tPlus.transform;
        GameObject tEquals = SceneKit.Prefab("EqualsComboItem", true);
        Label(tEquals.transform, "Equals", "=");
        tItem.equalsComboItemPreFab = tEquals.transform;
        tItem.spacerComboItemPreFab = SceneKit.Prefab("SpacerComboItem", true).transform;
        return tPrefab.transform;
    }

    static Transform BuildSegmentLockedPrefab()
    {
        // The locked-segment row has two groups: BuyObjects, with the unlock button and its info
        // text, and LockedObjects, with the reach text. Each group holds three customer pictures.
        GameObject tPrefab = SceneKit.Prefab("SegmentLockedItem", true, typeof(Image), typeof(SegmentLockedItem));
        SegmentLockedItem tItem = tPrefab.GetComponent<SegmentLockedItem>();
        Transform tRoot = tPrefab.transform;
        tItem.buttonBGOutline = Inactive(Outline(tRoot, "ButtonBGOutline"));
        tItem.flare = Inactive(Picture(tRoot, "Flare").gameObject);
        tItem.updateElements = UpdateElements(tRoot, out tItem.arrowPulse, out tItem.arrowScale);

        Transform tBuy = Ui("BuyObjects", tRoot);
        tItem.buyObjects = tBuy.gameObject;
        // This yields BuyCustomer1, BuyCustomer2 and BuyCustomer3.
        tItem.buySprites = Pictures(tBuy, "BuyCustomer");
        Button tUnlock = Handler(tBuy, tItem.UnlockButton);
        // InfoText is a child of the unlock button.
        tItem.infoText = Label(tUnlock.transform, "InfoText");

        Transform tLocked = Ui("LockedObjects", tRoot);
        tItem.lockedObjects = tLocked.gameObject;
        tItem.lockedSprites = Pictures(tLocked, "LockedCustomer");
        tItem.reachText = Label(tLocked, "ReachText");
        return tRoot;
    }

    static Image[] Pictures(Transform pParent, string pName)
    {
        // Names count from 1: i=0 gives pName + "1". Picture also loads the sprite of that same
        // name.
        Image[] tImages = new Image[CustomerPictures];
        for (int i = 0; i < tImages.Length; i++)
        {
            tImages[i] = Picture(pParent, pName + (i + 1));
        }
        return tImages;
    }

    // The product button of a floor (FloorBase instantiates it into the button container and anchors it).
    static Transform BuildProductButtonPrefab()
    {
        // The root carries Image, Button, UIElementAnchor and ButtonProduct; no listener is added
        // to that Button here.
        GameObject tPrefab = SceneKit.Prefab("ProductButton", true, typeof(Image), typeof(Button), typeof(UIElementAnchor), typeof(ButtonProduct));
        ButtonProduct tButton = tPrefab.GetComponent<ButtonProduct>();
        Transform tRoot = tPrefab.transform;
        tButton.productPicture = Picture(tRoot, "ProductPicture");
        tButton.selectBox = Picture(tRoot, "SelectBox");
        tButton.upgradeOverlay = Picture(tRoot, "UpgradeOverlay");
        // Hiding the overlay also hides the UpgradeTime label built inside it.
        tButton.upgradeOverlay.gameObject.SetActive(false);
        tButton.upgradeTime = Label(tButton.upgradeOverlay.transform, "UpgradeTime");
        tButton.moneyText = Label(tRoot, "MoneyText");
        tButton.moneyFadeText = Label(tRoot, "MoneyFadeText");
        tButton.moneyFadeText.gameObject.SetActive(false);
        tButton.buttonBGOutline = Inactive(Outline(tRoot, "ButtonBGOutline"));
        tButton.buttonBGOutlineCoins = Inactive(Outline(tRoot, "ButtonBGOutlineCoins"));
        tButton.megaUpgradeShine = Inactive(Label(tRoot, "MegaUpgradeShine", "Tier upgrade!").gameObject);
        tButton.arrowTransform = Ui("ArrowTransform", tRoot);
        // The second arrow group is built by hand because UpdateElements always names its group
        // "UpdateElements". Both groups start hidden.
        tButton.updateElements = UpdateElements(tRoot, out tButton.arrowPulse, out tButton.arrowScale);
        Transform tCoins = Ui("UpdateElementsCoins", tRoot);
        tButton.arrowPulseCoins = Picture(tCoins, "ArrowPulseCoins").rectTransform;
        tButton.arrowScaleCoins = Picture(tCoins, "ArrowScaleCoins").rectTransform;
        tCoins.gameObject.SetActive(false);
        tButton.updateElementsCoins = tCoins;
        return tRoot;
    }

    // NotificationManager with a panel for each notice the code asks for (MakeNotification's names); no code asks
    // for a NotificationCustomers panel.
    static void BuildNotifications(Transform pCanvas)
    {
        // NotificationManager is made under the canvas; its background starts hidden.
        Notifications = SceneKit.Make<NotificationManager>("Notifications", pCanvas, true);
        Transform tRoot = Notifications.transform;
        Notifications.background = Inactive(Picture(tRoot, "NotificationBackground").gameObject);

        // Two panels get an extra script on top of what Notice builds, and their extra fields are
        // wired below.
        NotificationMegaCoins tMegaCoins = SceneKit.Add<NotificationMegaCoins>(Notice(tRoot, "NewMegaCoins", "You got mega coins!"));
        tMegaCoins.countText = Label(tMegaCoins.transform, "CountText");
        tMegaCoins.coin1 = Picture(tMegaCoins.transform, "Coin1");
        tMegaCoins.coin2 = Picture(tMegaCoins.transform, "Coin2");
        tMegaCoins.coin3 = Picture(tMegaCoins.transform, "Coin3");
        tMegaCoins.coin4 = Picture(tMegaCoins.transform, "Coin4");
        tMegaCoins.coin5 = Picture(tMegaCoins.transform, "Coin5");
        // Six coin pictures, Coin1 to Coin6, each loading the sprite of its name.
        tMegaCoins.coin6 = Picture(tMegaCoins.transform, "Coin6");

        NotificationProduct tProduct = SceneKit.Add<NotificationProduct>(Notice(tRoot, "NewProduct", "New product unlocked:"));
        tProduct.product = Picture(tProduct.transform, "Product");
        tProduct.productName = Label(tProduct.transform, "ProductName");

        // allNotifications holds all eleven panels, each named as the code asks for it.
        Notifications.allNotifications = new[]
        {
            tMegaCoins.gameObject,
            tProduct.gameObject,
            Notice(tRoot, "NewMall", "A new mall is available! Open it with the mall button."),
            Notice(tRoot, "TopFloor", "You built the top floor of this mall!"),
            Notice(tRoot, "JokerBooster", "The joker is on its way: a customer who always buys."),
            Notice(tRoot, "StarterPack", "Starter pack bought: premium and 10 mega coins!"),
            Notice(tRoot, "PremiumSell", "Premium: every sale now earns x2!"),
            Notice(tRoot, "PremiumIdle", "Premium: idle cash now runs for 2 hours!"),
            Notice(tRoot, "SaveSuccess", "Your game is saved in the cloud."),
            Notice(tRoot, "NoInternet", "No video available. Check your internet connection."),
            Notice(tRoot, "NoInternetError", "Cannot reach the server. Check your internet connection."),
        };
    }

    // A notice panel named as the code asks for it, inactive, with its message and a close button.
    static GameObject Notice(Transform pParent, string pName, string pMessage)
    {
        // Each notice is a UI object with an Image, its message label and an OK button, and it
        // starts hidden.
        GameObject tPanel = Ui(pName, pParent).gameObject;
        SceneKit.Add<Image>(tPanel);
        Label(tPanel.transform, "Message", pMessage);
        // OK calls CancelNotification on the manager, so Notifications must already be set, as it
        // is before any call to Notice.
        Handler(tPanel.transform, Notifications.CancelNotification, "OK");
        tPanel.SetActive(false);
        return tPanel;
    }

    // TutorialManager with its panel: the page text and the next button.
    static void BuildTutorialPanel(Transform pCanvas)
    {
        // The panel is a child of the TutorialManager's object, and Scene1Gui.TutorialPanel and
        // tutorialPanel refer to the same object.
        Tutorial = SceneKit.Make<TutorialManager>("TutorialManager", pCanvas, true);
        TutorialPanel = Ui("TutorialPanel", Tutorial.transform).gameObject;
        SceneKit.Add<Image>(TutorialPanel);
        Tutorial.tutorialPanel = TutorialPanel;
        Tutorial.tutorialText = Label(TutorialPanel.transform, "TutorialText");
        // Next calls TutorialNext; the panel starts hidden along with its text and button.
        Handler(TutorialPanel.transform, Tutorial.TutorialNext, "Next");
        TutorialPanel.SetActive(false);
    }
}
