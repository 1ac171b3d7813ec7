// The game's own cross-scene state: the current mall, the premium purchases, the
// session and build data and the game's switches. Kept across scenes.
using UnityEngine;

public class GameManager : SingletonPermanent<GameManager>
{
    public const string PREMIUMLIVEKEY = "PremiumLive";
    public const string PREMIUMIDLEKEY = "PremiumIdle";
    public const string STARTERPACKKEY = "StarterPack";
    const string storeWWW = "https://play.google.com/store/apps/details?id=com.cynera.idleshopempire";

    public int currentMall = 1;
    public bool switchMalls;
    public bool appStartUp = true;
    public bool mainAppStartFired;
    [Header("Switches")]
    public bool prestigeEnabled = true;
    public bool noCapacity;
    public bool superCashEnabled;
    public bool swapEnabled;
    [Header("Premium")]
    public bool premiumLive;
    public bool premiumIdle;
    public bool starterPack;
    [Header("Session")]
    public int sessionNumber;
    public int userSegment;
    public string userID = string.Empty;
    public string buildID = "Idle Shop Empire 1.0";
    public string buildNumber = "100";
    public string privacyWWW = "https://www.cynera.com/privacy";

    /// <summary>
    /// base.Awake only destroys a second copy and returns, but the copy still finishes this Awake,
    /// so this check keeps it from loading the saved mall over the live instance's state.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (instance != this)
        {
            return;
        }
        // With no saved mall, play starts in mall 1.
        currentMall = PlayerPrefs.GetInt("CurrentMall", 1);
    }

    public void SetMall(int pMall)
    {
        currentMall = pMall;
        // Saved at once, so the choice is still there on the next start.
        PlayerPrefs.SetInt("CurrentMall", pMall);
        PlayerPrefs.Save();
    }

    public string GetMallString()
    {
        // Mall 1 gives "" and mall 3 gives "_3". These suffixes match the save keys that
        // GetFloorCount reads ("Mall", "Mall_3").
        return currentMall == 1 ? string.Empty : "_" + currentMall;
    }

    // The starter pack holds both premiums.
    public void LoadPremium()
    {
        starterPack = PlayerPrefs.GetInt(STARTERPACKKEY, 0) == 1;
        // Only a stored 1 counts as owned. Owning the starter pack turns on both premiums whatever
        // their own keys hold.
        premiumLive = starterPack || PlayerPrefs.GetInt(PREMIUMLIVEKEY, 0) == 1;
        premiumIdle = starterPack || PlayerPrefs.GetInt(PREMIUMIDLEKEY, 0) == 1;
    }

    // The floors of every mall's save ("Mall", "Mall_2", "Mall_3").
    public int GetFloorCount()
    {
        // Adds up the floors across all three malls' saved JSON. A mall with no key, or with null
        // allFloors, adds 0. Example: 4 floors in "Mall", 2 in "Mall_2" and no "Mall_3" gives 6.
        int tCount = 0;
        string[] tKeys = { "Mall", "Mall_2", "Mall_3" };
        for (int i = 0; i < tKeys.Length; i++)
        {
            if (PlayerPrefs.HasKey(tKeys[i]))
            {
                SaveGameManager.Mall tMall = JsonUtility.FromJson<SaveGameManager.Mall>(PlayerPrefs.GetString(tKeys[i]));
                if (tMall.allFloors != null)
                {
                    tCount += tMall.allFloors.Count;
                }
            }
        }
        return tCount;
    }

    public void Rate()
    {
        // Opens the game's store page.
        Application.OpenURL(storeWWW);
    }
}
