/*
 * Runs the main in-game HUD: it opens and closes the pop-up panels over a shared background,
 * unlocks feature buttons by mall and floor count, refreshes the cash texts and the idle-income
 * trend arrow, and scrolls the camera vertically by dragging. Every pop-up opener sets
 * showingPopUp and closeEnabled, and RemovePopUps hides all panels, resets both flags and fires
 * onPopUpClose once. While showingPopUp is true the drag handlers ignore new drag input. A drag
 * stores the last pointer movement in deltaPosition; after release Update keeps applying it with
 * decay, and CheckBorders clamps the camera after each move.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Holds the widgets of one booster indicator; GuiManager keeps three of these as speedIcon,
/// bonusIcon and elevatorIcon.
/// </summary>
[System.Serializable]
public class BoosterIcon : MonoBehaviour
{
    public Button button;
    public Text time;
    public TextMeshProUGUI timeText, multiText;
}
public class GuiManager : Singleton<GuiManager>, IBeginDragHandler, IEndDragHandler, IDragHandler {

    public Canvas canvas;
    /// <summary>
    /// True between OnBeginDrag and OnEndDrag; Update applies scroll inertia only while it is
    /// false.
    /// </summary>
    private bool isDragging = false;
    /// <summary>
    /// Pointer y in screen pixels at the previous drag event, so each OnDrag measures movement
    /// since the last one.
    /// </summary>
    public float lastPosition;
    /// <summary>
    /// Last drag movement in pixels, positive when the pointer moves down; Update keeps scrolling
    /// by it after release and decays it toward zero.
    /// </summary>
    public float deltaPosition;    
    /// <summary>
    /// Screen pixels per world unit, overwritten in Awake; pixel deltas are divided by it to get
    /// camera movement in world units.
    /// </summary>
    public float scrollFactor = 2;
    /// <summary>
    /// During a drag, per-event movements of this many pixels or fewer don't move the camera,
    /// though they are still stored in deltaPosition for inertia.
    /// </summary>
    public float scrollBuffer = 2;
    public Transform buttonContainer;
    public Transform arrowContainer;
    public Transform arrowPreFab;
    [Header("BOOSTER ICONS")]
    public BoosterIcon speedIcon;
    public BoosterIcon bonusIcon;
    public BoosterIcon elevatorIcon;
    [Header("GUI")]

    public TextMeshProUGUI idleMoney;
    public TextMeshProUGUI currentCash;  
    public TextMeshProUGUI megaCoinsText;
    public TextMeshProUGUI newFloorCost;
    public TextMeshProUGUI newFloorCostMegaCoins;
    public GameObject newFloorButton;
    public GameObject newFloorButtonMegaCoins;
    public GameObject prestigeButton;
    public GameObject elevatorButton;          
    public GameObject timeWarpButton;
    public GameObject megaCoinsButton;
    public GameObject premiumLive;
    public GameObject premiumIdle;
    public GameObject mallButtonHighlight;
    public GameObject mallButtonNormal;
    public GameObject mallButtonContainer;
    public GameObject megaCoinsDisplay;
    public GameObject shopOutline;
    public GameObject shopFlare;
    public GameObject shopWaitTimeContainer;
    public GameObject loadingContainer;
    public TextMeshProUGUI shopWaitTime;
    
    [Header("PopUps")]    
    public RectTransform backgroundImage;
    public RectTransform idlePopUp;
    public RectTransform customerPopUp;
    public RectTransform settingsPopUp;   
    public RectTransform cashierPopUp;
    public RectTransform shelfPopUp;   
    public RectTransform doublePopUp;   
    public RectTransform mallSelectionPopUp;   
    public RectTransform productLevelPopUp;  
    public RectTransform shopPopUp;
    public RectTransform elevatorPopUp;
    public RectTransform ratePopUp;
    public RectTransform prestigePopUp;
    public RectTransform quitPopUp;
    public RectTransform languagesPopUp;
    public RectTransform loadPopUp;
    public RectTransform savePopUp;

    public RectTransform idleTrendUp;
    public Color upColor;
    public Color neutralColor;
    public Color downColor;

    public GameObject mallTutorialArrow;
    public GameObject speedTutorialArrow;
    public GameObject megaCoinsTutorialArrow;
    public GameObject tutorialArrowFreeCoins;

    /// <summary>
    /// Set by every pop-up opener and cleared by RemovePopUps; OnDrag and OnBeginDrag return early
    /// while it is true.
    /// </summary>
    public bool showingPopUp;
    /// <summary>
    /// When false, tapping the background does not close the pop-up; IdlePopUp is the one opener
    /// that clears it.
    /// </summary>
    public bool closeEnabled = true;

    /// <summary>
    /// One-shot callback run by the next RemovePopUps and then cleared, so it fires at most once
    /// per assignment.
    /// </summary>
    public Action onPopUpClose;
    
    public int updateProductID = -1;

    private void Awake()
    {
        // An orthographic camera sees twice its size vertically, so this gives pixels per world
        // unit; for example a size of 5 on a 1920-pixel-high screen gives 1920 / 10 = 192.
        float worldHeight = Camera.main.orthographicSize * 2.0f;
        float screenHeight = (float)Screen.height;
        scrollFactor = screenHeight / worldHeight;

        // Starts with every panel and the background hidden and both pop-up flags reset.
        RemovePopUps();
    }

    public void PrivacyButton()
    {
        Application.OpenURL(SingletonPermanent<GameManager>.Instance.privacyWWW);
    }

    public void RateButton()
    {
        Singleton<GuiManager>.Instance.RemovePopUps();
        SingletonPermanent<GameManager>.Instance.Rate();
    }

    /// <summary>
    /// The mega-coin display always follows pActive, but the coin-priced new-floor button changes
    /// only while fewer than 20 floors exist, so from 20 floors on it keeps its last state.
    /// </summary>
    public void SetNewFloorMegaCoins(bool pActive)
    {
        megaCoinsDisplay.SetActive(pActive);

        if (Singleton<FloorManager>.Instance.allFloors.Count < 20)
        {
            newFloorButtonMegaCoins.SetActive(pActive);
        }
    }

    /// <summary>
    /// Outside the first mall every feature is shown at once; in the first mall they unlock by
    /// floor count: time warp from 2 floors, mega coins and super cash from 3, the mall button from
    /// 4, and the elevator button once the tutorial key is saved in PlayerPrefs. swapEnabled is
    /// turned off in both cases.
    /// </summary>
    public void UpdateGuiButtons()
    {
        if (SingletonPermanent<GameManager>.Instance.currentMall > 1)
        {
            timeWarpButton.SetActive(true);
            megaCoinsButton.SetActive(true);
            mallButtonContainer.SetActive(true);
            SetNewFloorMegaCoins(true);
            SingletonPermanent<GameManager>.Instance.superCashEnabled = true;
            SingletonPermanent<GameManager>.Instance.swapEnabled = false;
        }

        else
        {
            SingletonPermanent<GameManager>.Instance.swapEnabled = false;

            if (Singleton<FloorManager>.Instance.allFloors.Count > 1)
            {
                timeWarpButton.SetActive(true);
            }
            else
            {
                timeWarpButton.SetActive(false);
            }

            if (Singleton<FloorManager>.Instance.allFloors.Count > 2)
            {
                megaCoinsButton.SetActive(true);
                SetNewFloorMegaCoins(true);
                SingletonPermanent<GameManager>.Instance.superCashEnabled = true;
            }
            else
            {
                megaCoinsButton.SetActive(false);
                SetNewFloorMegaCoins(false);
                SingletonPermanent<GameManager>.Instance.superCashEnabled = false;
            }

            if (Singleton<FloorManager>.Instance.allFloors.Count > 3)
            {
                mallButtonContainer.SetActive(true);
            }
            else
            {
                mallButtonContainer.SetActive(false);
            }

            if (PlayerPrefs.HasKey("TutorialFinished"))
            {
                Singleton<GuiManager>.Instance.elevatorButton.SetActive(true);
            }
            else
            {
                Singleton<GuiManager>.Instance.elevatorButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Performs the same unlock as the three-floor step of UpdateGuiButtons, then has FloorManager
    /// refresh its mega-coin values.
    /// </summary>
    public void EnableSuperCash()
    {
        megaCoinsButton.SetActive(true);
        SetNewFloorMegaCoins(true);
        SingletonPermanent<GameManager>.Instance.superCashEnabled = true;
        Singleton<FloorManager>.Instance.UpdateMegaCoins();
    }

    public void SetPremiumIdle(bool pActive)
    {
        premiumIdle.SetActive(pActive);
    }

    public void SetPremiumLive(bool pActive)
    {
        premiumLive.SetActive(pActive);
    }

    /// <summary>
    /// LeanTween value callback that scales the trend arrow uniformly in x and y.
    /// </summary>
    private void SetScaleUp(float pValue)
    {
        idleTrendUp.localScale = new Vector3(pValue, pValue);
    }

    private void SetAlphaUp(float pValue)
    {
        // Color is a struct, so the copy is edited and written back for the alpha change to take
        // effect.
        Color color = idleTrendUp.GetComponent<Image>().color;
        color.a = pValue;
        idleTrendUp.GetComponent<Image>().color = color;
    }

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable so money events don't reach a disabled HUD.
        FloorManager.MoneyUpdated += OnMoneyUpdate;
        // The trend arrow stays hidden until UpdateIdleCash shows it.
        idleTrendUp.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        FloorManager.MoneyUpdated -= OnMoneyUpdate;
    }

    /// <summary>
    /// Highlights the mall button when the next mall (2 from mall 1, 3 from mall 2) is still locked
    /// and the floor count has reached mallAvailableAfterFloor; in any other mall both buttons are
    /// left as they are.
    /// </summary>
    public void OnMoneyUpdate()
    {
        if (SingletonPermanent<GameManager>.Instance.currentMall == 1)
        {
            if (!Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Contains(2) && 
                (Singleton<FloorManager>.Instance.allFloors.Count >= Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor))
            {
                mallButtonNormal.SetActive(false);
                mallButtonHighlight.SetActive(true);
            }
            else
            {
                mallButtonNormal.SetActive(true);
                mallButtonHighlight.SetActive(false);
            }
        }

        if (SingletonPermanent<GameManager>.Instance.currentMall == 2)
        {
            if (!Singleton<SaveGameManager>.Instance.unlockedMalls.malls.Contains(3) &&
                (Singleton<FloorManager>.Instance.allFloors.Count >= Singleton<SaveGameManager>.Instance.mallAvailableAfterFloor))
            {
                mallButtonNormal.SetActive(false);
                mallButtonHighlight.SetActive(true);
            }
            else
            {
                mallButtonNormal.SetActive(true);
                mallButtonHighlight.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Most openers below share one pattern: play the tick sound, show the background and the
    /// panel, initialise the panel's component, then enable background-closing and mark a pop-up as
    /// showing so dragging is blocked.
    /// </summary>
    public void ShopPopUp()
    {
        megaCoinsTutorialArrow.gameObject.SetActive(false);
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        shopPopUp.gameObject.SetActive(true);
        shopPopUp.gameObject.GetComponent<PopUpShop>().Init();
        // Opens the same panel as ShopPopUpCash; only the coin tab is selected here.
        shopPopUp.gameObject.GetComponent<PopUpShop>().SetCoinsShop();
        closeEnabled = true;
        showingPopUp = true;
    }

    public void ShopPopUpCash()
    {
        megaCoinsTutorialArrow.gameObject.SetActive(false);
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        shopPopUp.gameObject.SetActive(true);
        shopPopUp.gameObject.GetComponent<PopUpShop>().Init();
        shopPopUp.gameObject.GetComponent<PopUpShop>().SetCashShop();
        closeEnabled = true;
        showingPopUp = true;
    }


    public void LoadPopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        loadPopUp.gameObject.SetActive(true);        
        closeEnabled = true;
        showingPopUp = true;
    }

    public void SavePopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        savePopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void RatePopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        ratePopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void LanguagesPopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        languagesPopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void QuitPopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        quitPopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void PrestigePopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        prestigePopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void MallSelectPopUp()
    {
        // Also hides the mall tutorial arrow, as DoublePopUp does with the speed arrow and the
        // shop openers with the mega-coins arrow.
        mallTutorialArrow.SetActive(false);
        MasterAudio.PlaySound("TickCowbell");        
        mallSelectionPopUp.gameObject.SetActive(true);
        mallSelectionPopUp.gameObject.GetComponent<PopUpMallSelection>().Init(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void DoublePopUp()
    {
        speedTutorialArrow.SetActive(false);
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        doublePopUp.gameObject.SetActive(true);
        doublePopUp.gameObject.GetComponent<PopUpDoubleSpeed>().Init();        
        closeEnabled = true;
        showingPopUp = true;
    }

    /// <summary>
    /// The floor and the callback are handed to the panel's InitPopUp; ElevatorPopUp passes only a
    /// callback.
    /// </summary>
    public void ShelfPopUp(FloorBase pFloor, UnityAction pAction)
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        shelfPopUp.gameObject.SetActive(true);
        shelfPopUp.gameObject.GetComponent<PopUpShelf>().InitPopUp(pFloor, pAction);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void ProductLevelPopUp(FloorBase pFloor, UnityAction pAction)
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        productLevelPopUp.gameObject.SetActive(true);
        productLevelPopUp.gameObject.GetComponent<PopUpProductLevel>().InitPopUp(pFloor, pAction);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void ElevatorPopUp(UnityAction pAction)
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        elevatorPopUp.gameObject.SetActive(true);
        elevatorPopUp.gameObject.GetComponent<PopUpElevator>().InitPopUp(pAction);        
        closeEnabled = true;
        showingPopUp = true;
    }

    public void CashierPopUp(FloorBase pFloor, UnityAction pAction)
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        cashierPopUp.gameObject.SetActive(true);
        cashierPopUp.gameObject.GetComponent<PopUpCashier>().InitPopUp(pFloor, pAction);
        closeEnabled = true;
        showingPopUp = true;
    }            

    public void SettingsPopUp()
    {
        Debug.Log(SingletonPermanent<GameManager>.Instance.GetFloorCount());
        MasterAudio.PlaySound("TickCowbell");
        // Clears any open panel first, which also fires a pending onPopUpClose, so settings
        // replace another pop-up rather than stacking on it.
        RemovePopUps();
        backgroundImage.gameObject.SetActive(true);
        settingsPopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
        settingsPopUp.gameObject.GetComponent<PopUpSettings>().Init();
    }

    public void CustomerPopUp()
    {
        MasterAudio.PlaySound("TickCowbell");
        backgroundImage.gameObject.SetActive(true);
        customerPopUp.gameObject.SetActive(true);
        closeEnabled = true;
        showingPopUp = true;
    }

    public void IdlePopUp(string pTime,string pIdle,string pBonus,string pTotal, string pDouble, BigMoney pIdleBigMoney, BigMoney pDoubleBigMoney)
    {
        backgroundImage.gameObject.SetActive(true);
        idlePopUp.gameObject.SetActive(true);
        idlePopUp.gameObject.GetComponent<PopUpIdle>().InitPopUp(pTime, pIdle, pBonus, pTotal, pDouble, pIdleBigMoney, pDoubleBigMoney);
        // Background taps can't dismiss this panel; it closes only when RemovePopUps is called
        // directly.
        closeEnabled = false;
        showingPopUp = true;
    }

    /// <summary>
    /// Hides every panel and the background, restores the flags, schedules pCallBack after pDelay
    /// seconds through LeanTween, then runs and clears onPopUpClose.
    /// </summary>
    public void RemovePopUps(Action pCallBack = null, float pDelay = 0)
    {
        backgroundImage.gameObject.SetActive(false);
        customerPopUp.gameObject.SetActive(false);
        idlePopUp.gameObject.SetActive(false);
        settingsPopUp.gameObject.SetActive(false);
        cashierPopUp.gameObject.SetActive(false);
        shelfPopUp.gameObject.SetActive(false);
        doublePopUp.gameObject.SetActive(false);
        mallSelectionPopUp.gameObject.SetActive(false);
        productLevelPopUp.gameObject.SetActive(false);
        shopPopUp.gameObject.SetActive(false);
        elevatorPopUp.gameObject.SetActive(false);
        ratePopUp.gameObject.SetActive(false);
        prestigePopUp.gameObject.SetActive(false);
        quitPopUp.gameObject.SetActive(false);
        languagesPopUp.gameObject.SetActive(false);
        loadPopUp.gameObject.SetActive(false);
        savePopUp.gameObject.SetActive(false);
        closeEnabled = true;
        showingPopUp = false;

        LeanTween.delayedCall(pDelay, pCallBack);

        if (onPopUpClose != null)
        {
            onPopUpClose();
            // Cleared after the call so the next close doesn't repeat it.
            onPopUpClose = null;
        }
    }

    public void BuyFloor()
    {
        Singleton<FloorManager>.Instance.BuyFloorMoney();
    }

    public void BuyFloorCoins()
    {
        Singleton<FloorManager>.Instance.BuyFloorCoins();
    }

    /// <summary>
    /// Wired to the background: closes all pop-ups unless the current one disabled closing.
    /// </summary>
    public void BackgroundButton()
    {
        if (closeEnabled)
        {
            RemovePopUps();
        }
    }

    /// <summary>
    /// Parameterless overload that closes everything with no callback and no delay.
    /// </summary>
    public void RemovePopUps()
    {
        RemovePopUps(null, 0.0f);
    }

    /// <summary>
    /// Each speed setter scales stepLength from StepManager's normal value; the factors are 1, 2,
    /// 3, 10 and 100 in the order below.
    /// </summary>
    public void SetSpeed1()
    {
        Singleton<FloorManager>.Instance.stepLength = Singleton<StepManager>.Instance.normalStepLength;
    }

    public void SetSpeed2()
    {
        Singleton<FloorManager>.Instance.stepLength = (Singleton<StepManager>.Instance.normalStepLength * 2);
    }

    public void SetSpeed5()
    {
        Singleton<FloorManager>.Instance.stepLength = (Singleton<StepManager>.Instance.normalStepLength * 3);
    }

    public void SetSpeed10()
    {
        Singleton<FloorManager>.Instance.stepLength = (Singleton<StepManager>.Instance.normalStepLength * 10);
    }

    public void SetSpeed25()
    {
        Singleton<FloorManager>.Instance.stepLength = (Singleton<StepManager>.Instance.normalStepLength * 100);
    }

    public void UpdateCash()
    {
        // "<sprite=N>" places TextMeshPro inline sprite N from the text's sprite asset before the
        // amount: 0 for cash, 1 for mega cash.
        currentCash.text = "<sprite=0>" + Singleton<FloorManager>.Instance.currentMoney.GetNumberString();
        megaCoinsText.text = "<sprite=1>" + Singleton<SaveGameManager>.Instance.generalSettings.megaCash;
    }

    public void UpdateIdleCash(IDLETREND pTrend)
    {
        idleMoney.text = "<sprite=0>" + Singleton<FloorManager>.Instance.idleMoney.GetNumberString();

        // The arrow points up for HIGHER (0°), sideways for SAME (-90°) and down for LOWER
        // (-180°), each with its own color.
        switch (pTrend)
        {
            case IDLETREND.SAME:
                idleTrendUp.GetComponent<Image>().color = neutralColor;
                idleTrendUp.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case IDLETREND.HIGHER:
                idleTrendUp.GetComponent<Image>().color = upColor;
                idleTrendUp.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case IDLETREND.LOWER:
                idleTrendUp.GetComponent<Image>().color = downColor;
                idleTrendUp.localEulerAngles = new Vector3(0,0,-180);
                break;
        }

        idleTrendUp.gameObject.SetActive(true);
        // Cancelling all tweens on this object first restarts the animation, including the pending
        // hide, when updates arrive faster than 0.5 s apart.
        LeanTween.cancel(gameObject);
        // Over 0.5 s the arrow grows from 1 to 5 times its size while fading from opaque to clear,
        // then the delayed call hides it.
        LeanTween.value(gameObject, SetScaleUp, 1, 5, 0.5f);
        LeanTween.value(gameObject, SetAlphaUp, 1, 0, 0.5f);
        LeanTween.delayedCall(gameObject, 0.5f, () =>
        {
            idleTrendUp.gameObject.SetActive(false);
        });
    }

    public void OnDrag(PointerEventData pEvent)
    {
        if (showingPopUp)
        {
            return;
        }

        // Example: previous y 800 and current y 760 give 40; with scrollFactor 192 the camera
        // rises about 0.21 world units.
        deltaPosition = lastPosition - pEvent.position.y;
        lastPosition = pEvent.position.y;

        // Moves only when the movement exceeds scrollBuffer; deltaPosition is kept either way for
        // inertia.
        if (Mathf.Abs(deltaPosition) > scrollBuffer)
        {
            Camera.main.transform.localPosition += new Vector3(0, deltaPosition / scrollFactor, 0);
        }

        CheckBorders();
    }

    public void OnBeginDrag(PointerEventData pEvent)
    {
        if (showingPopUp)
        {
            return;
        }

        isDragging = true;
        // Stops any running camera tween so the drag takes over, and records the start point so
        // the first OnDrag measures from the press.
        LeanTween.cancel(Camera.main.gameObject);
        lastPosition = pEvent.position.y;
    }

    public void OnEndDrag(PointerEventData pEvent)
    {
        // Not guarded by showingPopUp, so the drag state is always released.
        isDragging = false;
    }

    private void Update()
    {
        // Inertia: each frame applies the last delta, then eases it toward zero with a factor of
        // Time.deltaTime × 10; at 60 fps a delta of 40 becomes about 33.3, then 27.8. Once nearly
        // zero it is set to exactly 0 so the camera stops.
        if (!isDragging)
        {
            Camera.main.transform.localPosition += new Vector3(0, deltaPosition / scrollFactor, 0);

            if (!Mathf.Approximately(deltaPosition, 0))
            {
                deltaPosition = Mathf.Lerp(deltaPosition, 0, Time.deltaTime * 10);
                CheckBorders();
            }
            else
            {
                deltaPosition = 0;
            }
        }
    }

    /// <summary>
    /// Clamps the camera y to at least targetY plus half of worldHeight and at most maxY, and
    /// zeroes deltaPosition so inertia stops at a border. Example: targetY 0, worldHeight 10,
    /// camera at 3 gives belowMin -2, so the camera moves to 5. If both limits apply at once, the
    /// max check runs second and wins.
    /// </summary>
    private void CheckBorders()
    {
        float belowMin = Camera.main.transform.localPosition.y - CameraManager.Instance.targetY - CameraManager.Instance.worldHeight / 2;
        float aboveMax = Camera.main.transform.localPosition.y - CameraManager.Instance.maxY;

        if (belowMin < 0)
        {
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y - belowMin, Camera.main.transform.localPosition.z);
            deltaPosition = 0;
        }

        if (aboveMax > 0)
        {
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y - aboveMax, Camera.main.transform.localPosition.z);
            deltaPosition = 0;
        }
    }
}
