// The game's own per customer group values: an element of MallLibrary.allCustomerValues.
using System;

[Serializable]
public class CustomerValues
{
    /// <summary>
    /// The price of the floor after the group's first floor: allFloorValues[group x 4].
    /// </summary>
    public BigMoney customerBuyCostBig;
}
