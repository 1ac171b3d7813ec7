// The game's own enums.

public enum CUSTOMERMOOD
{
    /// <summary>
    /// Every member has an explicit number, so reordering members keeps their integer values.
    /// </summary>
    HAPPY = 0,
    ANGRY = 1
}

public enum BANNERTYPE
{
    NONE = 0,
    NEWSTORES = 1,
    NEWMALL = 2,
    NEWBOOSTER = 3,
    FINALFLOOR = 4
}

public enum IDLETREND
{
    SAME = 0,
    HIGHER = 1,
    LOWER = 2
}

public enum ADPROVIDER
{
    NONE = 0,
    UNITYADS = 1,
    ADMOB = 2
}

public enum Scenes
{
    MAIN = 1
}
