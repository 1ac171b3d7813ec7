/*
 * Runs one mall scene. At Start it loads the saved mall and builds the floors, either restoring
 * saved floors with customers already in motion or creating fresh ones. It then starts a
 * self-repeating customer spawn and an elevator loop that climbs floor by floor, restocking each,
 * before riding back to the ground. Purchases of floors, elevator levels and tutorial hires change
 * shared fields such as currentMoney, elevatorLevel and allFloors, then recompute idle income and
 * raise the static update events. Update polls the timed boosts and the free-coin countdown each
 * frame, and FixedUpdate advances the global stepper by stepLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class FloorManager : Singleton<FloorManager>
{
	/// <summary>
	/// Handed to StepManager.MakeStep on every FixedUpdate. CheckTimeWarp sets it to the booster
	/// factor while a time warp runs, and CancelTimeWarp puts back the StepManager's normal step
	/// length.
	/// </summary>
	public int stepLength = 1;
	/// <summary>
	/// Cap on the floor count. When allFloors.Count reaches it, AddFloor hides both new-floor
	/// buttons and BuyFloor may award prestige.
	/// </summary>
	public int maxFloors = 20;
	/// <summary>
	/// Replaced with a fresh BigMoney in Start, then overwritten from the save in CreateFloors when
	/// a saved mall exists. EarnMoney adds to it; the buy methods subtract from it only after an
	/// IsGreaterOrEqual check.
	/// </summary>
	public BigMoney currentMoney;
	/// <summary>
	/// Index 0 is the lowest shop floor above the ground floor, and entries are only appended by
	/// AddFloor. Floor i sits at local height (i + 1) * floorHeight and is linked to its neighbours
	/// through nextFloor and previousFloor.
	/// </summary>
	[HideInInspector]
	public List<FloorBase> allFloors;
	[Header("Prestige")]
	public GameObject prestigeStar;
	public TextMeshPro prestigeNumber;
	[Header("Buttons")]
	public Button openMallButton;
	public TutorialCashierButton tutorialCashierButton;
	public TutorialDeliveryButton tutorialDeliveryButton;
	[Header("PreFabs")]
	public Transform floorPrefab;
	public Transform levelButton;
	public Transform cashButton;
	public Transform cashSign;
	public Transform shelfButton;
	public Transform productButton;
	public Transform arrowButton;
	[Header("Anchors")]
	public Transform newFloorButtonAnchor;
	public Transform elevatorButtonAnchor;
	[Header("Graphics")]
	public GameObject signSpinner;
	/// <summary>
	/// Vertical spacing used by AddFloor. With 33, the floor at index 2 is placed at 3 * 33 = 99,
	/// and the new-floor preview goes half a floor (16.5) above the newest floor.
	/// </summary>
	public float floorHeight = 33f;
	public GroundFloor groundFloor;
	public Transform topFloor;
	public Transform newFloor;
	public GameObject newMallText;
	public GameObject newStoresText;
	public GameObject newBoosterText;
	public Transform elevatorPoint;
	public Elevator elevator;
	public DeliveryTruck truck;
	private Stepper floorTextStepper;
	/// <summary>
	/// Elevator loop position. 0 means the next trip leaves the ground, k means the next climb goes
	/// from floor k-1 to floor k, and -1 exists only briefly when the descent reaches the ground.
	/// </summary>
	public int currentElevatorFloor;
	public Material escalatorMaterial;
	public Material escalatorMaterialBack;
	public Material comboArrowMaterial;
	public TextMeshPro totalFloorText;
	public TextMeshPro mallNumber;
	public TextMeshPro mallSign;
	public TextMeshPro mallSignTop;
	[Header("Mall Variables")]
	public int newCustomerInterval = 1;
	/// <summary>
	/// Step length of a customer's climb into floor 0. Street walks use 0.45 of it (0.55 for
	/// walking past), and CreateFloors also derives its restore windows from it.
	/// </summary>
	public int customerAscentDuration = 5;
	public int maxCustomersInLine = 10;
	/// <summary>
	/// Used only as starting values. CalculateElevatorTime replaces elevatorAscentDuration and
	/// elevatorDescentDuration with the ValueLibrary values for the current elevatorLevel.
	/// </summary>
	public int elevatorAscentDurationStart = 350;
	public int elevatorAscentDuration = 1;
	public int elevatorDescentDurationStart = 275;
	public int elevatorDescentDuration = 1;
	public float elevatorYOffset = 6.1f;
	public int floorCount = 1;
	public int restockQuanityStart = 1;
	public int maxCashierLevels = 120;
	public int maxShelfLevels = 120;
	public int maxProductLevels = 351;
	public int minCashierTime = 100;
	public int maxElevatorLevels = 100;
	public BigMoney newFloorCost;
	public int newFloorCostMegaCoins;
	public int handOutProductTime = 50;
	public int queueMoveTime = 75;
	public int angryCustomerTime = 50;
	public int restockTime = 50;
	public int elevatorDoorTime = 50;
	/// <summary>
	/// Incremented by LevelUpElevator, and reset to elevatorLevel whenever the elevator reaches or
	/// leaves the ground on its descent.
	/// </summary>
	public int elevatorCapacity = 10;
	public int elevatorLevel = 1;
	/// <summary>
	/// Last alert value sent through ElevatorCapacityUpdated. UpdateElevatorCapacity compares
	/// against it so the event fires only when the value changes.
	/// </summary>
	public bool elevatorCapacityAlert;
	/// <summary>
	/// Set by CalculateIdleMoney to the index of the first floor the elevator's capacity no longer
	/// reaches. When GameManager.noCapacity is set, the alert never latches, so the index ends up
	/// at the last such floor instead.
	/// </summary>
	public int elevatorAlertFloor;
	/// <summary>
	/// Rebuilt by CalculateIdleMoney. CreateIdlePop treats it as an hourly amount: it divides it by
	/// 60 and multiplies by the idle minutes.
	/// </summary>
	public BigMoney idleMoney;
	/// <summary>
	/// While false, customers reaching the entrance walk past angry instead of entering. It becomes
	/// true when the tutorial is already finished, or when openMallButton is pressed.
	/// </summary>
	public bool hasAdvertizement = true;
	public bool hasElevatorMan = true;
	public bool hasCashier = true;
	/// <summary>
	/// Rerolled in StartCustomerLoop with the integer Random.Range, whose upper bound is exclusive.
	/// With customerMax at 4 it is 1, 2 or 3.
	/// </summary>
	public int customerNumber = 1;
	public int customerCount;
	public int elevatorCycleCount;
	public int customerMax = 4;
	private Stepper escalatorStepper;
	private Stepper arrowStepper;
	/// <summary>
	/// Pairs of segment ID and product ID. A product ID of -1 marks a whole segment as unlocked. A
	/// fresh mall starts with (0,-1) and (0,0).
	/// </summary>
	public List<SaveGameManager.Mall.PseudoDictionaryEntry> productsUnlocked;
	public List<int> customersUnlocked;
	/// <summary>
	/// Counts successful clicks on the tutorial checkout button. The second click retargets the
	/// sign to the cashier, and the third hires the cashier.
	/// </summary>
	[HideInInspector]
	public int tutorialCashCount;
	[HideInInspector]
	public int tutorialStockCount;
	/// <summary>
	/// Set to 6 when the tutorial is already finished. The elevator upgrade button in mall 1 needs
	/// at least 2 here.
	/// </summary>
	public int tutorialCounter;
	/// <summary>
	/// Customer prefab names that GetRandomCustomerName picks from. It is recreated empty in Start
	/// and filled without duplicates by UpdateCustomerPool.
	/// </summary>
	public List<string> customerPool;
	public int comboCount;
	public DateTime installDate;
	public string customerSegment = "A";
	/// <summary>
	/// True from the moment StartElevator begins a trip until DescentElevator brings the car back
	/// to the ground. The tutorial restock button checks it so trips cannot overlap.
	/// </summary>
	public bool elevatorBuisy;
	public BigMoney currentElevatorCost;
	[HideInInspector]
	public int currentMultiLevelElevator;
	public ParticleSystem buildParticle;
	/// <summary>
	/// Set to 1.25 while the spinner timer runs and back to 1 otherwise.
	/// </summary>
	public float spinnerMultiplicator = 1f;
    public delegate void UpdateAction();
    /// <summary>
    /// The events are static, so any subscriber hears them no matter which FloorManager raises
    /// them. Every raise below is guarded against having no subscribers.
    /// </summary>
    public static event UpdateAction MoneyUpdated;
    public static event UpdateAction MegaCoinsUpdated;
    public delegate void UpdateActionBool(bool pActive);
    public static event UpdateActionBool ElevatorUpdated;
    public static event UpdateActionBool ElevatorCapacityUpdated;
    public static event UpdateActionBool CashierUpdated;
    public delegate void UpdateActionFloat(float pFloat);
    public static event UpdateActionFloat GlobalPulse;

    /// <summary>
    /// Subscribes and unsubscribes as a pair, so a disabled manager no longer receives language
    /// changes.
    /// </summary>
    void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
    }
    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }
    /// <summary>
    /// Rebuilds the mall sign texts and the elevator level label in the newly chosen language.
    /// </summary>
    public void OnLocalize()
    {
        //Localize malls
        string tMall = LocalizationManager.GetTermTranslation("MALL");
        // Both signs get the translated "MALL" term followed by the current mall number.
        mallSign.text = tMall + " " + SingletonPermanent<GameManager>.Instance.currentMall;
        mallSignTop.text = tMall + " " + SingletonPermanent<GameManager>.Instance.currentMall;
        UpdateElevatorLevel();

    }
    /// <summary>
    /// Runs before Start, so the GUI buttons are already anchored to their scene objects and the
    /// elevator button is wired before any floor exists.
    /// </summary>
    void Awake()
    {
        //Set Gui Anchors
        Singleton<GuiManager>.Instance.newFloorButton.GetComponent<UIElementAnchor>().GameAnchorObject = newFloorButtonAnchor.gameObject;
        Singleton<GuiManager>.Instance.newFloorButtonMegaCoins.GetComponent<UIElementAnchor>().GameAnchorObject = newFloorButtonAnchor.gameObject;
        Singleton<GuiManager>.Instance.prestigeButton.GetComponent<UIElementAnchor>().GameAnchorObject = prestigeStar.gameObject;
        Singleton<GuiManager>.Instance.elevatorButton.GetComponent<UIElementAnchor>().GameAnchorObject = elevatorButtonAnchor.gameObject;

        // The click only opens the upgrade popup in malls after the first, or in mall 1 once the
        // cashier and delivery man are hired, at least one floor exists and tutorialCounter has
        // reached 2.
        Singleton<GuiManager>.Instance.elevatorButton.GetComponent<ButtonElevator>().InitButton(delegate
        {
            //onClick
            if (SingletonPermanent<GameManager>.Instance.currentMall > 1 ||
                (Singleton<FloorManager>.Instance.hasCashier &&
                Singleton<FloorManager>.Instance.hasElevatorMan &&
                Singleton<FloorManager>.Instance.allFloors.Count >= 1 &&
                Singleton<FloorManager>.Instance.tutorialCounter >= 2))
            {
                Singleton<GuiManager>.Instance.ElevatorPopUp(delegate
                {
                    // The popup's confirm callback runs LevelUpElevator, which repeats the money
                    // and level checks itself.
                    LevelUpElevator();
                });
            }
        });
		
		// A finished tutorial jumps the counter to 6, which satisfies the elevator button gate
		// above.
		if (PlayerPrefs.HasKey("TutorialFinished"))
		{
			tutorialCounter = 6;
		}
        
        //Localize malls
        string tMall = LocalizationManager.GetTermTranslation("MALL");
        mallSign.text = tMall + " " + SingletonPermanent<GameManager>.Instance.currentMall;
        mallSignTop.text = tMall + " " + SingletonPermanent<GameManager>.Instance.currentMall;
    }
    /// <summary>
    /// Performs nothing unless there is enough money and the level is below the maximum.
    /// </summary>
    public void LevelUpElevator()
    {
        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(currentElevatorCost) &&
            Singleton<FloorManager>.Instance.elevatorLevel < Singleton<FloorManager>.Instance.maxElevatorLevels)
        {
            // Capacity rises with the level. DescentElevator later resets it to elevatorLevel
            // anyway.
            elevatorLevel++;
            elevatorCapacity++;
            elevatorLevel = Mathf.Min(elevatorLevel, Singleton<FloorManager>.Instance.maxElevatorLevels);
            // The price is subtracted before CalculateElevatorTime, because that call replaces
            // currentElevatorCost with the next level's price. Going from level 3 to 4 charges the
            // level-3 cost, then loads the level-4 cost for the button.
            Singleton<FloorManager>.Instance.currentMoney.Sub(currentElevatorCost);
            CalculateElevatorTime();
            Singleton<GuiManager>.Instance.UpdateCash();
            Singleton<FloorManager>.Instance.UpdateMoney();
            // The new ascent and descent durations change the cycle time, so the idle income is
            // recomputed.
            CalculateIdleMoney();
            DarkTonic.MasterAudio.MasterAudio.PlaySound("CelestaUp");
        }
    }

    /// <summary>
    /// Receives the ping-pong tween value started in Start, which runs from 0 to 1 and back each
    /// second, and forwards it to GlobalPulse listeners.
    /// </summary>
    private void CallGlobalPulse(float pValue)
    {
        if (GlobalPulse != null)
        {
            GlobalPulse(pValue);
        }
    }
    /// <summary>
    /// Applies or ends a stored time warp. The booster stays active while the minutes since it
    /// started are below its duration, and stepLength takes its factor. Without the stored key the
    /// normal step length is used.
    /// </summary>
    public void CheckTimeWarp()
    {
        if (PlayerPrefs.HasKey("BOOSTERTIME"))
        {
            Singleton<SaveGameManager>.Instance.LoadTimeWarpTime();
			Singleton<SaveGameManager>.Instance.CalculateTimeWarpTime ();
			if (Singleton<SaveGameManager>.Instance.minutesSinceTimeWarp < Singleton<SaveGameManager>.Instance.boosterTime.duration)
			{
				// For example, a factor of 3 makes each FixedUpdate pass 3 to
				// StepManager.MakeStep.
				Singleton<FloorManager>.Instance.stepLength = Singleton<SaveGameManager>.Instance.boosterTime.factor;
			}
			else
			{
				//duration is over
				CancelTimeWarp();
			}
        }
        else
        {
            Singleton<FloorManager>.Instance.stepLength = Singleton<StepManager>.Instance.normalStepLength;
        }
    }

    /// <summary>
    /// Brings the elevator's burn state in line with its saved timer. Both branches recompute the
    /// elevator timings after switching burn on or off; an expired timer is also deleted.
    /// </summary>
    public void CheckElevatorBurn()
    {
        if (Singleton<SaveGameManager>.Instance.elevatorBurnTimer.IsLoaded)
        {
            //Get current time
            Singleton<SaveGameManager>.Instance.elevatorBurnTimer.CalculateTime();
            if (Singleton<SaveGameManager>.Instance.elevatorBurnTimer.IsRunning)
            {
                elevator.SetElevatorBurn(true);
                CalculateElevatorTime();
            }
            else
            {
                Singleton<SaveGameManager>.Instance.elevatorBurnTimer.Delete();
                elevator.SetElevatorBurn(false);
                CalculateElevatorTime();
            }
        }
    }

    /// <summary>
    /// A running spinner timer sets the 1.25 multiplier. An expired one is cleared through
    /// CancelSpinner, and no timer at all means 1.
    /// </summary>
    public void CheckSignSpinner()
    {
        if (Singleton<SaveGameManager>.Instance.spinnerTimer.IsLoaded)
        {
            //Get current time
            Singleton<SaveGameManager>.Instance.spinnerTimer.CalculateTime();
            if (Singleton<SaveGameManager>.Instance.spinnerTimer.IsRunning)
            {
                spinnerMultiplicator = 1.25f;
            }
            else
            {
                CancelSpinner();
            }
        }
        else
        {
            spinnerMultiplicator = 1f;
        }
    }

    private void CancelSpinner()
    {
        spinnerMultiplicator = 1f;
        Singleton<SaveGameManager>.Instance.spinnerTimer.Delete();
    }
    /// <summary>
    /// Deleting BOOSTERTIME is what stops both Update and CheckTimeWarp from treating the booster
    /// as active.
    /// </summary>
    private void CancelTimeWarp()
    {
        Singleton<GuiManager>.Instance.speedIcon.gameObject.SetActive(false);
        Singleton<FloorManager>.Instance.stepLength = Singleton<StepManager>.Instance.normalStepLength;
        PlayerPrefs.DeleteKey("BOOSTERTIME");
    }
    /// <summary>
    /// Builds the first-play tutorial. It runs only in mall 1, with no prestige and no finished
    /// tutorial, and needs allFloors[0] to exist, which is why Start calls it after CreateFloors.
    /// </summary>
    void CheckTutorial()
    {
        if (!PlayerPrefs.HasKey("TutorialFinished") && SingletonPermanent<GameManager>.Instance.currentMall == 1 && Singleton<SaveGameManager>.Instance.generalSettings.prestige[0] == 0)
        {
            string part1 = LocalizationManager.GetTranslation("INTRO1");
            string part2 = LocalizationManager.GetTranslation("INTRO2");
            // When the intro text closes, the door outline and openMallButton appear. Pressing
            // that button sets hasAdvertizement, as wired in Start.
            Singleton<TutorialManager>.Instance.MakeTutorial(new string[] { part1, part2 },
                delegate
                {
                    groundFloor.entranceDoor.doorOutline.SetActive(true);
                    openMallButton.gameObject.SetActive(true);

                });

            // Hides the new-floor button and every hire outline so the player only sees the manual
            // checkout and restock steps.
            Singleton<GuiManager>.Instance.newFloorButton.SetActive(false);
            allFloors[0].SetCashierOutline(false);
            allFloors[0].cashRegisterOutline.SetActive(false);
            elevator.SetDeliveryGuyOutline(false);
            elevator.deliveryBoxOutline.SetActive(false);

            tutorialCashierButton.signText.text = LocalizationManager.GetTranslation("CHECKOUT");
            // Each click counts only when floor 0 has a ready customer at the front, an idle
            // cashier and product on hand. Each counted click runs one checkout through
            // StartCashier.
            tutorialCashierButton.InitButton(delegate 
            {
                //onClick
                if (allFloors[0].customersInQueue.Count > 0 &&
                    !allFloors[0].cashierBuisy &&
                    allFloors[0].customersInQueue[0].customerReady &&
                    allFloors[0].productQuantity > 0)
                {
                    tutorialCashCount++;
                    // Click 1 only serves. Click 2 moves the sign onto the cashier outline with a
                    // 10-unit upward offset and switches its text to the hire prompt. Click 3
                    // hires through BuyCashier and hides the button.
                    if (tutorialCashCount == 2)
                    {
                        allFloors[0].cashRegisterOutline.SetActive(false);
                        tutorialCashierButton.GetComponent<UIElementAnchor>().GameAnchorObject = allFloors[0].cashierOutlineSprite;
                        tutorialCashierButton.GetComponent<UIElementAnchor>().offset = new Vector3(0f, 10f, 0f);
                        tutorialCashierButton.signText.text = LocalizationManager.GetTranslation("HIRECASHIER");
                    }
                    else if (tutorialCashCount > 2)
                    {
                        BuyCashier();
                        tutorialCashierButton.gameObject.SetActive(false);
                    }
                    allFloors[0].StartCashier();
                }
            }
            );
            
            tutorialDeliveryButton.signText.text = LocalizationManager.GetTranslation("RESTOCK");
            // Same three-click pattern for restocking, gated on the elevator being idle so two
            // trips never start at once.
            tutorialDeliveryButton.InitButton(delegate
            {
                //onClick
                if (!Singleton<FloorManager>.Instance.elevatorBuisy)
                {
                    tutorialStockCount++;
                    if (tutorialStockCount == 2)
                    {
                        elevator.deliveryBoxOutline.SetActive(false);
                        tutorialDeliveryButton.GetComponent<UIElementAnchor>().GameAnchorObject = elevator.deliveryGuyOutline;
                        tutorialDeliveryButton.GetComponent<UIElementAnchor>().offset = new Vector3(-2f, 0f, 0f);
                        tutorialDeliveryButton.signText.text = LocalizationManager.GetTranslation("HIREDELIVERYMAN");
                    }
                    if (tutorialStockCount > 2)
                    {
                        // Hiring the delivery man also calls FinishTutorials. Since hasElevatorMan
                        // is now true, the trip started next restarts itself when it returns to
                        // the ground.
                        BuyElevator();
                        tutorialDeliveryButton.gameObject.SetActive(false);
                    }
                    StartElevator();
                }
            });
        }
    }

    //CUSTOMER POOL

    public void UpdateCustomerPool()
    {
        // Adds every customer name from every ContentManager group, skipping names already
        // present. The list does not filter by productsUnlocked here.
        for (int i = 0; i < Singleton<ContentManager>.Instance.customers.Count; i++)
        {
            for (int j = 0; j < Singleton<ContentManager>.Instance.customers[i].customers.Count; j++)
            {
                if (!customerPool.Contains(Singleton<ContentManager>.Instance.customers[i].customers[j].name))
                {
                    customerPool.Add(Singleton<ContentManager>.Instance.customers[i].customers[j].name);
                }
            }
        }
    }

    /// <summary>
    /// Needs a non-empty pool: the integer Random.Range excludes its upper bound, so an empty list
    /// would yield index 0 on an empty list.
    /// </summary>
    public string GetRandomCustomerName()
    {
        return customerPool[UnityEngine.Random.Range(0, customerPool.Count)];
    }
    void Start()
    {
        // Start order matters. Timers and the saved mall load before CreateFloors reads them, and
        // customerPool is recreated before CreateFloors fills it.
        SingletonPermanent<GameManager>.Instance.switchMalls = false;
        mallNumber.text = "Mall " + SingletonPermanent<GameManager>.Instance.currentMall;
        currentMoney = new BigMoney();
        Singleton<SaveGameManager>.Instance.InitTimers();
        Singleton<SaveGameManager>.Instance.LoadMall();
        Singleton<SaveGameManager>.Instance.LoadUnlocked();
        // The install date is stored once as DateTime.ToBinary text and parsed back with
        // FromBinary on every start.
        if (!PlayerPrefs.HasKey("InstallDate")) PlayerPrefs.SetString("InstallDate", DateTime.UtcNow.ToBinary().ToString());
        installDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("InstallDate")));
        SingletonPermanent<GameManager>.Instance.LoadPremium();


        customerPool = new List<string>();

        //Do tweens
        LeanTween.cancel(gameObject);

        // Cancels any tweens left on this object first, then starts an endless linear 0 to 1
        // ping-pong over one second that drives GlobalPulse.
        LeanTween.value(gameObject, CallGlobalPulse, 0f, 1f, 1f).setLoopPingPong().setEase(LeanTweenType.linear);

        SingletonPermanent<GameManager>.Instance.appStartUp = false;




        // With the tutorial finished, every hire and the advertisement are granted directly, the
        // entrance opens immediately and the tutorial buttons are hidden.
        if (PlayerPrefs.HasKey("TutorialFinished"))
        {
            //First visit, but all tutorials disabled
            hasAdvertizement = true;
            hasElevatorMan = true;
            hasCashier = true;
            groundFloor.entranceDoor.OpenDirect();
            openMallButton.gameObject.SetActive(false);
            tutorialCashierButton.gameObject.SetActive(false);
            tutorialDeliveryButton.gameObject.SetActive(false);
            groundFloor.entranceDoor.doorOutline.SetActive(false);
        }


        // Repeating stepper of 225 steps. On each step it scrolls the escalator texture
        // horizontally by the cycle's completed fraction, from 0 to 1.
        escalatorStepper = new Stepper(225, true, null, delegate
        {
            escalatorMaterial.SetTextureOffset("_MainTex", new Vector2(escalatorStepper.GetPercentComplete(LeanTweenType.linear), 0f));
        });
        CreateFloors();
        CheckTutorial();
        StartCustomerLoop();
        // Placeholder only; CalculateElevatorTime fills in the real cost for the loaded elevator
        // level.
        currentElevatorCost = new BigMoney();
        CalculateElevatorTime();
        elevator.SetOnStart(elevatorPoint);
        UpdateMoney();
        UpdateMegaCoins();
        UpdateElevator();
        UpdateCashier();
        Singleton<GuiManager>.Instance.UpdateCash();
        // The open-mall listener is added only while advertising is off. Once pressed, it hides
        // the outline, opens the door and hides the button.
        if (!hasAdvertizement)
        {
            openMallButton.onClick.AddListener(delegate
            {
                groundFloor.entranceDoor.doorOutline.SetActive(false);
                hasAdvertizement = true;
                groundFloor.entranceDoor.Init(50, false);
                openMallButton.gameObject.SetActive(false);
            });
        }
        // With a delivery man, the elevator loop starts at once. Otherwise the ground doors open
        // and the elevator waits for tutorial restock clicks.
        if (hasElevatorMan)
        {
            StartElevator();
            elevator.SetDeliveryGuy(true);
        }
        else
        {
            groundFloor.elevatorDoors.OpenDirect();
            elevator.SetDeliveryGuy(false);
        }
        Singleton<GuiManager>.Instance.UpdateGuiButtons();

        CreateIdlePop();

        // The mainAppStartFired flag lives on the persistent GameManager, so MainAppStart runs
        // once per app run, not once per scene load.
        if (!SingletonPermanent<GameManager>.Instance.mainAppStartFired)
        {
            Singleton<GameStateManager>.Instance.MainAppStart();
            SingletonPermanent<GameManager>.Instance.mainAppStartFired = true;
        }


        // The prestige star is shown only when prestige is enabled and at least one prestige has
        // been earned.
        if (Singleton<SaveGameManager>.Instance.GetPrestige() == 0 || !SingletonPermanent<GameManager>.Instance.prestigeEnabled)
        {
            prestigeStar.gameObject.SetActive(false);
        }
        else
        {
            prestigeStar.gameObject.SetActive(true);
            prestigeNumber.text = Singleton<SaveGameManager>.Instance.GetPrestige().ToString();
        }
    }


    /// <summary>
    /// Joins each floor's product ID, resolved from its segment and index, with commas. Three
    /// floors might give "3,7,12"; no floors give an empty string.
    /// </summary>
    public string GetFloorConfig()
    {
        string tConfig = string.Empty;

        for (int i = 0; i < allFloors.Count; i++)
        {
            int tProduct = ToolCollection.GetProductIDbyIndex(allFloors[i].segmentID, allFloors[i].productID);
            tConfig += tProduct.ToString();
            if (i < allFloors.Count - 1)
            {
                tConfig += ",";
            }
        }
        return tConfig;
    }
    /// <summary>
    /// Sums each floor's stockLevel. The two methods below do the same for productLevel and
    /// cashierLevel.
    /// </summary>
    public int GetShelfCount()
    {
        int tTotal = 0;
        for (int i = 0; i < allFloors.Count; i++)
        {
            tTotal += allFloors[i].stockLevel;
        }
        return tTotal;
    }
    public int GetProductCount()
    {
        int tTotal = 0;
        for (int i = 0; i < allFloors.Count; i++)
        {
            tTotal += allFloors[i].productLevel;
        }
        return tTotal;
    }
    public int GetCashierCount()
    {
        int tTotal = 0;
        for (int i = 0; i < allFloors.Count; i++)
        {
            tTotal += allFloors[i].cashierLevel;
        }
        return tTotal;
    }
    /// <summary>
    /// Hires the cashier for floor 0 only. No money is taken here.
    /// </summary>
    public void BuyCashier()
    {
        hasCashier = true;
        allFloors[0].SetCashier(true);
        allFloors[0].SetCashierOutline(false);
        UpdateMoney();
    }
    public void BuyElevator()
    {
        hasElevatorMan = true;
        elevator.SetDeliveryGuy(true);
        elevator.SetDeliveryGuyOutline(false);
        FinishTutorials();
        UpdateMoney();
    }
    /// <summary>
    /// Marks the tutorial as done through the PlayerPrefs key that every tutorial check reads,
    /// shows the new-floor button, and logs the event. The PlayFab write happens only when PlayFab
    /// logging is on, and its callbacks only log.
    /// </summary>
    public void FinishTutorials()
    {
        if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
        {
			PlayFab.ClientModels.WriteClientPlayerEventRequest request = new PlayFab.ClientModels.WriteClientPlayerEventRequest();
			request.EventName = "TutorialFinished";
			PlayFab.PlayFabClientAPI.WritePlayerEvent(request, result => 
			{
				Debug.Log("Success");
			}, error => 
			{
				Debug.LogError(error.GenerateErrorReport());
			});
        }
		PlayerPrefs.SetString("TutorialFinished", "true");
		Singleton<GuiManager>.Instance.newFloorButton.SetActive(true);
		Analytics.CustomEvent("TutorialFinished");
		UpdateMoney();
		Singleton<GuiManager>.Instance.UpdateGuiButtons();
		CalculateIdleMoney();
	}
    /// <summary>
    /// Loads the idle and timer data, shows the offline-income popup when it applies, then always
    /// syncs the time warp, spinner and elevator burn state.
    /// </summary>
    public void CreateIdlePop()
    {
        Singleton<SaveGameManager>.Instance.CalculateIdleTime();
        Singleton<SaveGameManager>.Instance.LoadTimeWarpTime();
        Singleton<SaveGameManager>.Instance.LoadMegaCoinTime();
        Singleton<SaveGameManager>.Instance.LoadMegaCoinTimeFree();
        // The popup needs a stored last time for this mall, a finished tutorial, no ad on screen,
        // more than one floor and more than one idle minute.
        if (PlayerPrefs.HasKey("lastTime" + SingletonPermanent<GameManager>.Instance.GetMallString())
            && PlayerPrefs.HasKey("TutorialFinished")
            && !SingletonPermanent<AdsManager>.Instance.isShowingAds
            && allFloors.Count > 1
            && Singleton<SaveGameManager>.Instance.idleTime.TotalMinutes > 1)
        {
            Singleton<GuiManager>.Instance.RemovePopUps();
            // Recomputes idleMoney from the restored floors before converting it into offline
            // income.
            CalculateIdleMoney();

            BigMoney tTimeWarpIncome = new BigMoney();

            string tIdleTime = ToolCollection.ToReadableString(Singleton<SaveGameManager>.Instance.idleTime);

            BigMoney tIncome = new BigMoney();
            tIncome.CreateFromString(idleMoney.GetString());
            // Turns the hourly idleMoney into a per-minute amount, then multiplies by the idle
            // minutes rounded half to even. With 1200 per hour, 10.5 minutes rounds to 10 and
            // gives 200, while 11.5 rounds to 12 and gives 240.
            tIncome.Multiply(1d / 60d);
            //For every minute gap
            tIncome.Multiply(System.Math.Round(Singleton<SaveGameManager>.Instance.idleTime.TotalMinutes, MidpointRounding.ToEven));
            
            //Calc for timewarp time

            if (PlayerPrefs.HasKey("BOOSTERTIME"))
            {
                // The booster's overlap with the idle time earns the same per-minute rate again
                // over idleBonusMinutes, so it doubles that stretch. Without the booster key, this
                // bonus stays a fresh BigMoney.
                Singleton<SaveGameManager>.Instance.CalculateIdleBonusTime();
                tTimeWarpIncome.CreateFromString(idleMoney.GetString());
                tTimeWarpIncome.Multiply(1d / 60d);
                //For every minute gap
                tTimeWarpIncome.Multiply(System.Math.Round(Singleton<SaveGameManager>.Instance.idleBonusMinutes, MidpointRounding.ToEven));
            }

            //Sum for calculation
            BigMoney tIncomeSum = new BigMoney();
            // Copies go through CreateFromString and GetString, so the base income stays unchanged
            // for the popup while the sum and the multiplied value are built.
            tIncomeSum.CreateFromString(tIncome.GetString());
            tIncomeSum.Add(tTimeWarpIncome);

            //Calculate multiplied income
            BigMoney tIncomeMultiplied = new BigMoney();
            // The multiplied total uses the mall's idleCashMultiplier. The popup gets both the
            // base and the multiplied BigMoney so it can pay out either one.
            tIncomeMultiplied.CreateFromString(tIncomeSum.GetString());
            tIncomeMultiplied.Multiply(Singleton<ValueLibrary>.Instance.mallLibrary.idleCashMultiplier);

            Singleton<GuiManager>.Instance.IdlePopUp(tIdleTime, "<sprite=0>"+tIncome.GetNumberString(false), "<sprite=0>"+tTimeWarpIncome.GetNumberString(false), "<sprite=0>"+tIncomeSum.GetNumberString(false), "<sprite=0>"+tIncomeMultiplied.GetNumberString(false), tIncome, tIncomeMultiplied);
        }

        
        CheckTimeWarp();
        CheckSignSpinner();
        CheckElevatorBurn();

    }
    /// <summary>
    /// Restores a saved mall only when its save key exists and the tutorial is finished; otherwise
    /// it builds floorCount fresh default floors. Both paths end by recalculating each floor's
    /// levels, the elevator timing, the capacity alert, idle money and the top floor.
    /// </summary>
    void CreateFloors()
    {
        if (PlayerPrefs.HasKey("Mall" + SingletonPermanent<GameManager>.Instance.GetMallString()) &&
            PlayerPrefs.HasKey("TutorialFinished"))
        {
            // The unlock lists are copied from the save through ToArray, so changes here do not
            // edit the save's lists.
            productsUnlocked = new List<SaveGameManager.Mall.PseudoDictionaryEntry>(Singleton<SaveGameManager>.Instance.mall.productsUnlocked.ToArray());
            customersUnlocked = new List<int>(Singleton<SaveGameManager>.Instance.mall.customersUnlocked.ToArray());
            UpdateCustomerPool();
            Singleton<SaveGameManager>.Instance.CalculateFloors();
            currentMoney.CreateFromString(Singleton<SaveGameManager>.Instance.mall.currentMoney);
            // The level is at least 1, and capacity starts equal to it.
            elevatorLevel = Mathf.Max(1, Singleton<SaveGameManager>.Instance.mall.elevatorLevel);
            elevatorCapacity = elevatorLevel;
            //Create Floors
            for (int i = 0; i < Singleton<SaveGameManager>.Instance.mall.allFloors.Count; i++)
            {
                // Levels, queue length, stock fill (rounded up) and cashier offset come from the
                // offline floor data in allFakeFloors. Product and segment IDs come from the saved
                // floors, by the same index.
                AddFloor(Singleton<SaveGameManager>.Instance.allFakeFloors[i].queueLength,
                    Singleton<SaveGameManager>.Instance.allFakeFloors[i].stockLevel,
                    Singleton<SaveGameManager>.Instance.allFakeFloors[i].cashierLevel,
                    Singleton<SaveGameManager>.Instance.allFakeFloors[i].productLevel,
                    Mathf.CeilToInt(Singleton<SaveGameManager>.Instance.allFakeFloors[i].stockFill),
                    Singleton<SaveGameManager>.Instance.allFakeFloors[i].randomCashStart,
                    Singleton<SaveGameManager>.Instance.mall.allFloors[i].productID,
                    Singleton<SaveGameManager>.Instance.mall.allFloors[i].segmentID
                    );
            }
            //Calculate new Customers
            for (int i = 0; i < Singleton<SaveGameManager>.Instance.mall.allFloors.Count; i++)
            {
                // Places customers who were mid-climb when the game closed. Customer j would be
                // tCashierAdvance + j * tWaitingTime steps along, and only those below the climb
                // length are added. With a length of 5, an advance of 1 and a wait of 2, they land
                // at 1 and 3, and the third, at 5, is dropped.
                int tAscentLength = customerAscentDuration;
                int tAscendingCustomers = Mathf.RoundToInt(Singleton<SaveGameManager>.Instance.allFakeFloors[i].minSizeStockCustomer);
                int tWaitingTime = Mathf.RoundToInt(Singleton<SaveGameManager>.Instance.allFakeFloors[i].netCashDuration * 100f);
                int tCashierAdvance = Singleton<SaveGameManager>.Instance.allFakeFloors[i].randomCashStart;
                for (int j = 0; j < tAscendingCustomers; j++)
                {
                    int tSteps = tCashierAdvance + j * tWaitingTime;
                    if (tSteps < tAscentLength)
                    {
                        allFloors[i].AddAscendingCustomer(tSteps);
                    }
                }
            }
            //Calculate angry Customers
            for (int i = 0; i < Singleton<SaveGameManager>.Instance.mall.allFloors.Count; i++)
            {
                if (Singleton<SaveGameManager>.Instance.allFakeFloors[i].angrycustomers > 0)
                {
                    //How long had customers to run down?
                    int tDuration = (i + 2) * Singleton<FloorManager>.Instance.customerAscentDuration;
                    //Take the idle time per missed customer
                    int tTimePerCustomer = Mathf.RoundToInt(Singleton<SaveGameManager>.Instance.allFakeFloors[i].timeSinceRestock / (Singleton<SaveGameManager>.Instance.allFakeFloors[i].angrycustomers + 1));
                    int tAngryCustomers = Mathf.RoundToInt((tDuration / tTimePerCustomer));
                    for (int j = 0; j < tAngryCustomers; j++)
                    {
                        allFloors[i].AddDescendingCustomerProduct((j + 1) * tTimePerCustomer);
                    }
                }
            }
            //Spawn Customers
            int tStreetAndAscentTime = Mathf.RoundToInt((Singleton<FloorManager>.Instance.customerAscentDuration * 1.45f));
            // Refills the street. With a climb of 5, the window is round(7.25) = 7 and the walk is
            // floor(2.25) = 2. Spawn times 1 and 2 are still walking, and times 3 to 7 are already
            // climbing, started 1 to 5 steps in.
            int tIntervalStreet = Singleton<FloorManager>.Instance.newCustomerInterval;
            int tCustomerCount = Mathf.FloorToInt((tStreetAndAscentTime / tIntervalStreet));
            for (int i = 0; i < tCustomerCount; i++)
            {
                Transform tTransform = PathologicalGames.PoolManager.Pools["Assets"].Spawn(GetRandomCustomerName());
                CustomerBase cus = tTransform.gameObject.GetComponent<CustomerBase>();
                cus.SetMood(CUSTOMERMOOD.HAPPY);
                int tSpawnTime = (i + 1) * tIntervalStreet;
                int tWalkTime = Mathf.FloorToInt(Singleton<FloorManager>.Instance.customerAscentDuration * 0.45f);
                if (tSpawnTime <= tWalkTime)
                {
                    //Still walking along the street
                    cus.SetSortingLayer("Street");
                    // Street walkers decide on arrival, like the customers from StartCustomerLoop:
                    // they enter while advertising is on, otherwise they walk past.
                    cus.Walk(tWalkTime, groundFloor.walkingPath01, delegate()
                    {
                        if (hasAdvertizement)
                        {
                            CustomerEnter(cus);
                        }
                        else
                        {
                            CustomerWalkBy(cus);
                        }
                    }, tSpawnTime);
                }
                else
                {
                    cus.AscentCustomer(Mathf.FloorToInt(Singleton<FloorManager>.Instance.customerAscentDuration), groundFloor.customerEntryPath, allFloors[0], tSpawnTime - tWalkTime);
                    cus.SetSortingLayer("Customer");
                }
            }
        }
        else
        {
            // A fresh mall unlocks segment 0 and its first product before the floors are added, so
            // the customer pool and the first floor's content rely on them.
            productsUnlocked = new List<SaveGameManager.Mall.PseudoDictionaryEntry>();
            ToolCollection.Add(productsUnlocked, 0, -1);
            ToolCollection.Add(productsUnlocked, 0, 0);
            UpdateCustomerPool();
            for (int i = 0; i < floorCount; i++)
            {
                AddFloor();
            }
        }
        //Apply changes
        for (int i = 0; i < allFloors.Count; i++)
        {
            // Level-derived values are recalculated only after every floor exists, for both the
            // saved and the fresh path.
            allFloors[i].CalculateCashierLevel();
            allFloors[i].CalculateShelfLevel();
            allFloors[i].CalculateProductLevel();
        }
        CalculateElevatorTime();
        // Setting the alert to true before sending false makes UpdateElevatorCapacity see a
        // change, so subscribers get the initial false state.
        elevatorCapacityAlert = true;
        UpdateElevatorCapacity(false);
        CalculateIdleMoney();
        UpdateMoney();
        Singleton<TopFloor>.Instance.UpdateFloors();
    }
    /// <summary>
    /// Recalculates and redraws each floor's cashier sign, for example after something that changes
    /// cashier values mall-wide.
    /// </summary>
    public void UpdateAllCashiers()
    {
        for (int i = 0; i < allFloors.Count; i++)
        {
            allFloors[i].CalculateCashierLevel();
            allFloors[i].UpdateCashierSign();
        }
    }
    void Update()
    {
        // Back/Escape is ignored while loading. With no popup open it asks to quit; otherwise it
        // closes the popup only if that popup allows closing.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GuiManager>.Instance.loadingContainer.activeSelf)
        {
            if (!Singleton<GuiManager>.Instance.showingPopUp)
            {
                //Quit App
                Singleton<GuiManager>.Instance.QuitPopUp();
            }
            else
            {
                //If pop has close button, close
                if (Singleton<GuiManager>.Instance.closeEnabled)
                {
                    Singleton<GuiManager>.Instance.RemovePopUps();
                }
            }
        }
        // Premium flags are pushed to the GUI every frame, so changes made elsewhere show up
        // without any event.
        Singleton<GuiManager>.Instance.SetPremiumIdle(SingletonPermanent<GameManager>.Instance.premiumIdle);
        Singleton<GuiManager>.Instance.SetPremiumLive(SingletonPermanent<GameManager>.Instance.premiumLive);

        // While the burn timer exists, its remaining minutes show as minutes and seconds. Hours
        // are not shown, so 75.5 minutes displays as "15:30". When it stops running, the icon
        // hides, the timer is deleted and normal elevator timing comes back.
        if (Singleton<SaveGameManager>.Instance.elevatorBurnTimer.IsLoaded)
        {
            Singleton<SaveGameManager>.Instance.elevatorBurnTimer.CalculateTime();
            Singleton<GuiManager>.Instance.elevatorIcon.gameObject.SetActive(true);
            TimeSpan time = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.elevatorBurnTimer._timeLeft);
            Singleton<GuiManager>.Instance.elevatorIcon.timeText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            if (!Singleton<SaveGameManager>.Instance.elevatorBurnTimer.IsRunning)
            {
                Singleton<GuiManager>.Instance.elevatorIcon.gameObject.SetActive(false);
                Singleton<SaveGameManager>.Instance.elevatorBurnTimer.Delete();
                CalculateElevatorTime();
                elevator.SetElevatorBurn(false);
            }
        }

        // The spinner sign and bonus icon stay visible exactly while a spinner timer is loaded,
        // and an expired timer is cleared.
        if (Singleton<SaveGameManager>.Instance.spinnerTimer.IsLoaded)
        {
            Singleton<SaveGameManager>.Instance.spinnerTimer.CalculateTime();
            Singleton<FloorManager>.Instance.signSpinner.gameObject.SetActive(true);
			Singleton<GuiManager>.Instance.bonusIcon.gameObject.SetActive(true);
            TimeSpan time = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.spinnerTimer._timeLeft);
            Singleton<GuiManager>.Instance.bonusIcon.timeText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            if (!Singleton<SaveGameManager>.Instance.spinnerTimer.IsRunning)
            {
                CancelSpinner();
            }
        }
        else
        {
            Singleton<FloorManager>.Instance.signSpinner.gameObject.SetActive(false);
            Singleton<GuiManager>.Instance.bonusIcon.gameObject.SetActive(false);
        }


        // Reloads and recomputes the booster each frame for the speed icon. It cancels once the
        // elapsed minutes exceed the duration.
        if (PlayerPrefs.HasKey("BOOSTERTIME"))
        {
            Singleton<SaveGameManager>.Instance.LoadTimeWarpTime();
            Singleton<SaveGameManager>.Instance.CalculateTimeWarpTime();
            Singleton<GuiManager>.Instance.speedIcon.gameObject.SetActive(true);
            Singleton<GuiManager>.Instance.speedIcon.multiText.text = "x" + Singleton<SaveGameManager>.Instance.boosterTime.factor;
            TimeSpan time = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.timeWarpLeft);
			Singleton<GuiManager>.Instance.speedIcon.timeText.text = ToolCollection.ToReadableString (time);
            if (Singleton<SaveGameManager>.Instance.minutesSinceTimeWarp > Singleton<SaveGameManager>.Instance.boosterTime.duration)
            {
                CancelTimeWarp();
            }
        }
        // No stored free-coin time means free coins are available, so the shop is highlighted;
        // otherwise CheckFree shows the countdown.
        if (!PlayerPrefs.HasKey("megaCoinsTimeFree"))
        {
            SetShopButtonActive();
        }
        else
        {
            CheckFree();
        }
    }

    void SetShopButtonActive()
    {
        Singleton<GuiManager>.Instance.shopOutline.SetActive(true);
        Singleton<GuiManager>.Instance.shopFlare.SetActive(true);
        Singleton<GuiManager>.Instance.shopWaitTimeContainer.SetActive(false);
    }
    /// <summary>
    /// Shows the countdown to the next free coins. When it reaches zero or below, the key is
    /// deleted, so the next frame takes the highlighted branch.
    /// </summary>
    void CheckFree()
    {
        Singleton<GuiManager>.Instance.shopOutline.SetActive(false);
        Singleton<GuiManager>.Instance.shopFlare.SetActive(false);
        Singleton<GuiManager>.Instance.shopWaitTimeContainer.SetActive(true);
        Singleton<SaveGameManager>.Instance.CalculateMegaCoinTimeFree();
        TimeSpan time = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.megaCoinsLeftFree);
        string tFreeCoins = LocalizationManager.GetTranslation("FREEIN");
        Singleton<GuiManager>.Instance.shopWaitTime.text = "<sprite=1> "+tFreeCoins+"\n" + ToolCollection.ToReadableString(time);
        if (Singleton<SaveGameManager>.Instance.megaCoinsLeftFree <= 0)
        {

            PlayerPrefs.DeleteKey("megaCoinsTimeFree");
        }
    }
    /// <summary>
    /// Same pattern as CheckFree, but driven by megaCoinsLeft and the megaCoinsTime key, and
    /// without the translated prefix.
    /// </summary>
    void CheckVideo()
    {
        Singleton<GuiManager>.Instance.shopOutline.SetActive(false);
        Singleton<GuiManager>.Instance.shopFlare.SetActive(false);
        Singleton<GuiManager>.Instance.shopWaitTimeContainer.SetActive(true);
        Singleton<SaveGameManager>.Instance.CalculateMegaCoinTime();
        TimeSpan tTime = TimeSpan.FromMinutes(Singleton<SaveGameManager>.Instance.megaCoinsLeft);
        Singleton<GuiManager>.Instance.shopWaitTime.text = ToolCollection.ToReadableString(tTime);
        if (Singleton<SaveGameManager>.Instance.megaCoinsLeft <= 0)
        {
            PlayerPrefs.DeleteKey("megaCoinsTime");
        }
    }
    /// <summary>
    /// All step-based timing advances here, stepLength steps per physics tick, so a time warp
    /// factor speeds up every stepper at once.
    /// </summary>
    void FixedUpdate()
    {
        Singleton<StepManager>.Instance.MakeStep(stepLength);
    }
    /// <summary>
    /// Loads the price of the next elevator upgrade and both trip durations for the current
    /// elevatorLevel, then refreshes the level label. It must run after any level change and before
    /// the elevator's next trip.
    /// </summary>
    public void CalculateElevatorTime()
    {
        currentElevatorCost = Singleton<ValueLibrary>.Instance.GetElevatorLevelCost(Singleton<FloorManager>.Instance.elevatorLevel);
        elevatorAscentDuration = Singleton<ValueLibrary>.Instance.GetElevatorAscentDuration(Singleton<FloorManager>.Instance.elevatorLevel);
        elevatorDescentDuration = Singleton<ValueLibrary>.Instance.GetElevatorDescentDuration(Singleton<FloorManager>.Instance.elevatorLevel);
        UpdateElevatorLevel();
    }
    public void UpdateElevatorLevel()
    {
        string tLevel = LocalizationManager.GetTranslation("LEVEL");
        Singleton<ElevatorButtonHelper>.Instance.levelText.text = tLevel + " " + elevatorLevel;
    }
    /// <summary>
    /// Estimates idle income from one elevator cycle, climbing past every floor and descending
    /// back, in steps divided by 100. Each floor sells the fewest of its stock, the sales that fit
    /// in the cycle, the arrivals from below, and the elevator capacity left, with capacity shared
    /// floor by floor from the bottom. The total is scaled from per cycle to idleMoney's hourly
    /// amount.
    /// </summary>
    public void CalculateIdleMoney()
    {
        int tNumberOfFloors = allFloors.Count;

        // With 2 floors, an ascent of 350 and a descent of 275, this is (700 + 550) / 100 = 12.5.
        float tDownTime = (tNumberOfFloors * elevatorAscentDuration + tNumberOfFloors * elevatorDescentDuration) / 100f;
        BigMoney tLastIdle = new BigMoney();
        if (idleMoney != null)
        {
            tLastIdle.CreateFromString(idleMoney.GetString());
        }
        idleMoney = new BigMoney();
        idleMoney.CreateFromString("0");
        // Starts at elevatorLevel, not at elevatorCapacity, so the estimate ignores capacity
        // already used on the current trip.
        float tElevatorCapacityLeft = elevatorLevel;
        float tIntervalRun = newCustomerInterval / 100f;
        bool tCapacityAlert = false;
        for (int i = 0; i < tNumberOfFloors; i++)
        {
            // Records the first floor reached with no capacity left. The flag set just below stops
            // later floors from overwriting it, unless noCapacity keeps the flag down.
            if (tElevatorCapacityLeft <= 0 && !tCapacityAlert)
            {
                elevatorAlertFloor = i;
            }
            if (tElevatorCapacityLeft <= 0 && !SingletonPermanent<GameManager>.Instance.noCapacity)
            {
                tCapacityAlert = true;
            }
            int tProductsAvailable = allFloors[i].stockLevel;
            float tCashierDuration = allFloors[i].cashierDuration;
            // One sale takes the cashier time plus hand-out and queue-move times. With 100 + 50 +
            // 75 this is 2.25, and customers cannot be served faster than they arrive
            // (tIntervalRun).
            float tRoundTime = (tCashierDuration + Singleton<FloorManager>.Instance.handOutProductTime + Singleton<FloorManager>.Instance.queueMoveTime) / 100f;
            float tInterval = Mathf.Max(tRoundTime, tIntervalRun);
            float tMaxRounds = tDownTime / tInterval;
            float tRoundTimeSum = tInterval * tProductsAvailable;
            float tNewFloorTime = Mathf.Max((tDownTime - tRoundTimeSum), 0);
            float tOldFloorTime = tDownTime - tNewFloorTime;
            float tOldFloorTimeFraction = tOldFloorTime / tDownTime;

            // Arrival limit for this floor. When the floor below sold nothing, tIntervalRun is 0
            // and float division gives infinity, so this limit drops out of the Min.
            float tCalculatedMaxProducts = tDownTime / tIntervalRun;
            float tCapacity = 0;
            if (SingletonPermanent<GameManager>.Instance.noCapacity)
            {
                tCapacity = Mathf.Min(tProductsAvailable, tMaxRounds, tCalculatedMaxProducts);
            }
            else
            {
                // In the example, floor 0 with stock 5 and elevator level 3 gets min(5, 12.5 /
                // 2.25 ≈ 5.56, 1250, 3) = 3. The next floor then has 0 capacity left, so it sells
                // 0 and becomes elevatorAlertFloor.
                tCapacity = Mathf.Min(tProductsAvailable, tMaxRounds, tCalculatedMaxProducts, tElevatorCapacityLeft);
            }

            if (tCapacity < 0)
            {
                tCapacity = 0;//Floor has no stock, skip
            }

            tElevatorCapacityLeft -= tCapacity;
            if (tCapacity == 0)
            {
                tIntervalRun = 0;//No restock necessary, because no customers can be handled
            }
            else
            {
                // Customers reaching the next floor are those served here, spread over the cycle:
                // 12.5 / 3 ≈ 4.17 between arrivals in the example.
                tIntervalRun = tDownTime / tCapacity;
            }
            BigMoney tIdle = new BigMoney();
            tIdle.CreateFromString(allFloors[i].currentPrice.GetString());
            tIdle.Multiply(tCapacity);
            // Income counts only once both the cashier and the delivery man are hired; before that
            // the estimate stays 0.
            if (hasCashier && hasElevatorMan)
            {
                idleMoney.Add(tIdle);
            }
        }
        UpdateElevatorCapacity(tCapacityAlert);
        if (SingletonPermanent<GameManager>.Instance.premiumIdle)
        {
            // Converts per-cycle income to an hourly amount: 3600 divided by the cycle time,
            // scaled by idleMoneyFraction. Premium idle uses 7200, which doubles it.
            idleMoney.Multiply(7200f * Singleton<ValueLibrary>.Instance.mallLibrary.idleMoneyFraction);
        }
        else
        {
            idleMoney.Multiply(3600f * Singleton<ValueLibrary>.Instance.mallLibrary.idleMoneyFraction);
        }
        idleMoney.Multiply(1f / tDownTime);
        // The trend is HIGHER when the new estimate beats the previous one, LOWER when it dropped
        // and noCapacity is off, and SAME otherwise.
        IDLETREND tIdleTrend = IDLETREND.SAME;
        if (idleMoney.IsGreater(tLastIdle))
        {
            tIdleTrend = IDLETREND.HIGHER;
        }
        else if(tLastIdle.IsGreater(idleMoney) && !SingletonPermanent<GameManager>.Instance.noCapacity)
        {
            tIdleTrend = IDLETREND.LOWER;
        }
        Singleton<GuiManager>.Instance.UpdateIdleCash(tIdleTrend);
    }
    public void UpdateMoney()
    {
        if (MoneyUpdated != null)
            MoneyUpdated();
    }
    public void UpdateMegaCoins()
    {
        if (MegaCoinsUpdated != null)
            MegaCoinsUpdated();
    }
    /// <summary>
    /// Active only during the tutorial. It sends false when a checkout can happen now (a customer
    /// waiting, an idle cashier and product on the shelf) and true otherwise.
    /// </summary>
    public void UpdateCashier()
    {
        if (CashierUpdated != null && !PlayerPrefs.HasKey("TutorialFinished"))
        {
            bool tAlert;
            if (allFloors[0].customersInQueue.Count > 0 && !allFloors[0].cashierBuisy && allFloors[0].productShelf.Count > 0)
            {
                tAlert = false;
            }
            else
            {
                tAlert = true;
            }
            CashierUpdated(tAlert);
        }
    }
    /// <summary>
    /// Active only during the tutorial. It sends false when the shelf on floor 0 is below its stock
    /// level and the elevator is idle, meaning a restock can start, and true otherwise.
    /// </summary>
    public void UpdateElevator()
    {
        if (ElevatorUpdated != null && !PlayerPrefs.HasKey("TutorialFinished"))
        {
            bool tAlert;
            if (allFloors[0].productShelf.Count < allFloors[0].stockLevel && !elevatorBuisy)
            {
                tAlert = false;
            }
            else
            {
                tAlert = true;
            }
            ElevatorUpdated(tAlert);
        }
    }
    /// <summary>
    /// Raises the event only on a change. With no subscriber, even the stored flag stays as it was.
    /// </summary>
    public void UpdateElevatorCapacity(bool pAlert)
    {
        if (ElevatorCapacityUpdated != null)
        {
            if (pAlert != elevatorCapacityAlert)
            {
                elevatorCapacityAlert = pAlert;
                ElevatorCapacityUpdated(pAlert);
            }
        }
    }
    /// <summary>
    /// Adds the earnings, then refreshes the cash display and notifies MoneyUpdated listeners.
    /// </summary>
    public void EarnMoney(BigMoney pValue)
    {
        currentMoney.Add(pValue);
        Singleton<GuiManager>.Instance.UpdateCash();
        UpdateMoney();
    }
    /// <summary>
    /// Does nothing when money is short; otherwise it pays newFloorCost and builds the floor.
    /// </summary>
    public void BuyFloorMoney()
    {
        if (currentMoney.IsGreaterOrEqual(newFloorCost))
        {
            currentMoney.Sub(newFloorCost);
            BuyFloor();
        }
    }
    /// <summary>
    /// Deducts and saves the mega coins before building and logging. Without enough coins it opens
    /// the shop instead.
    /// </summary>
    public void BuyFloorCoins()
    {
        if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= newFloorCostMegaCoins)
        {
            Singleton<SaveGameManager>.Instance.generalSettings.megaCash -= newFloorCostMegaCoins;
            Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
            LogSpendMegaCoins(newFloorCostMegaCoins, "NEWFLOOR");
            BuyFloor();
            UpdateMegaCoins();
            Singleton<GuiManager>.Instance.UpdateCash();
        }
        else
        {
            Singleton<GuiManager>.Instance.ShopPopUp();
        }
    }
    /// <summary>
    /// Sends the same payload to PlayFab when logging is on and always to Unity Analytics.
    /// megaCoinsTotal is read at call time, which in BuyFloorCoins is already after the deduction.
    /// </summary>
    public void LogSpendMegaCoins(int pAmount, string pOccasion)
    {
        if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
        {
			PlayFab.ClientModels.WriteClientPlayerEventRequest request = new PlayFab.ClientModels.WriteClientPlayerEventRequest();
			request.Body = new System.Collections.Generic.Dictionary<string, object>{
					{ "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
					{ "megaCoinsTotal", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
					{ "megaCoinsSpent", pAmount },
					{ "occasion", pOccasion },
					{ "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
					{ "mallNumber", SingletonPermanent<GameManager>.Instance.currentMall }
			};
			request.EventName = "spend_megacoins";
			PlayFab.PlayFabClientAPI.WritePlayerEvent(request, result => 
				{
					Debug.Log("Success");
				}, error => 
				{
					Debug.LogError(error.GenerateErrorReport());
				});
        }
		Analytics.CustomEvent("spend_megacoins", new Dictionary<string, object>
        {
			{ "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
			{ "megaCoinsTotal", Singleton<SaveGameManager>.Instance.generalSettings.megaCash },
			{ "megaCoinsSpent", pAmount },
            { "occasion", pOccasion },
			{ "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
			{ "mallNumber", SingletonPermanent<GameManager>.Instance.currentMall }
        }
        );
    }
    /// <summary>
    /// Shared by both purchase paths once payment is made: it adds the floor, shows at most one
    /// milestone message, handles the top floor, updates GUI and idle income, then saves the mall.
    /// </summary>
    void BuyFloor()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("BellComplete");
        buildParticle.Play();
        AddFloor();
        Singleton<TopFloor>.Instance.UpdateFloors();
        //Start new unlock behaviour
        int tJustUnlockedSegmentID = allFloors[allFloors.Count - 1].segmentID;
        // Taken from the newest floor after AddFloor has initialised it.
        int tJustUnlockedProductID = allFloors[allFloors.Count - 1].productID;


        // The branches are exclusive, so one purchase shows at most one of: the rating prompt
        // (floor 6 in mall 1, floor 4 in mall 2), the new-mall notice, or the new-product notice.
        if (SingletonPermanent<GameManager>.Instance.currentMall == 1 && allFloors.Count == 6
            || SingletonPermanent<GameManager>.Instance.currentMall == 2 && allFloors.Count == 4)
        {
            Singleton<GuiManager>.Instance.RatePopUp();
        }
        else if (SingletonPermanent<GameManager>.Instance.currentMall == 1 && allFloors.Count == Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor)
        {
            Singleton<NotificationManager>.Instance.MakeNotification("NewMall");
        }
        else if (SingletonPermanent<GameManager>.Instance.currentMall == 2 && allFloors.Count == Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor)
        {
            Singleton<NotificationManager>.Instance.MakeNotification("NewMall");
        }
        else if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, tJustUnlockedSegmentID, tJustUnlockedProductID))
        {
            // The product notice waits one second, and the product is marked unlocked only when it
            // fires.
            LeanTween.delayedCall(1f, delegate ()
            {
                Singleton<NotificationManager>.Instance.MakeNotification("NewProduct");
                ToolCollection.Add(Singleton<FloorManager>.Instance.productsUnlocked, tJustUnlockedSegmentID, tJustUnlockedProductID);
            });

        }

        //End new unlock behaviour
        if (allFloors.Count >= maxFloors)
        {
            // Reaching maxFloors raises and saves the prestige count when prestige is on, and
            // always shows the top-floor notification.
            if (SingletonPermanent<GameManager>.Instance.prestigeEnabled)
            {
                Singleton<SaveGameManager>.Instance.IncreaseAndSavePrestige();
                prestigeStar.SetActive(true);
                prestigeNumber.text = Singleton<SaveGameManager>.instance.GetPrestige().ToString();
            }
            Singleton<NotificationManager>.Instance.MakeNotification("TopFloor");
        }
        //Apply changes
        allFloors[allFloors.Count - 1].CalculateCashierLevel();
        // Only the newest floor needs its level values recalculated; earlier floors are unchanged
        // by a purchase.
        allFloors[allFloors.Count - 1].CalculateShelfLevel();
        allFloors[allFloors.Count - 1].CalculateProductLevel();
        Singleton<GuiManager>.Instance.UpdateCash();
        UpdateMoney();
        CalculateIdleMoney();
        Singleton<GuiManager>.Instance.UpdateGuiButtons();
        // Mall 1 guide arrows: the speed arrow is shown only at 2 floors, the mega-coin arrow at
        // 3, and the mall arrow at 4. At 3 floors the free-coin arrow is also turned on, but no
        // branch here turns it off.
        if (SingletonPermanent<GameManager>.Instance.currentMall == 1)
        {
            if (Singleton<FloorManager>.Instance.allFloors.Count == 2)
            {
                Singleton<GuiManager>.Instance.speedTutorialArrow.SetActive(true);
            }
            else
            {
                Singleton<GuiManager>.Instance.speedTutorialArrow.SetActive(false);
            }
            if (Singleton<FloorManager>.Instance.allFloors.Count == 3)
            {
                //Not the same condition, the rest is for safety
                Singleton<GuiManager>.Instance.tutorialArrowFreeCoins.SetActive(true);
                Singleton<GuiManager>.Instance.megaCoinsTutorialArrow.SetActive(true);
            }
            else
            {
                Singleton<GuiManager>.Instance.megaCoinsTutorialArrow.SetActive(false);
            }
            if (Singleton<FloorManager>.Instance.allFloors.Count == 4)
            {
                Singleton<GuiManager>.Instance.mallTutorialArrow.SetActive(true);
            }
            else
            {
                Singleton<GuiManager>.Instance.mallTutorialArrow.SetActive(false);
            }
        }

        //Save on.... change!
        Singleton<SaveGameManager>.Instance.SaveMall();
        //Save Score to Google
        if (SingletonPermanent<GooglePlayManager>.Instance.loggedIn)
        {
            // Posts the total floor count from GameManager, only while signed in to Google Play.
            SingletonPermanent<GooglePlayManager>.Instance.PostScoreTotalFloors(SingletonPermanent<GameManager>.Instance.GetFloorCount());
        }
    }
    /// <summary>
    /// Creates and places one floor and links it to the floor below. It also sets the banner,
    /// unlocks its segment and prices the next floor. Defaults describe a fresh floor; CreateFloors
    /// passes saved values instead.
    /// </summary>
    public void AddFloor(int pCustomerNum = 0, int pStockLevel = 1, int pCashierLevel = 1, int pProductLevel = 0, int pStockFill = 1, int pCashierAdvance = 0, int pProductID = -1, int pSegmentID = -1)
    {
        int tFloorNumber = allFloors.Count;
        Transform tNewFloor = Instantiate(floorPrefab, gameObject.transform);
        FloorBase tNewFloorBase = tNewFloor.gameObject.GetComponent<FloorBase>();
        allFloors.Add(tNewFloorBase);
        // The index is the count before the add, so the first floor sits one floorHeight above the
        // ground floor.
        tNewFloor.localPosition = new Vector3(0f, (tFloorNumber + 1) * floorHeight, 0f);
        int tNewSegment = ToolCollection.GetProductSegmentByID(tFloorNumber + 1);
        int tFloorNr = tFloorNumber + 1;
        // The banner depends on the new floor's number (index + 1): new stores at 4, 8, 12 and 16;
        // new mall at 7 in malls 1 and 2; new booster at 2 and 3 in mall 1 only; none otherwise.
        switch (tFloorNr)
        {
            case 4:
                SetBanner(BANNERTYPE.NEWSTORES);
                break;
            case 8:
                SetBanner(BANNERTYPE.NEWSTORES);
                break;
            case 12:
                SetBanner(BANNERTYPE.NEWSTORES);
                break;
            case 16:
                SetBanner(BANNERTYPE.NEWSTORES);
                break;
            case 7:
                if (SingletonPermanent<GameManager>.Instance.currentMall < 3)
                {
                    SetBanner(BANNERTYPE.NEWMALL);
                }
                else
                {
                    SetBanner(BANNERTYPE.NONE);
                }
                break;
            case 3:
                if (SingletonPermanent<GameManager>.Instance.currentMall == 1)
                {
                    SetBanner(BANNERTYPE.NEWBOOSTER);
                }
                else
                {
                    SetBanner(BANNERTYPE.NONE);
                }
                break;
            case 2:
                if (SingletonPermanent<GameManager>.Instance.currentMall == 1)
                {
                    SetBanner(BANNERTYPE.NEWBOOSTER);
                }
                else
                {
                    SetBanner(BANNERTYPE.NONE);
                }
                break;
            default:
                SetBanner(BANNERTYPE.NONE);
                break;
        }
        // The first floor of a segment adds its (segment, -1) entry and refreshes the customer
        // pool; later floors of that segment skip this.
        if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, tNewSegment, -1))
        {
            ToolCollection.Add(Singleton<FloorManager>.Instance.productsUnlocked, tNewSegment, -1);
            UpdateCustomerPool();
        }
        tNewFloorBase.InitFloor(tFloorNumber, pCustomerNum, pStockLevel, pCashierLevel, pProductLevel, pStockFill, pCashierAdvance, pProductID, pSegmentID);
        if (allFloors.Count > 1)
        {
            // Doubly links the floors so each one can reach its neighbours.
            allFloors[allFloors.Count - 2].nextFloor = tNewFloorBase;
            allFloors[allFloors.Count - 1].previousFloor = allFloors[allFloors.Count - 2];
        }
        // At the cap, both buy buttons and the new-floor preview are hidden and the prestige
        // button can appear. Below the cap, the preview moves half a floor above the newest floor.
        if (allFloors.Count >= maxFloors)
        {
            topFloor.localPosition = new Vector3(0f, 16.5f, 0f);
            Singleton<GuiManager>.Instance.newFloorButton.SetActive(false);
            Singleton<GuiManager>.Instance.newFloorButtonMegaCoins.SetActive(false);
			newFloor.gameObject.SetActive(false);
            if (SingletonPermanent<GameManager>.Instance.prestigeEnabled)
            {
                Singleton<GuiManager>.Instance.prestigeButton.SetActive(true);
            }

        }
        else
        {
            topFloor.localPosition = new Vector3(0f, 16.5f, 0f);
            newFloor.localPosition = tNewFloor.localPosition + Vector3.up * floorHeight / 2;
            Singleton<GuiManager>.Instance.prestigeButton.SetActive(false);
        }

        //Get Floor Price
        newFloorCost.CreateFromString(Singleton<ValueLibrary>.Instance.mallLibrary.allFloorValues[allFloors.Count - 1].costNextFloor);
        //Secret debuff for prestige
        if (SingletonPermanent<GameManager>.Instance.prestigeEnabled)
        {
            // The next floor's price comes from the value table entry for the floor just added.
            // With prestige on, it is scaled by the prestige multiplicator.
            newFloorCost.Multiply(Singleton<SaveGameManager>.Instance.GetPrestigeMultiplicator());
        }
        Singleton<GuiManager>.Instance.newFloorCost.text = "<sprite=0>" + newFloorCost.GetNumberString(false);


        newFloorCostMegaCoins = Singleton<ValueLibrary>.Instance.GetNewFloorCostMegaCoins(allFloors.Count);
        Singleton<GuiManager>.Instance.newFloorCostMegaCoins.text = "<sprite=1>" + newFloorCostMegaCoins;

        // The 20 is a literal here and does not follow maxFloors.
        totalFloorText.text = allFloors.Count + "/20";
    }
    /// <summary>
    /// FINALFLOOR and any unlisted value hide all three banners, the same as NONE.
    /// </summary>
    void SetBanner(BANNERTYPE pType)
    {
        switch (pType)
        {
            case BANNERTYPE.NEWBOOSTER:
                newStoresText.SetActive(false);
                newMallText.SetActive(false);
                newBoosterText.SetActive(true);
                break;
            case BANNERTYPE.NEWMALL:
                newStoresText.SetActive(false);
                newMallText.SetActive(true);
                newBoosterText.SetActive(false);
                break;
            case BANNERTYPE.NEWSTORES:
                newStoresText.SetActive(true);
                newMallText.SetActive(false);
                newBoosterText.SetActive(false);
                break;
            case BANNERTYPE.NONE:
                newStoresText.SetActive(false);
                newMallText.SetActive(false);
                newBoosterText.SetActive(false);
                break;
            case BANNERTYPE.FINALFLOOR:
                newStoresText.SetActive(false);
                newMallText.SetActive(false);
                newBoosterText.SetActive(false);
                break;
            default:
                newStoresText.SetActive(false);
                newMallText.SetActive(false);
                newBoosterText.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Schedules its own next call first, so spawning repeats every newCustomerInterval steps for
    /// as long as steppers keep advancing. Each run spawns one random pooled customer who walks the
    /// street for round(climb * 0.45) steps, which is 2 for a climb of 5.
    /// </summary>
    public void StartCustomerLoop()
    {
        new Stepper(newCustomerInterval, false, StartCustomerLoop);
        customerNumber = UnityEngine.Random.Range(1, customerMax);
        Transform tTransform = PathologicalGames.PoolManager.Pools["Assets"].Spawn(Singleton<FloorManager>.Instance.GetRandomCustomerName());
        CustomerBase cus = tTransform.gameObject.GetComponent<CustomerBase>();
        cus.SetMood(CUSTOMERMOOD.HAPPY);
		cus.SetSortingLayer("Street");
        cus.Walk(Mathf.RoundToInt(Singleton<FloorManager>.Instance.customerAscentDuration * 0.45f), groundFloor.walkingPath01, delegate
        {
            if (hasAdvertizement)
            {
                CustomerEnter(cus);
            }
            else
            {
                CustomerWalkBy(cus);
            }
        });
    }
    /// <summary>
    /// Same street walk as StartCustomerLoop for a named prefab, but it spawns once and schedules
    /// nothing.
    /// </summary>
    public void SpawnSpecialCustomer(string pName)
    {
        Transform tTransform = PathologicalGames.PoolManager.Pools["Assets"].Spawn(pName);
        CustomerBase cus = tTransform.gameObject.GetComponent<CustomerBase>();
        cus.SetMood(CUSTOMERMOOD.HAPPY);
        cus.SetSortingLayer("Street");
        cus.Walk(Mathf.RoundToInt(Singleton<FloorManager>.Instance.customerAscentDuration * 0.45f), groundFloor.walkingPath01, delegate
        {
            if (hasAdvertizement)
            {
                CustomerEnter(cus);
            }
            else
            {
                CustomerWalkBy(cus);
            }
        });
    }
    /// <summary>
    /// Switches the customer to the indoor sorting layer and starts its climb into floor 0, which
    /// assumes at least one floor exists.
    /// </summary>
    public void CustomerEnter(CustomerBase pCustomer)
    {
        pCustomer.SetSortingLayer("Customer");
        pCustomer.AscentCustomer(Mathf.RoundToInt(Singleton<FloorManager>.Instance.customerAscentDuration), groundFloor.customerEntryPath, allFloors[0]);
    }
    /// <summary>
    /// Shows the angry timer bar, walks the customer off along the second path for round(climb *
    /// 0.55) steps (3 for a climb of 5), and despawns it at the end.
    /// </summary>
    public void CustomerWalkBy(CustomerBase pCustomer)
    {
        pCustomer.SetProgressBar(Singleton<FloorManager>.Instance.angryCustomerTime);
        pCustomer.SetMood(CUSTOMERMOOD.ANGRY);
        pCustomer.Walk(Mathf.RoundToInt(Singleton<FloorManager>.Instance.customerAscentDuration * 0.55f), groundFloor.walkingPath02, pCustomer.DespawnCustomer);
    }
    /// <summary>
    /// Moves the car up one floor per call. Each arrival callback calls StartElevator again before
    /// restocking the floor it reached, so the car climbs floor by floor. Once past the top floor,
    /// it hands over to DescentElevator.
    /// </summary>
    public void StartElevator()
    {
        elevatorBuisy = true;
        UpdateElevator();
        // From the ground, the car travels to floor 0 and the counter becomes 1.
        if (currentElevatorFloor == 0)
        {
            new Stepper(0, false, delegate
            {
                allFloors[0].SetFloorTextColor(true);
            }, null, elevatorDoorTime);
            // Floor 0's doors are started with door time and ascent minus door time, and their
            // callback closes them again with door time. The floor text colour is switched on and
            // later off with the same door time.
            allFloors[0].elevatorDoors.Init(elevatorDoorTime, false, elevatorAscentDuration - elevatorDoorTime, delegate
            {
                allFloors[0].elevatorDoors.Init(elevatorDoorTime, true);
                new Stepper(0, false, delegate
                {
                    allFloors[0].SetFloorTextColor(false);
                }, null, elevatorDoorTime);
            });
            groundFloor.elevatorDoors.Init(elevatorDoorTime, true);
            elevator.Init(elevatorAscentDuration, new PolyLine(new Transform[] { elevatorPoint, allFloors[0].elevatorPoint }), delegate
            {
                StartElevator();
                allFloors[0].Restock();
            }, LeanTweenType.easeInOutSine);
            currentElevatorFloor++;
        }
        else if (currentElevatorFloor == allFloors.Count)
        {
            currentElevatorFloor = allFloors.Count - 1;
            DescentElevator();
        }
        else
        {

            // The floor index is copied because currentElevatorFloor is incremented before these
            // callbacks run; without the copy they would act on the next floor.
            int tFloorNumber = currentElevatorFloor;
            new Stepper(0, false, delegate
            {
                allFloors[tFloorNumber].SetFloorTextColor(true);
            }, null, elevatorDoorTime);
            allFloors[tFloorNumber].elevatorDoors.Init(elevatorDoorTime, false, elevatorAscentDuration - elevatorDoorTime, delegate
            {
                allFloors[tFloorNumber].elevatorDoors.Init(elevatorDoorTime, true);
                new Stepper(0, false, delegate
                {
                    allFloors[tFloorNumber].SetFloorTextColor(false);
                }, null, elevatorDoorTime);
            });
            // The path is built immediately, before the increment, so it runs from floor k-1 to
            // floor k.
            elevator.Init(elevatorAscentDuration, new PolyLine(new Transform[] { allFloors[currentElevatorFloor - 1].elevatorPoint, allFloors[currentElevatorFloor].elevatorPoint }), delegate
            {
                StartElevator();
                allFloors[tFloorNumber].Restock();
            }, LeanTweenType.easeInOutSine);
            currentElevatorFloor++;
        }
    }
    /// <summary>
    /// Walks the car down one floor per call. From floor 0 it rides to the ground and decrements to
    /// -1. At -1 it resets to 0, frees the elevator, restores capacity, plays the truck box
    /// animation, and starts a new climb only when a delivery man is hired.
    /// </summary>
    void DescentElevator()
    {
        if (currentElevatorFloor == -1)
        {
            currentElevatorFloor = 0;
            elevatorBuisy = false;
            elevatorCapacity = elevatorLevel;
            truck.MakeBoxAnimation();
            UpdateElevator();
            if (hasElevatorMan)
            {
                StartElevator();
            }
        }
        else if (currentElevatorFloor == 0)
        {
            // The final leg to the ground opens the ground doors, starts the truck's entry and
            // eases in and out, while the legs between floors run linearly.
            elevatorCapacity = elevatorLevel;
            truck.EnterAnimation();
            groundFloor.elevatorDoors.Init(elevatorDoorTime, false);
            new Stepper(0, false, delegate
            {
                allFloors[0].SetFloorTextColor(false);
            }, null, elevatorDoorTime);
            elevator.Init(elevatorDescentDuration, new PolyLine(new Transform[] { allFloors[currentElevatorFloor].elevatorPoint, elevatorPoint }), delegate
            {
                currentElevatorFloor--;
                DescentElevator();
            }, LeanTweenType.easeInOutSine);
        }
        else
        {
            // Copied for the same reason as in StartElevator: the arrival callback decrements
            // currentElevatorFloor before the delayed colour changes run.
            int tFloorNumber = currentElevatorFloor;
            new Stepper(0, false, delegate
            {
                allFloors[tFloorNumber].SetFloorTextColor(false);
            }, null, elevatorDoorTime);
            new Stepper(0, false, delegate
            {
                allFloors[tFloorNumber - 1].SetFloorTextColor(true);
            }, null, elevatorDoorTime);
            elevator.Init(elevatorDescentDuration, new PolyLine(new Transform[] { allFloors[currentElevatorFloor].elevatorPoint, allFloors[currentElevatorFloor - 1].elevatorPoint }), delegate
            {
                currentElevatorFloor--;
                DescentElevator();
            }, LeanTweenType.linear);
        }

    }
    /// <summary>
    /// Builds a walking path down from a floor to the exit. For each floor from pFloor down to 0 it
    /// adds that floor's down point, then, above floor 0, the up point of the floor below. It
    /// finishes with the ground exit points.
    /// </summary>
    public PolyLine GetDescentPath(Vector3 pStartPosition, FloorBase pFloor)
    {
        PolyLine tPath = new PolyLine();
        List<Vector3> tPoints = new List<Vector3>();



        // If pFloor is not in allFloors, IndexOf returns -1 and the loop adds nothing, so the path
        // goes straight from the start to the exit points.
        int tIndex = allFloors.IndexOf(pFloor);

        //Add custom start
        tPoints.Add(pStartPosition);

        //Add all remaining upwards escalator rides
        for (int i = tIndex; i >= 0; i--)
        {
            // For index 2 the points are: start, down 2, up 1, down 1, up 0, down 0, then the exit
            // path.
            tPoints.Add(allFloors[i].escalatorDownPoint.position);
            if (i > 0)
            {
                tPoints.Add(allFloors[i - 1].escalatorUpPoint.position);
            }
        }

        //Add the final positions
        for (int i = 0; i < groundFloor.customerExitPath._points.Length; i++)
        {
            tPoints.Add(groundFloor.customerExitPath._points[i]);
        }

        tPath._points = tPoints.ToArray();

        return tPath;
    }
}
