/*
 * Checks ValueLibrary's cost, price and time curves for mall 1 against the limits held by
 * FloorManager. Library adds the FloorManager to an inactive object, so its fields act as settings
 * and as the cash the max-purchase methods read without the manager running; tests find it again
 * with FindObjectOfType(true). Costs are compared as BigMoney, and times as integers with
 * productTime and timereductionElevator scaled by 100.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ValueLibraryTests
{
    // A value library with mall 1's values, beside an inactive FloorManager holding pCash.
    static ValueLibrary Library(string pCash = "0")
    {
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("values").FullName;
        Engine.Reset();
        GameObject tFloors = new GameObject("FloorManager");
        tFloors.SetActive(false);
        FloorManager tFloorManager = tFloors.AddComponent<FloorManager>();
        tFloorManager.currentMoney = Money(pCash);
        return new GameObject("ValueLibrary").AddComponent<ValueLibrary>();
    }

    static BigMoney Money(string pValue)
    {
        BigMoney tMoney = new BigMoney();
        tMoney.CreateFromString(pValue);
        return tMoney;
    }

    [Fact]
    public void CostsAndPricesRiseWithLevel()
    {
        ValueLibrary tValues = Library();
        // Levels 1 to 99 in steps of 7; at each, every cost and the product price must rise from
        // one level to the next.
        for (int i = 1; i < 100; i += 7)
        {
            Assert.True(tValues.GetCashierLevelCost(i + 1, 3).IsGreater(tValues.GetCashierLevelCost(i, 3)));
            Assert.True(tValues.GetStockLevelCost(i, 3).IsGreater(tValues.GetStockLevelCost(i - 1, 3)));
            Assert.True(tValues.GetProductLevelCost(i, 3).IsGreater(tValues.GetProductLevelCost(i - 1, 3)));
            Assert.True(tValues.GetElevatorLevelCost(i + 1).IsGreater(tValues.GetElevatorLevelCost(i)));
            Assert.True(tValues.GetProductCost(i, 3, 0).IsGreater(tValues.GetProductCost(i - 1, 3, 0)));
        }
        // With the last argument at 1, the price at level 76 is above the price at level 75 with
        // 0.
        Assert.True(tValues.GetProductCost(76, 3, 1).IsGreater(tValues.GetProductCost(75, 3, 0)));
        for (int i = 1; i < 20; i++)
        {
            // Next-floor costs rise strictly. The mega-coin floor cost may stay level between
            // neighbours but must rise overall from floor 1 to 19.
            Assert.True(Money(tValues.mallLibrary.allFloorValues[i].costNextFloor).IsGreater(Money(tValues.mallLibrary.allFloorValues[i - 1].costNextFloor)));
            Assert.True(tValues.GetNewFloorCostMegaCoins(i + 1) >= tValues.GetNewFloorCostMegaCoins(i));
        }
        Assert.True(tValues.GetNewFloorCostMegaCoins(19) > tValues.GetNewFloorCostMegaCoins(1));
    }

    [Fact]
    public void TierUpgradesFitTheProductLevelsAndShrinkWithResearch()
    {
        ValueLibrary tValues = Library();
        int tStretch = tValues.mallLibrary.productLevelStetchFactor;
        FloorManager tFloors = Object.FindObjectOfType<FloorManager>(true);
        // Product levels fall into five stretches: for example, a stretch of 75 with 375 levels
        // gives 374 / 75 = 4, and five stretches cover all 375.
        Assert.Equal(4, (tFloors.maxProductLevels - 1) / tStretch);
        Assert.True(5 * tStretch >= tFloors.maxProductLevels);

        // The third argument scales the coin price: -1 gives the full price, 0.5 less, and 0
        // nothing.
        int tFull = tValues.GetProductMegaUpgrade(2 * tStretch, 5);
        Assert.True(tFull > tValues.GetProductMegaUpgrade(tStretch, 5));
        Assert.Equal(tFull, tValues.GetProductMegaUpgrade(2 * tStretch, 5, -1f));
        Assert.True(tValues.GetProductMegaUpgrade(2 * tStretch, 5, 0.5f) < tFull);
        Assert.Equal(0, tValues.GetProductMegaUpgrade(2 * tStretch, 5, 0f));
    }

    [Fact]
    public void CashierTimeStartsAtProductTimeAndStopsAtTheMinimum()
    {
        ValueLibrary tValues = Library();
        FloorManager tFloors = Object.FindObjectOfType<FloorManager>(true);
        // The level 1 cashier time equals the product time scaled by 100. No level may lengthen
        // it, and the last level reaches minCashierTime exactly.
        Assert.Equal(Mathf.RoundToInt(tValues.mallLibrary.productTime * 100f), tValues.GetCashierTime(1, 0));
        for (int i = 2; i <= tFloors.maxCashierLevels; i++)
        {
            Assert.True(tValues.GetCashierTime(i, 0) <= tValues.GetCashierTime(i - 1, 0));
            Assert.True(tValues.GetCashierTime(i, 0) >= tFloors.minCashierTime);
        }
        Assert.Equal(tFloors.minCashierTime, tValues.GetCashierTime(tFloors.maxCashierLevels, 0));
    }

    [Fact]
    public void ElevatorTripIsCutEachLevelUpTo350Steps()
    {
        ValueLibrary tValues = Library();
        FloorManager tFloors = Object.FindObjectOfType<FloorManager>(true);
        int tStart = tFloors.elevatorAscentDurationStart + tFloors.elevatorDescentDurationStart;
        int tCut = Mathf.RoundToInt(tValues.mallLibrary.timereductionElevator * 100f);
        // The trips start at 350 up and 275 down, so tStart is 625. Each level cuts the trip by
        // tCut, capped at 350 in total: with a cut of 20, level 5 gives 625 - 80 = 545.
        Assert.Equal(350, tValues.GetElevatorAscentDuration(1));
        Assert.Equal(275, tValues.GetElevatorDescentDuration(1));
        for (int i = 1; i <= tFloors.maxElevatorLevels; i++)
        {
            int tTrip = tValues.GetElevatorAscentDuration(i) + tValues.GetElevatorDescentDuration(i);
            Assert.Equal(tStart - Mathf.Min((i - 1) * tCut, 350), tTrip);
        }
        Assert.Equal(tStart - 350, tValues.GetElevatorAscentDuration(tFloors.maxElevatorLevels) + tValues.GetElevatorDescentDuration(tFloors.maxElevatorLevels));
    }

    [Fact]
    public void MaxBuysExactlyWhatTheCashAffords()
    {
        ValueLibrary tValues = Library();
        // Cash is the price of three levels from 10, plus the price of level 13, less a cent, so
        // three levels fit and a fourth does not.
        BigMoney tCash = tValues.GetCashierLevelCostMulti(10, 2, 3);
        Assert.Equal(tValues.GetCashierLevelCost(10, 2).GetString(), tValues.GetCashierLevelCostMulti(10, 2, 1).GetString());
        tCash.Add(tValues.GetCashierLevelCost(13, 2));
        tCash.Sub(Money("0.01"));
        Object.FindObjectOfType<FloorManager>(true).currentMoney = tCash;

        int tLevels = 0;
        // Max returns the summed price and gives back the level count through ref.
        BigMoney tPrice = tValues.GetCashierLevelCostMax(10, 2, ref tLevels);
        Assert.Equal(3, tLevels);
        Assert.Equal(tValues.GetCashierLevelCostMulti(10, 2, 3).GetString(), tPrice.GetString());

        int tStockLevels;
        // The stock max, with an out count, must buy the most levels the same cash covers: its
        // price fits, and one more level does not.
        tPrice = tValues.GetStockLevelCostMax(4, 2, out tStockLevels);
        Assert.True(tCash.IsGreaterOrEqual(tPrice));
        Assert.False(tCash.IsGreaterOrEqual(tValues.GetStockLevelCostMulti(4, 2, tStockLevels + 1)));
        Assert.Equal(tValues.GetStockLevelCostMulti(4, 2, tStockLevels).GetString(), tPrice.GetString());

        // With no cash at all, max still reports one level at the single-level price.
        Object.FindObjectOfType<FloorManager>(true).currentMoney = Money("0");
        tPrice = tValues.GetStockLevelCostMax(4, 2, out tStockLevels);
        Assert.Equal(1, tStockLevels);
        Assert.Equal(tValues.GetStockLevelCost(4, 2).GetString(), tPrice.GetString());
    }
}
