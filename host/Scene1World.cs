// The start: the world of scene 1 (the mall), built in code as the scene file holds it: the malls' content, value
// libraries and pools, the floors' prefab and buttons, the street level, the elevator, the truck, the top floor,
// the camera and the managers. World units: a floor is 33 high, floor n stands at y = (n + 1) * 33, the street at 0.
using System;
using System.Collections.Generic;
using System.Text.Json;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene1World
{
    const float FloorHeight = 33f;
    const int MaxCustomersInLine = 4;

    // MallManager with the three malls' content, value library and pool prefabs and their (inactive) roots: built
    // first, so that its Awake (which instantiates the current mall's content) runs before the rest.
    public static void BuildMalls()
    {
        MallManager tMallManager = SceneKit.Make<MallManager>("MallManager");
        tMallManager.mallContent = new MallContent[3];
        for (int i = 0; i < 3; i++)
        {
            MallContent tContent = new MallContent();
            tContent.mall = BuildMallRoot(i + 1);
            tContent.contentManager = BuildContentPrefab(i + 1);
            tContent.valueLibraries = BuildValueLibraryPrefab(i + 1);
            tContent.pool = BuildPoolPrefab(i + 1, tContent.contentManager.GetComponent<ContentManager>());
            tMallManager.mallContent[i] = tContent;
        }
    }

    // The rest of the world; the GUI (Scene1Gui) is built before it.
    public static void Build()
    {
        BuildCamera();

        SceneKit.Make<StepManager>("StepManager");
        SaveGameManager tSave = SceneKit.Make<SaveGameManager>("SaveGameManager");
        tSave.mallAvailableAfterFloor = 8;   // the NEWMALL banner stands on the 8th floor's slot
        SceneKit.Make<GameStateManager>("GameStateManager");
        SceneKit.Make<PushNotificationManager>("PushNotificationManager");
        SceneKit.Make<CustomerManager>("CustomerManager");
        SceneKit.Make<MoneyManager>("MoneyManager");

        FloorManager tFloors = SceneKit.Make<FloorManager>("FloorManager");
        // A new mall starts closed, without cashier and delivery man (the tutorial); FloorManager.Start opens all
        // three at once when the tutorial is finished.
        tFloors.hasAdvertizement = false;
        tFloors.hasCashier = false;
        tFloors.hasElevatorMan = false;
        tFloors.floorHeight = FloorHeight;
        tFloors.newCustomerInterval = 200;
        tFloors.customerAscentDuration = 300;
        tFloors.maxCustomersInLine = MaxCustomersInLine;
        tFloors.angryCustomerTime = 150;
        tFloors.elevatorCapacity = 1;
        tFloors.elevatorLevel = 1;
        // The trip times of elevator level 1 (a saved mall's customers are worked out with them before
        // FloorManager.CalculateElevatorTime runs).
        tFloors.elevatorAscentDuration = tFloors.elevatorAscentDurationStart;
        tFloors.elevatorDescentDuration = tFloors.elevatorDescentDurationStart;

        // Prefabs.
        tFloors.floorPrefab = BuildFloorPrefab();
        tFloors.cashSign = BuildCashierSignPrefab();
        tFloors.shelfButton = BuildShelfButtonPrefab();
        tFloors.productButton = Scene1Gui.ProductButtonPrefab;
        tFloors.levelButton = BuildLevelButtonPrefab();
        tFloors.cashButton = SceneKit.Prefab("CashButton", true, typeof(Image), typeof(Button)).transform;
        tFloors.arrowButton = Scene1Gui.ArrowPrefab;

        // The street level: entrance, ground elevator doors, the customers' paths, the mall's signs.
        GroundFloor tGround = BuildGroundFloor();
        tFloors.groundFloor = tGround;
        tFloors.mallSign = World<TextMeshPro>("MallSign", tGround.transform, 0f, 28f);
        tFloors.mallNumber = World<TextMeshPro>("MallNumber", tGround.transform, 0f, 24f);
        tFloors.totalFloorText = World<TextMeshPro>("TotalFloorText", tGround.transform, -8f, 24f);
        tFloors.prestigeStar = Point(tGround.transform, "PrestigeStar", 8f, 24f).gameObject;
        tFloors.prestigeNumber = World<TextMeshPro>("PrestigeNumber", tFloors.prestigeStar.transform, 0f, 0f);
        tFloors.buildParticle = World<ParticleSystem>("BuildParticle", tFloors.transform, 0f, 0f);

        // The elevator shaft at the right: the elevator, its ground point, the truck and the elevator button.
        tFloors.elevatorPoint = Point(null, "ElevatorPoint", 26f, 0f);
        tFloors.elevator = BuildElevator();
        tFloors.truck = BuildTruck();
        ElevatorButtonHelper tHelper = World<ElevatorButtonHelper>("ElevatorButtonHelper", null, 26f, -4f);
        SceneKit.Fill(tHelper);
        tFloors.elevatorButtonAnchor = tHelper.transform;

        // Above the floors: the slot of the next floor (with its banners and the new-floor buttons' anchor) and the
        // dummy floors up to the roof.
        DummyFloor tNewFloor = World<DummyFloor>("NewFloor", null, 0f, FloorHeight * 1.5f);
        SceneKit.Fill(tNewFloor);
        tFloors.newFloor = tNewFloor.transform;
        tFloors.newStoresText = Banner(tNewFloor.newStoresTest, "NEW STORES");
        tFloors.newMallText = Banner(tNewFloor.newMallText, "NEW MALL");
        tFloors.newBoosterText = Banner(tNewFloor.newBoosterText, "NEW BOOSTER");
        Banner(tNewFloor.finalFloor, "FINAL FLOOR");
        tFloors.newFloorButtonAnchor = Point(tNewFloor.transform, "NewFloorButtonAnchor", 0f, 0f);
        tFloors.topFloor = BuildTopFloor();
        tFloors.mallSignTop = World<TextMeshPro>("MallSignTop", tFloors.topFloor.GetComponent<TopFloor>().roof, 0f, 10f);

        GameObject tSpinner = Point(null, "SignSpinner", -20f, 12f).gameObject;
        SceneKit.Add<SignSpinner>(tSpinner);
        SceneKit.Fill(tSpinner.GetComponent<SignSpinner>());
        tFloors.signSpinner = tSpinner;

        tFloors.escalatorMaterial = Material("EscalatorMaterial");
        tFloors.escalatorMaterialBack = Material("EscalatorMaterialBack");
        tFloors.comboArrowMaterial = Material("ComboArrowMaterial");

        // The buttons of the tutorial (in the GUI's button container, anchored to the world).
        tFloors.openMallButton = Scene1Gui.OpenMallButton;
        tFloors.openMallButton.GetComponent<UIElementAnchor>().GameAnchorObject = tGround.entranceDoor.gameObject;
        GameObject tContainer;
        Button tCashier = TutorialButton("TutorialCashierButton", Point(null, "TutorialCashierAnchor", 12f, FloorHeight + 12f).gameObject, out tContainer);
        tFloors.tutorialCashierButton = SceneKit.Add<TutorialCashierButton>(tCashier.gameObject);
        tFloors.tutorialCashierButton.container = tContainer;
        tFloors.tutorialCashierButton.signText = (TextMeshProUGUI)SceneKit.Text(tContainer.transform, "SignText");
        Button tDelivery = TutorialButton("TutorialDeliveryButton", tFloors.elevator.deliveryBox.gameObject, out tContainer);
        tFloors.tutorialDeliveryButton = SceneKit.Add<TutorialDeliveryButton>(tDelivery.gameObject);
        tFloors.tutorialDeliveryButton.container = tContainer;
        tFloors.tutorialDeliveryButton.signText = (TextMeshProUGUI)SceneKit.Text(tContainer.transform, "SignText");
    }

    // ---- the camera ----

    static void BuildCamera()
    {
        GameObject tObject = SceneKit.Make("Main Camera");
        Camera tCamera = SceneKit.Add<Camera>(tObject);
        tCamera.orthographic = true;
        tCamera.orthographicSize = 70f;
        CameraManager tManager = SceneKit.Add<CameraManager>(tObject);
        tManager.targetY = -5f;
        tObject.transform.localPosition = new Vector3(0f, tManager.targetY + tCamera.orthographicSize, -10f);
    }

    // ---- the floor ----

    static Transform BuildFloorPrefab()
    {
        GameObject tFloor = SceneKit.Prefab("Floor", false, typeof(FloorBase));
        FloorBase tBase = tFloor.GetComponent<FloorBase>();
        Transform tRoot = tFloor.transform;

        tBase.queuePositions = new Transform[MaxCustomersInLine + 1];
        for (int i = 0; i < tBase.queuePositions.Length; i++)
        {
            tBase.queuePositions[i] = Point(tRoot, "Queue" + i, 6f - 4f * i, 0f);
        }
        tBase.escalatorUpPoint = Point(tRoot, "EscalatorUpPoint", -26f, 0f);
        tBase.escalatorDownPoint = Point(tRoot, "EscalatorDownPoint", -20f, 0f);
        tBase.moneyToPoint = Point(tRoot, "MoneyToPoint", 12f, 6f);
        tBase.shelfPosition = Point(tRoot, "ShelfPosition", 14f, 18f);
        tBase.chashierSignAnchor = Point(tRoot, "ChashierSignAnchor", 10f, 26f);
        tBase.chashierButtonAnchor = Point(tRoot, "ChashierButtonAnchor", 10f, -3f);
        tBase.stockButtonAnchor = Point(tRoot, "StockButtonAnchor", 18f, -3f);
        tBase.productButtonAnchor = Point(tRoot, "ProductButtonAnchor", 0f, -3f);
        tBase.elevatorPoint = Point(tRoot, "ElevatorPoint", 26f, 0f);

        // Served customers go up the escalator to the next floor; customers passing a full queue skip it.
        Transform tNextFloor = Point(tRoot, "NextFloorArrival", -16f, FloorHeight);
        tBase.customerAscentPath = Path(tBase.queuePositions[0], tBase.escalatorUpPoint, tNextFloor);
        tBase.customerSkipPath = Path(tBase.queuePositions[MaxCustomersInLine], tBase.escalatorUpPoint, tNextFloor);

        // One decoration per product segment: only the current one is active.
        tBase.floorSets = new FloorSet[5];
        for (int i = 0; i < tBase.floorSets.Length; i++)
        {
            FloorSet tSet = World<FloorSet>("FloorSet" + i, tRoot, 0f, 0f);
            tSet.floorNumberSmall = World<TextMeshPro>("FloorNumberSmall", tSet.transform, -10f, 26f);
            tSet.floorNumberBig = World<TextMeshPro>("FloorNumberBig", tSet.transform, 26f, 28f);
            tSet.textColor = Color.white;
            tSet.textColorHighlight = new Color(1f, 0.85f, 0.2f, 1f);
            tBase.floorSets[i] = tSet;
        }

        tBase.elevatorDoors = Doors("ElevatorDoors", tRoot, 26f, 0f);
        SceneKit.Fill(tBase, "productButton");
        tBase.cashierOutlineSprite.SetActive(false);
        tBase.cashRegisterOutline.SetActive(false);
        tBase.ElevatorAlert.SetActive(false);
        tBase.closedSign.SetActive(false);
        tBase.comboImage.SetActive(false);
        return tRoot;
    }

    // The floor's UI buttons (FloorBase.CreateButtons instantiates them in the GUI's button container).
    static Transform BuildCashierSignPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("CashierSign", true, typeof(Image), typeof(Button), typeof(UIElementAnchor), typeof(SignCashier));
        SceneKit.Fill(tPrefab.GetComponent<SignCashier>());
        return tPrefab.transform;
    }

    static Transform BuildShelfButtonPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("ShelfButton", true, typeof(Image), typeof(Button), typeof(UIElementAnchor), typeof(ButtonShelf));
        ButtonShelf tShelf = tPrefab.GetComponent<ButtonShelf>();
        tShelf.button = tPrefab.GetComponent<Button>();
        tShelf.elementAnchor = tPrefab.GetComponent<UIElementAnchor>();
        return tPrefab.transform;
    }

    static Transform BuildLevelButtonPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("LevelButton", true, typeof(Image), typeof(Button), typeof(LevelButton));
        SceneKit.Fill(tPrefab.GetComponent<LevelButton>());
        return tPrefab.transform;
    }

    // ---- the street level ----

    static GroundFloor BuildGroundFloor()
    {
        GroundFloor tGround = SceneKit.Make<GroundFloor>("GroundFloor");
        Transform tRoot = tGround.transform;
        tGround.entranceDoor = Doors("EntranceDoor", tRoot, -10f, 0f);
        tGround.entranceDoor.doorOutline.SetActive(false);
        tGround.elevatorDoors = Doors("ElevatorDoors", tRoot, 26f, 0f);

        Transform tStreetLeft = Point(tRoot, "StreetLeft", -60f, -4f);
        Transform tEntrance = Point(tRoot, "Entrance", -10f, -4f);
        Transform tStreetRight = Point(tRoot, "StreetRight", 60f, -4f);
        Transform tHall = Point(tRoot, "Hall", -10f, 0f);
        Transform tEscalator = Point(tRoot, "Escalator", -26f, 0f);
        Transform tFloor0 = Point(tRoot, "Floor0Arrival", -16f, FloorHeight);
        Transform tExit = Point(tRoot, "Exit", -20f, 0f);

        tGround.walkingPath01 = Path(tStreetLeft, tEntrance);
        tGround.walkingPath02 = Path(tEntrance, tStreetRight);
        tGround.customerEntryPath = Path(tEntrance, tHall, tEscalator, tFloor0);
        tGround.customerExitPath = Path(tExit, tHall, tEntrance, tStreetRight);
        return tGround;
    }

    // ---- the elevator and the truck ----

    static Elevator BuildElevator()
    {
        Elevator tElevator = World<Elevator>("Elevator", null, 26f, 0f);
        Transform tRoot = tElevator.transform;
        tElevator.elevatorPoint = Point(tRoot, "ElevatorPoint", 0f, 0f);
        tElevator.productPoint = Point(tRoot, "ProductPoint", 0f, 10f);
        tElevator.boxPosition = Point(tRoot, "BoxPosition", 2f, 2f);

        DeliveryBox tBox = World<DeliveryBox>("DeliveryBox", tRoot, 2f, 2f);
        SceneKit.Fill(tBox);
        tElevator.deliveryBox = tBox.transform;

        SceneKit.Fill(tElevator);
        tElevator.deliveryGuyOutline.SetActive(false);
        tElevator.deliveryBoxOutline.SetActive(false);
        tElevator.elevatorGuySprite.sprite = tElevator.elevatorGuyImage;
        return tElevator;
    }

    static DeliveryTruck BuildTruck()
    {
        DeliveryTruck tTruck = World<DeliveryTruck>("DeliveryTruck", null, 40f, -2f);
        SceneKit.Add<SpriteRenderer>(tTruck.gameObject);
        tTruck.boxPoint = Point(tTruck.transform, "BoxPoint", -4f, 2f);
        return tTruck;
    }

    // ---- above the floors ----

    static Transform BuildTopFloor()
    {
        TopFloor tTop = World<TopFloor>("TopFloor", null, 0f, FloorHeight / 2f);
        tTop.roof = Point(tTop.transform, "Roof", 0f, 0f);

        // The template of the empty floors above the mall (TopFloor.Awake copies it 20 times and hides it).
        DummyFloor tDummy = World<DummyFloor>("DummyFloor", tTop.transform, 0f, 0f);
        SceneKit.Fill(tDummy);
        Banner(tDummy.newStoresTest, "NEW STORES");
        Banner(tDummy.newMallText, "NEW MALL");
        Banner(tDummy.newBoosterText, "NEW BOOSTER");
        Banner(tDummy.finalFloor, "FINAL FLOOR");
        tTop.dummyFloorPrefab = tDummy.transform;

        SceneKit.Fill(tTop);
        return tTop.transform;
    }

    // ---- the malls ----

    static Transform BuildMallRoot(int pMall)
    {
        GameObject tMall = SceneKit.Make("Mall" + pMall);
        Point(tMall.transform, "Facade", 0f, 0f).gameObject.AddComponent<SpriteRenderer>();
        tMall.SetActive(false);
        return tMall.transform;
    }

    // A mall's content (customer groups, product segments, pictures) and its value library, from src/Data/Malls.json
    // (copied to the program's Data folder): each mall's part is applied onto the prefab's component as the scene holds it.
    static Transform BuildContentPrefab(int pMall)
    {
        GameObject tPrefab = SceneKit.Prefab("ContentManager" + pMall, false, typeof(ContentManager));
        ContentManager tContent = tPrefab.GetComponent<ContentManager>();
        JsonElement tJson = MallJson(pMall).GetProperty("contentManager");
        JsonUtility.FromJsonOverwrite(tJson.GetRawText(), tContent);

        // The customer prefabs that each group names, and their portraits.
        JsonElement tGroups = tJson.GetProperty("customers");
        for (int i = 0; i < tContent.customers.Count; i++)
        {
            CustomerSegment tSegment = tContent.customers[i];
            tSegment.customers = new List<Transform>();
            tSegment.customerSprite = new List<Sprite>();
            foreach (JsonElement tName in tGroups[i].GetProperty("prefabs").EnumerateArray())
            {
                Transform tCustomer = BuildCustomerPrefab(tName.GetString());
                tCustomer.GetComponent<CustomerBase>().customerID = i;
                tSegment.customers.Add(tCustomer);
                tSegment.customerSprite.Add(SceneKit.Sprite(tName.GetString()));
            }
        }

        // The products' pictures: small ones for the shelves, big ones per tier (basic, bronze, silver, gold, diamond).
        tContent.smallsprites = new List<Sprite>();
        tContent.bigSprites = new List<SpriteSet>();
        string[] tTiers = { "", " (bronze)", " (silver)", " (gold)", " (diamond)" };
        for (int tTier = 0; tTier < tTiers.Length; tTier++)
        {
            tContent.bigSprites.Add(new SpriteSet());
        }
        foreach (ProductSegment tSegment in tContent.productSegments)
        {
            foreach (ProductData tProduct in tSegment.myProducts)
            {
                tContent.smallsprites.Add(SceneKit.Sprite(tProduct.productName));
                for (int tTier = 0; tTier < tTiers.Length; tTier++)
                {
                    tContent.bigSprites[tTier].sprites.Add(SceneKit.Sprite(tProduct.productName + tTiers[tTier]));
                }
            }
        }
        return tPrefab.transform;
    }

    static Transform BuildValueLibraryPrefab(int pMall)
    {
        GameObject tPrefab = SceneKit.Prefab("ValueLibrary" + pMall, false, typeof(ValueLibrary));
        JsonUtility.FromJsonOverwrite(MallJson(pMall).GetProperty("valueLibrary").GetRawText(), tPrefab.GetComponent<ValueLibrary>());
        return tPrefab.transform;
    }

    static JsonElement MallJson(int pMall)
    {
        if (mallsJson == null)
        {
            string tFile = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Malls.json");
            mallsJson = JsonDocument.Parse(System.IO.File.ReadAllText(tFile));
        }
        return mallsJson.RootElement.GetProperty("malls")[pMall - 1];
    }

    static JsonDocument mallsJson;

    // A mall's pools: "Assets" (customers, products, shelf compartments, money, progress bars, arrows) and
    // "General" (effects), as SpawnPool children of one prefab that MallManager instantiates.
    static Transform BuildPoolPrefab(int pMall, ContentManager pContent)
    {
        GameObject tPrefab = SceneKit.Prefab("Pools" + pMall);

        SpawnPool tAssets = SceneKit.Make<SpawnPool>("Assets", tPrefab.transform);
        tAssets.poolName = "Assets";
        List<string> tCustomers = new List<string>();
        foreach (CustomerSegment tSegment in pContent.customers)
        {
            foreach (Transform tCustomer in tSegment.customers)
            {
                if (!tCustomers.Contains(tCustomer.name))
                {
                    tCustomers.Add(tCustomer.name);
                    tAssets.prefabs.Add(tCustomer);
                }
            }
        }
        if (!tCustomers.Contains("JOKER"))
        {
            // The joker booster's customer (PopUpDoubleSpeed spawns it by this name): always happy, pays more.
            CustomerBase tJoker = BuildCustomerPrefab("JOKER").GetComponent<CustomerBase>();
            tJoker.alwaysHappy = true;
            tJoker.payBonus = 5f;
            tAssets.prefabs.Add(tJoker.transform);
        }
        tAssets.prefabs.Add(BuildProductPrefab());
        tAssets.prefabs.Add(BuildShelfCompartmentPrefab());
        tAssets.prefabs.Add(BuildDollarPrefab());
        tAssets.prefabs.Add(BuildProgressBarPrefab());
        tAssets.prefabs.Add(Scene1Gui.ArrowPrefab);

        SpawnPool tGeneral = SceneKit.Make<SpawnPool>("General", tPrefab.transform);
        tGeneral.poolName = "General";
        tGeneral.prefabs.Add(SceneKit.Prefab("MoneyExplosion", false, typeof(ParticleSystem)).transform);
        return tPrefab.transform;
    }

    // A customer: its body, the hand that takes the product, happy / angry mood and face.
    static Transform BuildCustomerPrefab(string pName)
    {
        GameObject tPrefab = SceneKit.Prefab(pName, false, typeof(SpriteRenderer), typeof(CustomerBase));
        tPrefab.GetComponent<SpriteRenderer>().sprite = SceneKit.Sprite(pName);
        CustomerBase tCustomer = tPrefab.GetComponent<CustomerBase>();
        SceneKit.Fill(tCustomer);
        tCustomer.productPosition.localPosition = new Vector3(2f, 6f, 0f);
        tCustomer.moodAngry.SetActive(false);
        tCustomer.faceAngry.SetActive(false);
        return tPrefab.transform;
    }

    static Transform BuildProductPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("Product", false, typeof(Product));
        SceneKit.Fill(tPrefab.GetComponent<Product>());
        return tPrefab.transform;
    }

    static Transform BuildShelfCompartmentPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("ShelfCompartment", false, typeof(ShelfCompartment));
        SceneKit.Fill(tPrefab.GetComponent<ShelfCompartment>());
        return tPrefab.transform;
    }

    static Transform BuildDollarPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("DollarSmall", false, typeof(SpriteRenderer), typeof(DollarSmall));
        tPrefab.GetComponent<SpriteRenderer>().sprite = SceneKit.Sprite("DollarSmall");
        return tPrefab.transform;
    }

    // The patience bar over an angry customer (CustomerBase puts it in the GUI's button container).
    static Transform BuildProgressBarPrefab()
    {
        GameObject tPrefab = SceneKit.Prefab("ProgressBar", true, typeof(UIElementAnchor), typeof(ProgressBar));
        ProgressBar tBar = tPrefab.GetComponent<ProgressBar>();
        tBar.anchor = tPrefab.GetComponent<UIElementAnchor>();
        tBar.anchor.offset = new Vector3(0f, 12f, 0f);
        tBar.progressBarBG = SceneKit.Make<Image>("ProgressBarBG", tPrefab.transform);
        tBar.progressBar = SceneKit.Make<Image>("ProgressBar", tPrefab.transform);
        return tPrefab.transform;
    }

    // ---- tutorial buttons ----

    // A tutorial button (checkout / restock) anchored to the world, its sign text in a container that it hides.
    static Button TutorialButton(string pName, GameObject pAnchor, out GameObject pContainer)
    {
        Button tButton = SceneKit.Button(Scene1Gui.ButtonContainer, pName);
        tButton.GetComponent<Image>().sprite = SceneKit.Sprite(pName);
        SceneKit.Add<UIElementAnchor>(tButton.gameObject).GameAnchorObject = pAnchor;
        pContainer = SceneKit.Make("Container", tButton.transform);
        return tButton;
    }

    // ---- small makers ----

    // A world object with a component, at a local position.
    static T World<T>(string pName, Transform pParent, float pX, float pY) where T : Component
    {
        T tComponent = SceneKit.Make<T>(pName, pParent);
        tComponent.transform.localPosition = new Vector3(pX, pY, 0f);
        return tComponent;
    }

    // An empty world object at a local position (a waypoint or an anchor).
    static Transform Point(Transform pParent, string pName, float pX, float pY)
    {
        Transform tPoint = SceneKit.Make(pName, pParent).transform;
        tPoint.localPosition = new Vector3(pX, pY, 0f);
        return tPoint;
    }

    static PolyLine Path(params Transform[] pWaypoints)
    {
        PolyLine tPath = new PolyLine();
        tPath._waypoints = pWaypoints;
        return tPath;
    }

    // Sliding doors (elevator or entrance) with their outline.
    static ElevatorDoors Doors(string pName, Transform pParent, float pX, float pY)
    {
        ElevatorDoors tDoors = World<ElevatorDoors>(pName, pParent, pX, pY);
        SceneKit.Fill(tDoors);
        tDoors.leftDoor.localPosition = new Vector3(-3f, 0f, 0f);
        tDoors.rightDoor.localPosition = new Vector3(3f, 0f, 0f);
        tDoors.doorOutline.SetActive(false);
        return tDoors;
    }

    static GameObject Banner(GameObject pBanner, string pText)
    {
        SceneKit.Text(pBanner.transform, "Text", pText);
        pBanner.SetActive(false);
        return pBanner;
    }

    static Material Material(string pName)
    {
        Material tMaterial = new Material();
        tMaterial.name = pName;
        return tMaterial;
    }
}
