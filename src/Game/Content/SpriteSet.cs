// The game's own picture set of one tier: an element of ContentManager.bigSprites.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpriteSet
{
    /// <summary>
    /// Starts empty, never null.
    /// </summary>
    public List<Sprite> sprites = new List<Sprite>();
}
