// The game's own per-floor values: an element of MallLibrary.allFloorValues, index = floors built - 1.
using System;

[Serializable]
public class FloorValues
{
    /// <summary>
    /// The same amount as productBuyCostBig, as GetString text.
    /// </summary>
    public string costNextFloor;
    public BigMoney productBuyCostBig;
}
