// The game's own customer group: an element of ContentManager.customers, index = segment.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CustomerSegment
{
    public string name;
    /// <summary>
    /// Starts empty, never null, for a segment set up with none.
    /// </summary>
    public List<Transform> customers = new List<Transform>();
    public List<Sprite> customerSprite = new List<Sprite>();
}
