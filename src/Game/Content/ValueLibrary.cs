// The game's own balancing formulas of one mall: the costs, prices and durations that
// the floors, the elevator and the pop-ups ask for, worked out from mallLibrary. One per mall (MallManager instantiates
// it). Money in BigMoney, durations in steps (100 a second of game time).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ValueLibrary : Singleton<ValueLibrary>
{
    /// <summary>
    /// allFloorValues gets 20 entries and customer groups get 20 / 4 = 5.
    /// </summary>
    const int maxFloors = 20;
    const int maxTier = 4;
    /// <summary>
    /// 350 steps are 3.5 seconds of game time.
    /// </summary>
    const int maxElevatorCut = 350;

    public MallLibrary mallLibrary = new MallLibrary();

    public override void Awake()
    {
        base.Awake();
        // Prices come from mallLibrary as it stands at Awake. Later changes need another
        // CalculateAllFloors.
        CalculateAllFloors(false);
    }

    public void SetTimeWanted(float pStartTimeWanted, float pAddTimeWanted)
    {
        // This only stores the values; floor prices change at the next CalculateAllFloors.
        mallLibrary.startTimeWanted = pStartTimeWanted;
        mallLibrary.addTimeWanted = pAddTimeWanted;
    }

    // The next floor's price with n floors built: the reference income of those n floors (they share the elevator:
    // salesPerMinute / n sales a minute each, at level 0) over startTimeWanted + (n - 1) * addTimeWanted seconds.
    // A product's unlock price is its floor's price; a customer group's, the price of the floor after its first floor.
    public void CalculateAllFloors(bool pLog)
    {
        mallLibrary.allFloorValues = new List<FloorValues>();
        double tPriceSum = 0;
        for (int i = 0; i < maxFloors; i++)
        {
            tPriceSum += GetBasePrice(i);
            // With the field defaults: 1 floor gives 5 x 24 = 120 a minute over 30 s, so 60. With
            // 2 floors, (5 + 15) x 24 / 2 = 240 over 45 s gives 180. With 3 floors, 520; with 4,
            // 1,500.
            double tIncome = tPriceSum * mallLibrary.salesPerMinute / (i + 1);
            FloorValues tFloor = new FloorValues();
            tFloor.productBuyCostBig = ToBigMoney(RoundNice(tIncome / 60 * (mallLibrary.startTimeWanted + i * mallLibrary.addTimeWanted)));
            tFloor.costNextFloor = tFloor.productBuyCostBig.GetString();
            mallLibrary.allFloorValues.Add(tFloor);
            if (pLog)
            {
                // Entry i is the price of floor i + 2.
                Debug.Log("Floor " + (i + 2) + ": " + tFloor.productBuyCostBig.GetNumberString(false));
            }
        }

        mallLibrary.allCustomerValues = new List<CustomerValues>();
        mallLibrary.productSellCost = new List<ProductSellCost>();
        for (int i = 0; i < maxFloors / 4; i++)
        {
            CustomerValues tCustomers = new CustomerValues();
            tCustomers.customerBuyCostBig = new BigMoney();
            // Copied through the text so each group owns its BigMoney. Sharing the floor's object
            // would make changes to one change both.
            tCustomers.customerBuyCostBig.CreateFromString(mallLibrary.allFloorValues[i * 4].costNextFloor);
            mallLibrary.allCustomerValues.Add(tCustomers);

            ProductSellCost tSellCost = new ProductSellCost();
            for (int j = 0; j < 4; j++)
            {
                // Sale prices at level 0 and no tier: 5, 15, 45, 135 for segment 0.
                tSellCost.sellCosts.Add(GetProductCost(0, i * 4 + j, 0).GetString());
            }
            mallLibrary.productSellCost.Add(tSellCost);
        }
    }

    public int GetNewFloorCostMegaCoins(int pFloorCount)
    {
        // The -0.000001 keeps float error from lifting a whole result by one. With 0 or 1 floors
        // the cost is floorCoinCostStart, rounded up.
        return (int)Math.Ceiling(mallLibrary.floorCoinCostStart * Math.Pow(mallLibrary.floorCoinCostExp, Mathf.Max(pFloorCount - 1, 0)) - 0.000001);
    }

    // Mega coins of the tier upgrade due at product level pProductLevel (a multiple of productLevelStetchFactor), less as
    // its research runs: pActualUpgradeDuration is the fraction of the research left (-1: all of it). The research lasts
    // the full cost x megaUpgradeWait minutes (ButtonProduct.InitTimer).
    public int GetProductMegaUpgrade(int pProductLevel, int pProductNumber, float pActualUpgradeDuration = -1)
    {
        // Level 150 is tier 2 and level 151 tier 3. Level 0 counts as tier 1.
        int tTier = Mathf.Clamp(Mathf.CeilToInt(pProductLevel / (float)mallLibrary.productLevelStetchFactor), 1, maxTier);
        // Tier 2, product 3: 3 x 2 x 1.3 = 7.8, rounded up to 8.
        int tCoins = (int)Math.Ceiling(mallLibrary.megaUpgradeCoinsStart * tTier * (1 + pProductNumber * mallLibrary.megaUpgradeCoinsAdd) - 0.000001);
        if (pActualUpgradeDuration >= 0)
        {
            // 8 coins with 0.25 of the research left cost 2. A fraction above 1 counts as 1.
            tCoins = (int)Math.Ceiling(tCoins * Math.Min(pActualUpgradeDuration, 1f) - 0.000001);
        }
        return tCoins;
    }

    // Sale price of one item: the product's base price, + priceLevelAdd of it a level, x priceTierFactor a tier.
    public BigMoney GetProductCost(int pProductLevel, int pProductNumber, int pMegaUpgrade)
    {
        // Product 1 (base 15), level 10, one tier: 15 x 2 x 2 = 60. Negative levels count as 0.
        return ToBigMoney(GetBasePrice(pProductNumber) * (1 + Mathf.Max(pProductLevel, 0) * mallLibrary.priceLevelAdd) * Math.Pow(mallLibrary.priceTierFactor, pMegaUpgrade));
    }

    // Cost of product level pProductLevel + 1.
    public BigMoney GetProductLevelCost(int pProductLevel, int pProductNumber)
    {
        // Product 0 at level 0: 2 x 5 = 10.
        return ToBigMoney(mallLibrary.productLevelCostStart * GetBasePrice(pProductNumber) * Math.Pow(mallLibrary.productLevelCostExp, pProductLevel));
    }

    // Checkout steps: productTime x 100 at level 1, x cashierTimeFactor a level, never below FloorManager.minCashierTime.
    public int GetCashierTime(int pCashierLevel, int pProductNumber)
    {
        // Level 1 is 300 steps (3 s); level 101 is 300 x 0.99^100, about 110.
        int tTime = Mathf.RoundToInt((float)(mallLibrary.productTime * 100f * Math.Pow(mallLibrary.cashierTimeFactor, pCashierLevel - 1)));
        return Mathf.Max(tTime, Singleton<FloorManager>.Instance.minCashierTime);
    }

    // Cost of cashier level pCashierLevel + 1.
    public BigMoney GetCashierLevelCost(int pCashierLevel, int pProductNumber)
    {
        // Product 0: level 1 costs 15, level 2 costs 16.8.
        return ToBigMoney(mallLibrary.cashierCostStart * GetBasePrice(pProductNumber) * Math.Pow(mallLibrary.cashierCostExp, pCashierLevel - 1));
    }

    public BigMoney GetCashierLevelCostMulti(int pCashierLevel, int pProductNumber, int pLevels)
    {
        // The cap is worked out afresh on every call.
        return GetCostMulti(tLevel => GetCashierLevelCost(tLevel, pProductNumber), pCashierLevel, pLevels, GetCashierLevelCap());
    }

    public BigMoney GetCashierLevelCostMax(int pCashierLevel, int pProductNumber, ref int pLevelAdd)
    {
        return GetCostMax(tLevel => GetCashierLevelCost(tLevel, pProductNumber), pCashierLevel, GetCashierLevelCap(), out pLevelAdd);
    }

    // Cost of stock level pStockLevel + 2 (pStockLevel is the floor's stockLevel - 1).
    public BigMoney GetStockLevelCost(int pStockLevel, int pProductNumber)
    {
        return ToBigMoney(mallLibrary.stockCostStart * GetBasePrice(pProductNumber) * Math.Pow(mallLibrary.stockCostExp, pStockLevel));
    }

    public BigMoney GetStockLevelCostMulti(int pStockLevel, int pProductNumber, int pLevels)
    {
        // The cap is maxShelfLevels - 1 because pStockLevel is stockLevel - 1.
        return GetCostMulti(tLevel => GetStockLevelCost(tLevel, pProductNumber), pStockLevel, pLevels, Singleton<FloorManager>.Instance.maxShelfLevels - 1);
    }

    public BigMoney GetStockLevelCostMax(int pStockLevel, int pProductNumber, out int pLevelAdd)
    {
        return GetCostMax(tLevel => GetStockLevelCost(tLevel, pProductNumber), pStockLevel, Singleton<FloorManager>.Instance.maxShelfLevels - 1, out pLevelAdd);
    }

    // Cost of elevator level pLevel + 1.
    public BigMoney GetElevatorLevelCost(int pLevel)
    {
        return ToBigMoney(mallLibrary.elevatorCostStart * Math.Pow(mallLibrary.elevatorCostExp, pLevel - 1));
    }

    // Steps a floor up and down: each level cuts timereductionElevator x 100 steps from the whole trip, at most 350
    // (PopUpElevator shows that sum), shared between ascent and descent in proportion to their start durations.
    public int GetElevatorAscentDuration(int pLevel)
    {
        return Singleton<FloorManager>.Instance.elevatorAscentDurationStart - GetElevatorAscentCut(pLevel);
    }

    public int GetElevatorDescentDuration(int pLevel)
    {
        // The descent gets the rest of the cut, so both cuts always add up to GetElevatorCut
        // despite rounding.
        return Singleton<FloorManager>.Instance.elevatorDescentDurationStart - (GetElevatorCut(pLevel) - GetElevatorAscentCut(pLevel));
    }

    private int GetElevatorCut(int pLevel)
    {
        // Level 1 cuts nothing and level 2 cuts 4. The cut reaches 350 at level 89 (88 x 4 = 352).
        return Mathf.Min((pLevel - 1) * Mathf.RoundToInt(mallLibrary.timereductionElevator * 100f), maxElevatorCut);
    }

    private int GetElevatorAscentCut(int pLevel)
    {
        float tAscent = Singleton<FloorManager>.Instance.elevatorAscentDurationStart;
        // With starts of 100 up and 300 down, a cut of 40 gives 10 to the ascent and 30 to the
        // descent.
        return Mathf.RoundToInt(GetElevatorCut(pLevel) * tAscent / (tAscent + Singleton<FloorManager>.Instance.elevatorDescentDurationStart));
    }

    // The highest cashier level worth buying: the first that checks out in FloorManager.minCashierTime, or the last.
    private int GetCashierLevelCap()
    {
        int tLevel = 1;
        // Stops at maxCashierLevels when the minimum time is never reached.
        while (tLevel < Singleton<FloorManager>.Instance.maxCashierLevels && GetCashierTime(tLevel, 0) > Singleton<FloorManager>.Instance.minCashierTime)
        {
            tLevel++;
        }
        return tLevel;
    }

    // The sum of the single levels from pLevel on, pLevels of them while below pMaxLevel (one at least).
    private BigMoney GetCostMulti(Func<int, BigMoney> pCost, int pLevel, int pLevels, int pMaxLevel)
    {
        BigMoney tSum = pCost(pLevel);
        // The first level is always counted. From level 5, 5 levels below a cap of 8 sum levels 5,
        // 6 and 7.
        for (int i = 1; i < pLevels && pLevel + i < pMaxLevel; i++)
        {
            // tSum is the first cost's own object, changed in place; pCost must return a fresh
            // BigMoney each call.
            tSum.Add(pCost(pLevel + i));
        }
        return tSum;
    }

    // The sum of as many single levels from pLevel on as the current cash pays (below pMaxLevel); when it pays none,
    // the next level's cost.
    private BigMoney GetCostMax(Func<int, BigMoney> pCost, int pLevel, int pMaxLevel, out int pLevelAdd)
    {
        BigMoney tCash = Singleton<FloorManager>.Instance.currentMoney;
        BigMoney tSum = pCost(pLevel);
        pLevelAdd = 1;
        // When not even one level is affordable, the result is that level's cost, with pLevelAdd
        // 1.
        if (!tCash.IsGreaterOrEqual(tSum))
        {
            return tSum;
        }
        while (pLevel + pLevelAdd < pMaxLevel)
        {
            BigMoney tNext = pCost(pLevel + pLevelAdd);
            // Summing into the new object leaves tSum as the last affordable total when the loop
            // breaks.
            tNext.Add(tSum);
            if (!tCash.IsGreaterOrEqual(tNext))
            {
                break;
            }
            tSum = tNext;
            pLevelAdd++;
        }
        return tSum;
    }

    private double GetBasePrice(int pProductNumber)
    {
        return mallLibrary.priceStart * Math.Pow(mallLibrary.priceFloorFactor, pProductNumber);
    }

    // To whole units, to cents below 1000.
    private static BigMoney ToBigMoney(double pValue)
    {
        BigMoney tMoney = new BigMoney();
        // "R" text parses back to the same double; large values come as "1.5E+40", which BigMoney
        // accepts. Math.Round sends midpoints to even: 2.5 gives 2.
        tMoney.CreateFromString(Math.Round(pValue, pValue < 1000 ? 2 : 0).ToString("R", CultureInfo.InvariantCulture));
        return tMoney;
    }

    // To three significant digits.
    private static double RoundNice(double pValue)
    {
        if (pValue < 1000)
        {
            return Math.Round(pValue);
        }
        // Keeps three leading digits: 12,345 has scale 100 and becomes 12,300.
        double tScale = Math.Pow(10, Math.Floor(Math.Log10(pValue)) - 2);
        return Math.Round(pValue / tScale) * tScale;
    }
}
