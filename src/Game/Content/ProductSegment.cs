// The game's own product segment: an element of ContentManager.productSegments.
using System;
using System.Collections.Generic;

[Serializable]
public class ProductSegment
{
    public string name;
    /// <summary>
    /// myProducts[j] of segment i has id i x 4 + j + 1.
    /// </summary>
    public List<ProductData> myProducts;
}
