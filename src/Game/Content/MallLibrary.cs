// The game's own balancing values of one mall: ValueLibrary.mallLibrary. The field
// values below are mall 1's; src/Data/Malls.json holds each mall's, applied by the host onto the value library prefab.
// Durations in minutes unless said otherwise; money factors multiply a product's base price (ValueLibrary.GetBasePrice).
using System;
using System.Collections.Generic;

[Serializable]
public class MallLibrary
{
    public int idleCashMultiplier = 2;
    public float idleMoneyFraction = 0.1f;
    /// <summary>
    /// Product levels a tier: levels 1 to 75 are tier 1, 76 to 150 tier 2, capped at 4
    /// (GetProductMegaUpgrade).
    /// </summary>
    public int productLevelStetchFactor = 75;
    public float productTime = 3f;
    public float signSpinnerDuration = 5f;
    public int freeMegaCoinsStart = 1;
    public int freeMegaCoinsStartBonus = 5;
    public int freeMegaCoinsAdd = 1;
    public int freeMegaCoinsMax = 5;
    public float waitTimeMegaCoins = 240f;
    public float waitTimeMegaCoinsVideo = 30f;
    public float prestigeAdd = 0.5f;
    public float timeWarpDuration = 10f;
    public int megaUpgradeWait = 10;
    /// <summary>
    /// Mega coins of a floor: 5 x 1.15^(floors - 1), rounded up. With 2 floors, 5.75 gives 6.
    /// </summary>
    public float floorCoinCostStart = 5f;
    public float floorCoinCostExp = 1.15f;
    /// <summary>
    /// Times 100, this gives the steps cut from the elevator trip per level: 4.
    /// </summary>
    public float timereductionElevator = 0.04f;

    // the balance: floor prices (seconds of a reference income, as the server's CustomData gives them), prices, costs
    public float startTimeWanted = 30f;
    public float addTimeWanted = 15f;
    /// <summary>
    /// Sales a minute shared by all built floors in the floor price formula.
    /// </summary>
    public float salesPerMinute = 24f;
    public float priceStart = 5f;
    /// <summary>
    /// Base price of product n is 5 x 3^n: 5, 15, 45, 135 and on.
    /// </summary>
    public float priceFloorFactor = 3f;
    public float priceLevelAdd = 0.1f;
    public float priceTierFactor = 2f;
    public float productLevelCostStart = 2f;
    public float productLevelCostExp = 1.07f;
    public float cashierCostStart = 3f;
    public float cashierCostExp = 1.12f;
    public float cashierTimeFactor = 0.99f;
    public float stockCostStart = 4f;
    public float stockCostExp = 1.2f;
    public float elevatorCostStart = 20f;
    public float elevatorCostExp = 1.25f;
    public float megaUpgradeCoinsStart = 3f;
    public float megaUpgradeCoinsAdd = 0.1f;

    // filled by ValueLibrary.CalculateAllFloors
    public List<FloorValues> allFloorValues;
    public List<CustomerValues> allCustomerValues;
    public List<ProductSellCost> productSellCost;
}
