// The game's own per-floor values (missing from the first commit): an element of MallLibrary.allFloorValues, index = floors built - 1.
using System;

[Serializable]
public class FloorValues
{
    public string costNextFloor;
    public BigMoney productBuyCostBig;
}
