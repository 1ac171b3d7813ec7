/*
 * Runs one shop floor. It keeps the floor's product, its upgrade levels, prices and stock. It lays
 * out shelf items and empty compartments, queues customers in front of a cashier, and sends served
 * or rejected customers up to the next floor or down out of the mall. InitFloor must run first: it
 * creates the queue and shelf lists and the three UI controls, then computes costs. Upgrades,
 * ChangeProduct and SwapWithTopFloor rerun the same Calculate and UpdateShelf steps.
 * EnqueueCustomer and PositionCustomer feed StartCashier, which uses chained Steppers to run a
 * sale. Restock refills stock against the elevator capacity shared through FloorManager, and
 * cashierBuisy lets only one sale run at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class FloorBase : MonoBehaviour {
  [Header("Properies")]
  public int floorNumber;
  public int productNumber;
  [Header("Graphics")]
  public TextMeshPro productQuantityText;
  public TextMeshPro priceText;
  public TextMeshPro cashierLevelCostText;
  public TextMeshPro shelfLevelCostText;
  public TextMeshPro shelfDebugText;
  public TextMeshPro cashierDebugText;
  public TextMeshPro stockSoldDebugText;
  public TextMeshPro comboMultiText;
  public GameObject cashierSprite;
  public GameObject cashierSpriteWoman;
  public GameObject cashierOutlineSprite;
  public GameObject cashRegisterOutline;
  public GameObject comboImage;
  public GameObject closedSign;

  [Header("FloorSets")]
  public FloorSet[] floorSets;

  [Header("WayPoints")]
  public PolyLine customerAscentPath;
  public PolyLine customerSkipPath;
  public Transform[] queuePositions;
  public Transform moneyToPoint;
  public Transform shelfPosition;
  public Transform escalatorUpPoint;
  public Transform escalatorDownPoint;
  public Transform chashierSignAnchor;
  public Transform chashierButtonAnchor;
  public Transform stockButtonAnchor;
  public Transform productButtonAnchor;
  public Transform elevatorPoint;
  public float floorHeight = 265.0f;
  public ElevatorDoors elevatorDoors;
  public GameObject shelfLevelSign;
  public GameObject cashierLevelSign;


  public GameObject ElevatorAlert;

  /// <summary>
  /// Subscribed here and removed in OnDisable, so a disabled floor stops reacting to the static
  /// capacity event.
  /// </summary>
  void OnEnable() {
    FloorManager.ElevatorCapacityUpdated += this.ElevatorCapacityAlert;
  }

  void OnDisable() {
    FloorManager.ElevatorCapacityUpdated -= this.ElevatorCapacityAlert;
  }

  /// <summary>
  /// Swaps the small floor number of the active floor set for the alert object. This happens when
  /// the alert is raised and this floor is at or above FloorManager's elevatorAlertFloor; otherwise
  /// the number comes back. For example, with alert floor 5 and a raised alert, floor 7 shows the
  /// alert and floor 3 shows its number. The method indexes floorSets by segmentID, so it needs
  /// InitFloor to have set the segment.
  /// </summary>
  public void ElevatorCapacityAlert(bool pAlert)
  {
    if (this.floorNumber >= FloorManager.Instance.elevatorAlertFloor && pAlert)
    {
      this.floorSets[this.segmentID].floorNumberSmall.gameObject.SetActive(false);
      this.ElevatorAlert.SetActive(true);      
    }
    else
    {      
      this.floorSets[this.segmentID].floorNumberSmall.gameObject.SetActive(true);
      this.ElevatorAlert.SetActive(false);
    }

  }
 

  [Header("Cashier Level")]
  public float productCost;
  public int cashierDurationMax;

  /// <summary>
  /// Sale length in Stepper steps, taken from ValueLibrary in CalculateCashierLevel. It sets how
  /// long the cashier stepper and the customer's pay stepper run, and feeds the sign's speed
  /// percentage.
  /// </summary>
  public int cashierDuration;
  public int productID;
  /// <summary>
  /// Picks which entry of floorSets is shown, and together with productID selects the product
  /// sprite and its global id.
  /// </summary>
  public int segmentID;
  public int realProductID;
  public int productLevel = 1;
  /// <summary>
  /// Derived from productLevel as floor((productLevel - 1) / productLevelStetchFactor), with a
  /// lower bound of 0. With a factor of 10, level 25 gives 2, and level 0 gives -1, which is raised
  /// to 0. It picks the product picture and goes into the price calculation.
  /// </summary>
  public int megaUpgrade = 0;
  public int cashierLevel = 1;
  [Header("Stock Level")]
  public int productQuantity = 1;
  public int stockLevel = 1;
  public int maxProductsInShelf = 15;

  

  [HideInInspector]
  public FloorBase previousFloor;
  [HideInInspector]
  public FloorBase nextFloor;
  [HideInInspector]
  public bool cashierBuisy = false;
  [HideInInspector]
  public SignCashier cashierSign;
  [HideInInspector]
  public ButtonShelf stockButton;


  public ButtonProduct productButton;

  /// <summary>
  /// Index i stands at queuePositions[i]; index 0 is the customer the cashier serves.
  /// </summary>
  public List<CustomerBase> customersInQueue;

  private Stepper cashierStepper;
  private Stepper customerAngryStepper;
  private Stepper customerAngryNoProductStepper;
  private Stepper productStepper;
  private Stepper payStepper;

  private ProgressBar cashierProgressBar;
  private Product currentProduct;

  public BigMoney basePrice;
  public BigMoney currentPrice;

  public List<Product> productShelf;
  public List<Transform> productShelfGhost;

  public BigMoney cashierLevelCost;
  public BigMoney shelfLevelCost;
  public BigMoney productLevelCost;

  public int debugShelfProducts;
  public int debugCustomerQueue;
  public int debugStockSold;
  /// <summary>
  /// Extra progress passed to the sign, the pay animation and the hand-out stepper of the next
  /// sale. It is reset to 0 after that first sale completes.
  /// </summary>
  private int cashierAdvance = 0;

  /// <summary>
  /// 0 shows cashierSprite and 1 shows cashierSpriteWoman; InitFloor chooses it by floor parity.
  /// </summary>
  public int cashierType;

  [HideInInspector]
  public int currentMultiLevelProduct;
  [HideInInspector]
  public int currentMultiLevelCashier;
  [HideInInspector]
  public int currentMultiLevelStock;
  
  /// <summary>
  /// Sets the floor's levels and stock, then builds its visuals. The lists and buttons are created
  /// before the Calculate calls because CalculateCashierLevel reads customersInQueue and
  /// cashierSign, and CalculateProductLevel writes to productButton. Product level is clamped only
  /// from above here. When pProductID is -1, the product is derived from the floor position as
  /// global id pNumber + 1, so floor 0 gets product 1.
  /// </summary>
  public void InitFloor(int pNumber, int pCustomerNum = 0, int pStockLevel = 1, int pCashierLevel = 1, int pProductLevel = 0, int pStockFill = 1, int pCashierAdvance = 0, int pProductID = -1, int pSegmentID = -1) {
    this.floorNumber = pNumber;
    this.cashierLevel = pCashierLevel;
    this.stockLevel = pStockLevel;
    this.productLevel = pProductLevel;
    if (this.productLevel > FloorManager.Instance.maxProductLevels) {
      this.productLevel = FloorManager.Instance.maxProductLevels;
    }
    this.productQuantity = pStockFill;
    this.cashierAdvance = pCashierAdvance;
    this.megaUpgrade = Mathf.FloorToInt((productLevel - 1) / (float)ValueLibrary.Instance.mallLibrary.productLevelStetchFactor);
    if (this.megaUpgrade < 0) {
      this.megaUpgrade = 0;
    }

    if (pProductID == -1) {
      this.segmentID = ToolCollection.GetProductSegmentByID(pNumber + 1);
      this.productID = ToolCollection.GetProductIndexByID(segmentID, pNumber + 1);
    } else {
      this.productID = pProductID;
      this.segmentID = pSegmentID;
    }

    // Index into the ValueLibrary price and time tables: the last index of allFloors at call time.
    // ChangeProduct later resets it from the product id.
    productNumber = FloorManager.Instance.allFloors.Count - 1;

    this.gameObject.name = "Floor_" + floorNumber;
    
    
    
    SetFloorSet(segmentID);
    this.customerAscentPath.SetPoints();
    this.customerSkipPath.SetPoints();
    customersInQueue = new List<CustomerBase>();
    productShelf = new List<Product>();
    productShelfGhost = new List<Transform>();
    CreateButtons();
    UpdateShelf();
    UpdateShelfGhost();
    CalculateCashierLevel();
    CalculateProductLevel();
    CalculateShelfLevel();

    // Alternates cashier looks per floor: floor 0 gets type 0 and floor 1 gets type 1.
    if (floorNumber % 2 == 0) {
      cashierType = 0;
    } else {
      cashierType = 1;
    }

    if (FloorManager.Instance.hasCashier) {
      SetCashier(true);
    } else {
      SetCashier(false);
    }

    // Places restored customers straight into their queue slots without walking.
    for (int i = 0; i < pCustomerNum; i++) {
      AddCustomerToQueueStatic();
    }
  }

  /// <summary>
  /// Exchanges product, all three levels, stock and cashier type with the floor at
  /// allFloors[floorNumber + 1], so allFloors must be ordered by floorNumber. Every value of both
  /// floors is read before any is written, so neither side overwrites the other. ChangeProduct runs
  /// last on both floors so that costs, shelf and sprites are recomputed from the swapped levels.
  /// Queued customers stay where they are. The top floor does nothing.
  /// </summary>
  public void SwapWithTopFloor() {
    if (floorNumber < FloorManager.Instance.allFloors.Count - 1) {

      Int32 upperID = ToolCollection.GetProductIDbyIndex(FloorManager.Instance.allFloors[floorNumber + 1].segmentID, FloorManager.Instance.allFloors[floorNumber + 1].productID);
      Int32 upperProductLevel = FloorManager.Instance.allFloors[floorNumber + 1].productLevel;
      Int32 upperCashierLevel = FloorManager.Instance.allFloors[floorNumber + 1].cashierLevel;
      Int32 upperStockLevel = FloorManager.Instance.allFloors[floorNumber + 1].stockLevel;
      Int32 upperStock = FloorManager.Instance.allFloors[floorNumber + 1].productQuantity;
      Int32 upperType = FloorManager.Instance.allFloors[floorNumber + 1].cashierType;

      Int32 currentID = ToolCollection.GetProductIDbyIndex(segmentID, productID);
      Int32 currentProductLevel = productLevel;
      Int32 currentCashierLevel = cashierLevel;
      Int32 currentStockLevel = stockLevel;
      Int32 currentStock = productQuantity;
      Int32 currentType = cashierType;

      //SWAP STATS
      this.productLevel = upperProductLevel;
      FloorManager.Instance.allFloors[floorNumber + 1].productLevel = currentProductLevel;

      this.cashierLevel = upperCashierLevel;
      FloorManager.Instance.allFloors[floorNumber + 1].cashierLevel = currentCashierLevel;

      this.stockLevel = upperStockLevel;
      FloorManager.Instance.allFloors[floorNumber + 1].stockLevel = currentStockLevel;

      this.productQuantity = upperStock;
      FloorManager.Instance.allFloors[floorNumber + 1].productQuantity = currentStock;

      this.cashierType = upperType;
      FloorManager.Instance.allFloors[floorNumber + 1].cashierType = currentType;


      this.ChangeProduct(upperID);
      FloorManager.Instance.allFloors[floorNumber + 1].ChangeProduct(currentID);
      FloorManager.Instance.CalculateIdleMoney();
      FloorManager.Instance.UpdateMoney();
    }
  }

  /// <summary>
  /// Redraws the product objects already on the shelf after the product or megaUpgrade changes.
  /// </summary>
  public void UpdateShelfProductSprites() {
    for (int i = 0; i < productShelf.Count; i++) {
      productShelf[i].SetProductSprite(segmentID, productID, megaUpgrade);
    }
  }

  /// <summary>
  /// pNumber is a global product id, the same one-based numbering InitFloor uses. productNumber
  /// becomes that id minus one, so id 5 gives table index 4. Everything that depends on the product
  /// is then rebuilt in the same order InitFloor uses, and the cashier sprite is shown.
  /// </summary>
  public void ChangeProduct(int pNumber) {
    this.segmentID = ToolCollection.GetProductSegmentByID(pNumber);
    this.productID = ToolCollection.GetProductIndexByID(segmentID, pNumber);
    this.productNumber = ToolCollection.GetProductIDbyIndex(segmentID, productID) - 1;
    this.productButton.SetProductPicture(segmentID, productID, megaUpgrade);
    SetFloorSet(segmentID); 
    UpdateShelfProductSprites();
    UpdateShelf();
    UpdateShelfGhost();
    CalculateCashierLevel();
    CalculateProductLevel();
    CalculateShelfLevel();
    SetCashier(true);
  }

  /// <summary>
  /// Shows only the floor set for the segment and hides the others. It writes the one-based floor
  /// number, so floorNumber 0 displays "1".
  /// </summary>
  private void SetFloorSet(int pSegment) {
    for (int i = 0; i < floorSets.Length; i++) {
      if (i == pSegment) {
        floorSets[i].gameObject.SetActive(true);
        floorSets[i].floorNumberSmall.text = (floorNumber + 1).ToString();
        floorSets[i].floorNumberBig.text = (floorNumber + 1).ToString();
      } else {
        floorSets[i].gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Shows or hides the sprite for this cashierType and always hides the other one. A type other
  /// than 0 or 1 changes nothing.
  /// </summary>
  public void SetCashier(bool pActive) {
    switch (cashierType) {
      case 0:
      cashierSprite.SetActive(pActive);
      cashierSpriteWoman.SetActive(false);
      break;
      case 1:
      cashierSpriteWoman.SetActive(pActive);
      cashierSprite.SetActive(false);
      break;      
    }
  }

  public void SetCashierOutline(bool pActive) {
    this.cashierOutlineSprite.SetActive(pActive);
  }


  /// <summary>
  /// Rejects a fifth customer: the check is Count &gt; 3. The customer is marked ready at once, so
  /// StartCashier can serve the head without waiting for a walk. The sorting order (floorNumber +
  /// 1) * 10 - index * 3 draws customers nearer the cashier in front. On floor 2, slot 0 gets 30
  /// and slot 1 gets 27.
  /// </summary>
  private void AddCustomerToQueueStatic() {
    if (customersInQueue.Count > 3) {
      Debug.LogError("LINE FULL");
      return;
    }
    Transform customerTransform = PoolManager.Pools["Assets"].Spawn(FloorManager.Instance.GetRandomCustomerName());
    CustomerBase customer = customerTransform.gameObject.GetComponent<CustomerBase>();
    customer.SetMood(CUSTOMERMOOD.HAPPY);
    customer.SetWalkDirection(false);
    customer.transform.position = queuePositions[customersInQueue.Count].position;
    customer.customerReady = true;
    customer.SetSortingOrder((floorNumber + 1) * 10 - customersInQueue.Count * 3);
    customersInQueue.Add(customer);
    StartCashier();
  }

  /// <summary>
  /// On the top floor there is no next floor, so the customer walks down instead. The descent lasts
  /// (floorNumber + 2) times the ascent duration; floor 3 takes five ascent durations.
  /// </summary>
  public void AddAscendingCustomer(int pSteps) {
    Transform customerTransform = PoolManager.Pools["Assets"].Spawn(FloorManager.Instance.GetRandomCustomerName());
    CustomerBase customer = customerTransform.gameObject.GetComponent<CustomerBase>();
    customer.SetMood(CUSTOMERMOOD.HAPPY);
    if (nextFloor != null) {
      customer.AscentCustomer(FloorManager.Instance.customerAscentDuration, customerAscentPath, nextFloor, pSteps);
    } else {
      customer.DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[0].position, this), pSteps);
    }
  }

  /// <summary>
  /// Spawns a customer who leaves angry and walks down from the front queue slot.
  /// </summary>
  public void AddDescendingCustomerProduct(int pSteps) {
    Transform customerTransform = PoolManager.Pools["Assets"].Spawn(FloorManager.Instance.GetRandomCustomerName());
    CustomerBase customer = customerTransform.gameObject.GetComponent<CustomerBase>();
    customer.SetMood(CUSTOMERMOOD.ANGRY);
    customer.SetAngryFace();
    customer.DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[0].position, this), pSteps);
  }

  /// <summary>
  /// Same as the product variant, but the walk starts at the queue slot indexed by
  /// maxCustomersInLine, and the descent is given 0 instead of pSteps.
  /// </summary>
  public void AddDescendingCustomerQueue(int pSteps) {
    Transform customerTransform = PoolManager.Pools["Assets"].Spawn(FloorManager.Instance.GetRandomCustomerName());
    CustomerBase customer = customerTransform.gameObject.GetComponent<CustomerBase>();
    customer.SetMood(CUSTOMERMOOD.ANGRY);
    customer.SetAngryFace();
    customer.DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[FloorManager.Instance.maxCustomersInLine].position, this), 0);
  }

  /// <summary>
  /// Highlights or restores the small floor number of the active floor set.
  /// </summary>
  public void SetFloorTextColor(bool pActive) {
    if (pActive) {
      floorSets[segmentID].floorNumberSmall.color = floorSets[segmentID].textColorHighlight;
    } else {
      floorSets[segmentID].floorNumberSmall.color = floorSets[segmentID].textColor;
    }
  }

  /// <summary>
  /// Instantiates the cashier sign, shelf button and product button into the GUI container and
  /// anchors each to a world transform. Their pop-ups open from mall 2 onward. In earlier malls
  /// they need a cashier, an elevator man, at least one floor and enough tutorial progress: 3 for
  /// the cashier, 1 for the shelf and 0 for the product. The product button is built with the
  /// current segmentID and productID, so those must be set first.
  /// </summary>
  private void CreateButtons() {

    #region cashierSign
    Transform cashSign = Instantiate(FloorManager.Instance.cashSign, GuiManager.Instance.buttonContainer);
    cashierSign = cashSign.gameObject.GetComponent<SignCashier>();
    cashierSign.InitButton(() =>
    {
          if (SingletonPermanent<GameManager>.Instance.currentMall > 1 || (FloorManager.Instance.hasCashier && FloorManager.Instance.hasElevatorMan && FloorManager.Instance.allFloors.Count >= 1 && FloorManager.Instance.tutorialCounter >= 3))
          {
            GuiManager.Instance.CashierPopUp(this, UpgradeCashierButton);
          }
      }, this);
    var signParent = cashierSign.gameObject.GetComponent<UIElementAnchor>();

    signParent.GameAnchorObject = chashierSignAnchor.gameObject;

    Transform shelfButton = Instantiate(FloorManager.Instance.shelfButton, GuiManager.Instance.buttonContainer);
    stockButton = shelfButton.gameObject.GetComponent<ButtonShelf>();
    stockButton.button.onClick.AddListener(() =>
    {
          if (SingletonPermanent<GameManager>.Instance.currentMall > 1 || (FloorManager.Instance.hasCashier && FloorManager.Instance.hasElevatorMan && FloorManager.Instance.allFloors.Count >= 1 && FloorManager.Instance.tutorialCounter >= 1))
          {
            GuiManager.Instance.ShelfPopUp(this, UpgradeStockButton);
          }
      });
    stockButton.Init(this);
    stockButton.elementAnchor.GameAnchorObject = stockButtonAnchor.gameObject;

    Transform productButton = Instantiate(FloorManager.Instance.productButton, GuiManager.Instance.buttonContainer);
    // The local variable productButton hides the field of the same name, so the field is set
    // through this.
    this.productButton = productButton.gameObject.GetComponent<ButtonProduct>();
    this.productButton.InitButton(() =>
    {
          if (SingletonPermanent<GameManager>.Instance.currentMall > 1 || (FloorManager.Instance.hasCashier && FloorManager.Instance.hasElevatorMan && FloorManager.Instance.allFloors.Count >= 1 && FloorManager.Instance.tutorialCounter >= 0))
          {
            GuiManager.Instance.ProductLevelPopUp(this, UpgradeProductLevelButton);
          }
      }, segmentID, productID, this);
    var productButtonParent = productButton.gameObject.GetComponent<UIElementAnchor>();
    productButtonParent.GameAnchorObject = productButtonAnchor.gameObject;
    #endregion
  }

  /// <summary>
  /// Price and multiAdd come from the cashier pop-up's current selection, and the level rises by at
  /// least 1. The level is then capped. For example, level 8 with multiAdd 5 and a maximum of 10
  /// ends at 10. The stepper, pay timer and sign pick up the new speed through
  /// CalculateCashierLevel.
  /// </summary>
  public void UpgradeCashierButton() {
    
    if (FloorManager.Instance.hasCashier && FloorManager.Instance.currentMoney.IsGreaterOrEqual(PopUpCashier.Instance.price)) {
      if (cashierLevel < FloorManager.Instance.maxCashierLevels) {
        FloorManager.Instance.currentMoney.Sub(PopUpCashier.Instance.price);
        cashierSign.MakeTimeEffect("SPEED UP!");
        cashierLevel += Mathf.Max(PopUpCashier.Instance.multiAdd, 1);
        cashierLevel = Mathf.Min(cashierLevel, FloorManager.Instance.maxCashierLevels);
        CalculateCashierLevel();
        CalculateShelfLevel();
        CalculateProductLevel();
        GuiManager.Instance.UpdateCash();
        FloorManager.Instance.UpdateMoney();
        FloorManager.Instance.CalculateIdleMoney();

        MasterAudio.PlaySound("CelestaUp");
        PopUpCashier.Instance.UpdateButtons();
      }
    }
  }

  /// <summary>
  /// Costs megaCash, not regular money. The cost is read from the level before the increment. The
  /// balance is saved right away, then the level rises by one with a cap, and megaUpgrade is
  /// recomputed with the same formula as InitFloor, which can change the pictures and the price.
  /// The pop-up refresh and spend log run only when the purchase goes through.
  /// </summary>
  public void UpgradeProductLevelButton() {
    int tMegaCost = ValueLibrary.Instance.GetProductMegaUpgrade(productLevel, productNumber);
    if (FloorManager.Instance.hasCashier && SaveGameManager.Instance.generalSettings.megaCash >= tMegaCost)
    {
          SaveGameManager.Instance.generalSettings.megaCash -= tMegaCost;
          SaveGameManager.Instance.SaveGeneralSettings();
          productLevel+=1;
          productLevel = Mathf.Min(productLevel, FloorManager.Instance.maxProductLevels);
          megaUpgrade = Mathf.FloorToInt((productLevel - 1) / (float)ValueLibrary.Instance.mallLibrary.productLevelStetchFactor);
          productButton.SetProductPicture(segmentID, productID, megaUpgrade);
          UpdateShelfProductSprites();
          CalculateCashierLevel();
          CalculateShelfLevel();
          CalculateProductLevel();
          GuiManager.Instance.UpdateCash();
          FloorManager.Instance.UpdateMegaCoins();
          FloorManager.Instance.CalculateIdleMoney();

          MasterAudio.PlaySound("CelestaUp");
      PopUpProductLevel.Instance.UpdateButtons();
      FloorManager.Instance.LogSpendMegaCoins(tMegaCost, "PRODUCTUPGRADE");
    }
  }

  /// <summary>
  /// Needs an elevator man. The visual update passes true to UpdateShelfGhost so the newest
  /// compartment plays the stock effect. Idle money and the pop-up buttons are refreshed even when
  /// the player cannot afford the upgrade.
  /// </summary>
  public void UpgradeStockButton() {
    if (FloorManager.Instance.hasElevatorMan) {
      if (FloorManager.Instance.currentMoney.IsGreaterOrEqual(PopUpShelf.Instance.price)) {
          FloorManager.Instance.currentMoney.Sub(PopUpShelf.Instance.price);
          stockLevel += Mathf.Max(PopUpShelf.Instance.multiAdd, 1);
          stockLevel = Mathf.Min(stockLevel, FloorManager.Instance.maxShelfLevels);
          UpdateShelf();
          UpdateShelfGhost(true);
          CalculateShelfLevel();
          CalculateCashierLevel();
          CalculateProductLevel();
          GuiManager.Instance.UpdateCash();
          FloorManager.Instance.UpdateMoney();

          MasterAudio.PlaySound("CelestaUp");
        }
      FloorManager.Instance.CalculateIdleMoney();
      PopUpShelf.Instance.UpdateButtons();
    }
  }

  public void CalculateShelfLevel() {
    // Looked up with stockLevel - 1, while the cashier and product costs use their level
    // unchanged.
    shelfLevelCost = ValueLibrary.Instance.GetStockLevelCost(stockLevel - 1, productNumber);
  }

  /// <summary>
  /// Pushes a new duration into a running sale: both the cashier stepper and the head customer's
  /// pay stepper. This way a speed upgrade takes effect mid-sale instead of at the next customer.
  /// </summary>
  public void CalculateCashierLevel() {
    cashierDuration = ValueLibrary.Instance.GetCashierTime(cashierLevel, productNumber);
    if (cashierStepper != null && cashierStepper.running) {
      cashierStepper.UpdateSteps(cashierDuration);
    }
    if (customersInQueue.Count > 0) {
      customersInQueue[0].UpdatePayStepper(cashierDuration);
    }

    cashierLevelCost = ValueLibrary.Instance.GetCashierLevelCost(cashierLevel, productNumber);

    UpdateCashierSign();
  }

  public void CalculateProductLevel() {
    // currentPrice is copied per sale in StartCashier, so the multipliers there never change it.
    currentPrice = ValueLibrary.Instance.GetProductCost(productLevel, productNumber, megaUpgrade);
    productLevelCost = ValueLibrary.Instance.GetProductLevelCost(productLevel, productNumber);
    productButton.SetMoney(currentPrice.GetNumberString());   
    UpdateCashierSign();
  }

  public void UpdateCashierSign() {
    cashierSign.UpdateStepper(cashierDuration);
    cashierSign.SetLevel(cashierLevel);
    cashierSign.SetTime(cashierDuration);
    // Duration relative to the base product time in hundredths. With productTime 3.0 the base is
    // 300 steps, so a duration of 150 shows 0.5.
    cashierSign.SetCashierPercent((cashierDuration / (float)Mathf.RoundToInt(ValueLibrary.Instance.mallLibrary.productTime * 100.0f)));
    cashierSign.SetPercent(0.0f);
  }

  /// <summary>
  /// The count text appears only when capacity exceeds the drawn items. With stockLevel 20 and 15
  /// drawn items, it shows "12/20" for 12 units; at 15 or below it is hidden.
  /// </summary>
  private void UpdateShelfText() {
    if (stockLevel > maxProductsInShelf) {
      productQuantityText.gameObject.SetActive(true);
      productQuantityText.text = productQuantity.ToString() + "/" + stockLevel.ToString();
    } else {
      productQuantityText.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Makes the drawn product objects match productQuantity. It removes surplus objects from the
  /// front, then spawns up to min(productQuantity, maxProductsInShelf). Each object is placed on a
  /// three-column grid 6 units apart with rows going downward, so index 4 lands at (6, -6). Sorting
  /// orders start at 1, below the maxProductsInShelf + 1 used for moving products.
  /// </summary>
  private void UpdateShelf(int pQuantity = 0) {
    float spaceX = 6.0f;
    float spaceY = -6.0f;
    int x = 0;
    int y = 0;
    
    
    if (productShelf.Count > productQuantity) {
      int removeCount = productShelf.Count - productQuantity;
      for (int i = 0; i < removeCount; i++) {
        if (productShelf.Count > 0) {
          PoolManager.Pools["Assets"].Despawn(productShelf[0].transform);
          productShelf.RemoveAt(0);
        }
      }
    }

    int add = Mathf.Clamp(productQuantity, 0, maxProductsInShelf) - productShelf.Count;
    for (int i = 0; i < add; i++) {     
      Transform product = PoolManager.Pools["Assets"].Spawn("Product");
      product.GetComponent<Product>().SetProductSprite(segmentID, productID, megaUpgrade);
      productShelf.Add(product.GetComponent<Product>());
    }  
    for (int i = 0; i < productShelf.Count; i++) {
      productShelf[i].transform.parent = shelfPosition;
      productShelf[i].GetComponent<Product>().SetSortingOrder(i + 1);
      productShelf[i].transform.localPosition = new Vector3(x * spaceX, y * spaceY);
      x++;
      if (x >= 3) {
        x = 0;
        y++;
      }
    }
    UpdateShelfText();
  }

  /// <summary>
  /// Does the same for empty compartments, one per stock level up to maxProductsInShelf. The add
  /// count is computed before removal; when there is a surplus, it is negative and the spawn loop
  /// does not run. With pUpdate, an extra compartment is spawned on top of the last one to play the
  /// effect. It is not added to the list, and it needs at least one compartment to exist.
  /// </summary>
  private void UpdateShelfGhost(bool pUpdate = false) {
    float spaceX = 6.0f;
    float spaceY = -6.0f;
    int x = 0;
    int y = 0;

    int add = Mathf.Clamp(stockLevel, 0, maxProductsInShelf) - productShelfGhost.Count;

    if (productShelfGhost.Count > stockLevel) {
      int removeCount = productShelfGhost.Count - stockLevel;
      for (int i = 0; i < removeCount; i++) {
        PoolManager.Pools["Assets"].Despawn(productShelfGhost[0].transform);
        productShelfGhost.RemoveAt(0);
      }
    }
    for (int i = 0; i < add; i++) {     
      Transform product = PoolManager.Pools["Assets"].Spawn("ShelfCompartment");
      productShelfGhost.Add(product);
    }  
    for (int i = 0; i < productShelfGhost.Count; i++) {
      productShelfGhost[i].transform.parent = shelfPosition;
      productShelfGhost[i].transform.localPosition = new Vector3(x * spaceX, y * spaceY);
      x++;
      if (x >= 3) {
        x = 0;
        y++;
      }
    }

    if (pUpdate) {
      Transform product = PoolManager.Pools["Assets"].Spawn("ShelfCompartment");
      product.parent = shelfPosition;
      product.localPosition = productShelfGhost[productShelfGhost.Count - 1].localPosition;
      product.GetComponent<ShelfCompartment>().MakeStockEffect();
    }
  }

  /// <summary>
  /// Gives the world position of the next free slot. It uses the same three-column grid, indexed by
  /// productQuantity clamped to maxProductsInShelf - 1. With 4 units the slot is x 1, y 1, so the
  /// result is shelfPosition + (6, -6). A full shelf reuses the last slot.
  /// </summary>
  private Vector3 GetEmptyShelfPosition() {

    float spaceX = 6.0f;
    float spaceY = -6.0f;
    int x = 0;
    int y = 0;
    for (int i = 0; i < Mathf.Clamp(productQuantity, 0, maxProductsInShelf - 1); i++) {      
      x++;
      if (x >= 3) {
        x = 0;
        y++;
      }      
    }
    return shelfPosition.position + new Vector3(x * spaceX, y * spaceY);
  }


  /// <summary>
  /// With a full queue, customers who are always happy skip ahead: they take the skip path up, or
  /// walk down from slot 3 on the top floor. Others wait angry, though only from floor 1 up. On
  /// each step they join as soon as a slot frees up; otherwise they leave when the timer ends.
  /// </summary>
  public void EnqueueCustomer(CustomerBase pCustomer) {
    if (customersInQueue.Count >= FloorManager.Instance.maxCustomersInLine) {
      // WALK HAPPY TO RIGHT FLOOR
      if (pCustomer.alwaysHappy) {
        if (nextFloor != null) {
          pCustomer.AscentCustomer(FloorManager.Instance.customerAscentDuration, customerSkipPath, nextFloor);
        } else {
          pCustomer.DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[3].position, this));
        }
      } else {
        if (floorNumber >= 1) {
          pCustomer.SetProgressBar(FloorManager.Instance.angryCustomerTime);
          pCustomer.SetMood(CUSTOMERMOOD.ANGRY);
        }
        // The stepper is also held in a local that the step callback captures. That way each
        // waiting customer cancels its own timer, even after later arrivals overwrite
        // customerAngryStepper.
        Stepper tAngryStepper = null;
        tAngryStepper = customerAngryStepper = new Stepper(FloorManager.Instance.angryCustomerTime, false, () => {
          pCustomer.DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[FloorManager.Instance.maxCustomersInLine].position, this));
        }, () => {
          if (customersInQueue.Count < FloorManager.Instance.maxCustomersInLine) {
            tAngryStepper.CancelStepper();
            pCustomer.SetMood(CUSTOMERMOOD.HAPPY);
            pCustomer.CancelProgressBar();
            customersInQueue.Add(pCustomer);
            PositionCustomer(customersInQueue.IndexOf(pCustomer));
          }
        });
      }
    } else {
      pCustomer.SetMood(CUSTOMERMOOD.HAPPY);
      pCustomer.customerReady = false;
      customersInQueue.Add(pCustomer);
      PositionCustomer(customersInQueue.IndexOf(pCustomer));
    }
  }

  /// <summary>
  /// Walks the customer in slot pPosition along a two-point line to that slot and resets its depth.
  /// When the slot is 0, a stepper of the same move time then starts the sale, or tells
  /// FloorManager when no cashier exists yet. StartCashier's guards stop a second sale when the
  /// head is repositioned during one.
  /// </summary>
  private void PositionCustomer(int pPosition) {
    PolyLine line = new PolyLine();
    line._points = new Vector3[2];
    line._points[0] = customersInQueue[pPosition].transform.position;
    line._points[1] = queuePositions[pPosition].position;
    customersInQueue[pPosition].MoveCustomer(FloorManager.Instance.queueMoveTime, line);
    customersInQueue[pPosition].SetSortingOrder((floorNumber + 1) * 10 - pPosition * 3);
    if (pPosition == 0) {
      new Stepper(FloorManager.Instance.queueMoveTime, false, () => {
        if (FloorManager.Instance.hasCashier) {
          StartCashier();
        } else {
          FloorManager.Instance.UpdateCashier();
        }
      });
    }
  }

  

  /// <summary>
  /// Shifts every customer one slot forward and drops the last entry, then walks each one to its
  /// new slot. So [A, B, C] becomes [B, C], and B reaching slot 0 schedules StartCashier.
  /// customerReady is cleared on each shifted entry before it is overwritten, so the next sale
  /// waits until the customer is marked ready again.
  /// </summary>
  private void RemoveFirstCustomer() {
    for (int i = 0; i < customersInQueue.Count - 1; i++) {
      customersInQueue[i].customerReady = false;
      customersInQueue[i] = customersInQueue[i + 1];
    }
    customersInQueue.RemoveAt(customersInQueue.Count - 1);
    for (int i = 0; i < customersInQueue.Count; i++) {
      PositionCustomer(i);
    }
  }

  /// <summary>
  /// Serves the head customer in one of three ways. If stock exists, a sale runs. An always-happy
  /// customer with no stock moves on unserved. Anyone else waits angry for stock. cashierBuisy is
  /// set before the branch so calls that arrive meanwhile from PositionCustomer, Restock or
  /// FloorManager are ignored.
  /// </summary>
  public void StartCashier() {
    if (customersInQueue.Count == 0 || cashierBuisy || !customersInQueue[0].customerReady) {
      return;
    }

    cashierBuisy = true;
    FloorManager.Instance.UpdateCashier();

    

    if (productQuantity > 0) {

      float cashierPercentage = (cashierDuration / (float)Mathf.RoundToInt(ValueLibrary.Instance.mallLibrary.productTime * 100.0f));
      
      cashierSign.StartProgress(cashierDuration, false, cashierAdvance, cashierPercentage); 
      customersInQueue[0].Pay(moneyToPoint, cashierDuration, null, cashierAdvance);

      // When the cashier stepper finishes, the product is handed over and stock drops by one. The
      // earnings are computed and the customer is released after the hand-out time. The step
      // callback keeps the sign's remaining time current.
      cashierStepper = new Stepper(cashierDuration, false, () => {        
        HandOutProduct(FloorManager.Instance.handOutProductTime, customersInQueue[0].productPosition);
        cashierSign.SetPercent(0.0f);
        cashierSign.SetTime(cashierDuration);
        productButton.MakeMoneyEffect();
        productQuantity--;
        UpdateShelfText();

        // Copying through a string keeps the multipliers below off currentPrice. For example, a
        // price of 100 with premium (×2) and a spinner of 1.5 earns 300, and a payBonus above 1
        // multiplies it again.
        BigMoney earnedMoney = new BigMoney();
        earnedMoney.CreateFromString(this.currentPrice.GetString());
        
        if (SingletonPermanent<GameManager>.Instance.premiumLive) {
          earnedMoney.Multiply(2);
        }
        
        if (FloorManager.Instance.spinnerMultiplicator > 1f) {
          earnedMoney.Multiply(FloorManager.Instance.spinnerMultiplicator);
        }

        if (customersInQueue[0].payBonus > 1.0f) {
          earnedMoney.Multiply(customersInQueue[0].payBonus);
          PoolManager.Pools["General"].Spawn("MoneyExplosion", moneyToPoint.position, Quaternion.identity);
        }

        FloorManager.Instance.EarnMoney(earnedMoney);
        FloorManager.Instance.UpdateElevator();
        CustomerManager.Instance.LogBuy(SingletonPermanent<GameManager>.Instance.currentMall, customersInQueue[0].customerID, productNumber + 1);
        
        new Stepper(FloorManager.Instance.handOutProductTime, false, () => {
          cashierAdvance = 0;
          customersInQueue[0].SetMood(CUSTOMERMOOD.HAPPY);
          

          if (nextFloor != null) {
            customersInQueue[0].SetSortingOrder((floorNumber + 3) * 10);
            customersInQueue[0].AscentCustomer(FloorManager.Instance.customerAscentDuration, customerAscentPath, nextFloor);
          } else {
            customersInQueue[0].SetSortingOrder(230);
            customersInQueue[0].DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[0].position, this));
          }          
          // Runs after the head has been sent away, so the queue shift and cashierBuisy reset
          // happen only after the full hand-out.
          RemoveFirstCustomer();          
          cashierBuisy = false;

        }, null, 0, cashierAdvance);

      }, () => {
        // The sign shows whole time units: remaining steps divided by the step factor, rounded
        // down.
        cashierSign.SetTime(Mathf.FloorToInt(cashierStepper.GetStepsLeft() / StepManager.Instance.stepFactor));
      });
    } else if (customersInQueue[0].alwaysHappy) {
      if (nextFloor != null) {
        customersInQueue[0].AscentCustomer(FloorManager.Instance.customerAscentDuration, customerAscentPath, nextFloor);
      } else {
        customersInQueue[0].DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[0].position, this));
      }
      RemoveFirstCustomer();
      cashierBuisy = false;
    } else {
      customersInQueue[0].SetProgressBar(FloorManager.Instance.angryCustomerTime);
      customersInQueue[0].SetMood(CUSTOMERMOOD.ANGRY);
      customerAngryNoProductStepper = new Stepper(FloorManager.Instance.angryCustomerTime, false, () => {
        customersInQueue[0].DescentCustomer((floorNumber + 2) * FloorManager.Instance.customerAscentDuration, FloorManager.Instance.GetDescentPath(queuePositions[0].position, this));
        RemoveFirstCustomer();
        cashierBuisy = false;
      }, () => {
        if (productQuantity > 0) {
          customersInQueue[0].SetMood(CUSTOMERMOOD.HAPPY);
          customersInQueue[0].CancelProgressBar();
          customerAngryNoProductStepper.CancelStepper();
          cashierBuisy = false;
          StartCashier();
        }
      });
    }
  }

  /// <summary>
  /// Runs before productQuantity is decremented. When stock exceeds the drawn items, or none are
  /// drawn, a new product is spawned at the shelf so the visible count stays right. With 20 units
  /// and 15 drawn, all 15 stay. Otherwise the last drawn object is removed from the list and flies
  /// to the customer.
  /// </summary>
  private void HandOutProduct(int pSteps, Transform pTarget) {
    if (productQuantity > maxProductsInShelf || productShelf.Count == 0) {      
      Transform spawn = PoolManager.Pools["Assets"].Spawn("Product");
      spawn.position = shelfPosition.position;
      currentProduct = spawn.gameObject.GetComponent<Product>();
      currentProduct.SetProductSprite(segmentID, productID, megaUpgrade);
      currentProduct.SetSortingOrder(maxProductsInShelf + 1);
      currentProduct.Init(pSteps, pTarget.position);
    } else {
      currentProduct = productShelf[productShelf.Count - 1];
      currentProduct.SetSortingOrder(maxProductsInShelf + 1);
      currentProduct.Init(pSteps, pTarget.position);
      productShelf.Remove(currentProduct);
    }
  }

  /// <summary>
  /// Animates one product from the elevator to the next free shelf slot. pCallBack is handed to
  /// Product.Init together with the destination.
  /// </summary>
  public void RefillProduct(int pSteps, System.Action pCallBack) {
    Transform spawn = PoolManager.Pools["Assets"].Spawn("Product");
    spawn.position = FloorManager.Instance.elevator.productPoint.position;
    spawn.GetComponent<Product>().SetProductSprite(segmentID, productID, megaUpgrade);
    spawn.gameObject.GetComponent<Product>().Init(pSteps, GetEmptyShelfPosition(), pCallBack);
    spawn.gameObject.GetComponent<Product>().SetSortingOrder(maxProductsInShelf + 1);
  }

  /// <summary>
  /// Fills up to stockLevel. Normally the amount is capped by the shared elevator capacity, which
  /// is reduced at once: with capacity 10, quantity 3 and capacity available 5, five units come and
  /// capacity drops to 0. While the burn timer runs or noCapacity is set, the whole gap comes and
  /// capacity is untouched. Stock rises only in the refill callback.
  /// </summary>
  public void Restock() {
    if (productQuantity < stockLevel) {
      int canAdd = stockLevel - productQuantity;
      int realAdd = 0;
      if (FloorManager.Instance.elevatorCapacity > 0 || SaveGameManager.Instance.elevatorBurnTimer.IsLoadedAndRunning || SingletonPermanent<GameManager>.Instance.noCapacity) {
        realAdd = Mathf.Min(canAdd, FloorManager.Instance.elevatorCapacity);
        if (SaveGameManager.Instance.elevatorBurnTimer.IsLoadedAndRunning || SingletonPermanent<GameManager>.Instance.noCapacity) {
          realAdd = canAdd;
        } else {
          FloorManager.Instance.elevatorCapacity -= realAdd;
        }
        
        RefillProduct(FloorManager.Instance.restockTime, () => {
          productQuantity += realAdd;
          UpdateShelf();
          FloorManager.Instance.UpdateCashier();
          if (FloorManager.Instance.hasElevatorMan)
          {
            StartCashier();
          }
          
        });

        
      }
    }
  }

  /// <summary>
  /// Draws the ascent path in the editor once it has at least two points.
  /// </summary>
  public void OnDrawGizmos() {
    if (customerAscentPath != null && customerAscentPath._points.Length > 1) {
      customerAscentPath.DrawHelperLine();
    }
  }
}
