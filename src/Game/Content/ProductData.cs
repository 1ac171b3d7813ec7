// The game's own product: an element of ProductSegment.myProducts; id = segment x 4 + index + 1.
using System;

[Serializable]
public class ProductData
{
    /// <summary>
    /// Ids count from 1: segment 0 holds 1 to 4.
    /// </summary>
    public int id;
    public string productName;
}
