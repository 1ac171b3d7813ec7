// The game's own type: the speed booster record saved as JSON under 'BOOSTERTIME'.
using System;

[Serializable]
public class BoosterTime
{
    /// <summary>
    /// Field names are the saved JSON keys, so renaming one loses stored values.
    /// </summary>
    public string timestamp;
    public int duration;
    public int factor;
}
