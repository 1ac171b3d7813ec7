// The game's own content of one mall: customer groups, product segments and their
// pictures. One per mall (MallManager instantiates it); the host fills the prefab from src/Data/Malls.json.
using System.Collections.Generic;
using UnityEngine;

public class ContentManager : Singleton<ContentManager>
{
    /// <summary>
    /// customers[i] is customer segment i. productSegments[i] holds products i x 4 + 1 to i x 4 +
    /// 4.
    /// </summary>
    public List<CustomerSegment> customers;
    public List<ProductSegment> productSegments;
    public List<SpriteSet> bigSprites;
    public List<Sprite> smallsprites;
}
