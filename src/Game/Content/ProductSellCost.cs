// The game's own sale prices of one product segment: an element of MallLibrary.productSellCost.
using System;
using System.Collections.Generic;

[Serializable]
public class ProductSellCost
{
    public List<string> sellCosts = new List<string>();

    public BigMoney GetBigMoneyValue(int pIndex)
    {
        BigMoney tValue = new BigMoney();
        // Each call builds a new BigMoney, so the caller may change it. A pIndex outside sellCosts
        // throws.
        tValue.CreateFromString(sellCosts[pIndex]);
        return tValue;
    }
}
