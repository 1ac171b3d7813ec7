// The game's own product segment (missing from the first commit): an element of ContentManager.productSegments.
using System;
using System.Collections.Generic;

[Serializable]
public class ProductSegment
{
    public string name;
    public List<ProductData> myProducts;
}
