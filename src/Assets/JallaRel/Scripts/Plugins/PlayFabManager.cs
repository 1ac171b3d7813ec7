/*
 * Connects the game to PlayFab by Android device ID, selects the A/B variant of shop, buy-more and
 * custom configuration by user segment, and syncs mall progress and settings between PlayerPrefs
 * and PlayFab user data. A successful login caches the title data and player ID in PlayerPrefs, so
 * a later failed login can still continue offline from that cache. The titleData and userData
 * dictionaries are shared state: login fills them, and GetPlayerDataLight replaces userData.
 * SetData uploads the local keys and then chains into GetPlayerDataLight, so userData holds what
 * the server has after the write.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

[ExecuteInEditMode]
public class PlayFabManager : SingletonPermanent<PlayFabManager>
{
    public bool logEventToPlayFab;
    public BuyMoreTitleData buyMoreTitleData;
    public ShopTitleData shopTitleData;
    public CustomData customData;

    /// <summary>
    /// Holds JSON strings keyed with a _0 or _1 suffix per segment; it comes from the login
    /// payload, or from the PlayerPrefs cache when login fails.
    /// </summary>
    public Dictionary<string, string> titleData;
    /// <summary>
    /// Empty after an offline fallback, since user data is never cached locally.
    /// </summary>
    public Dictionary<string, UserDataRecord> userData;

    #region TEST AB
    [Header("A/B Testing")]
    public BuyMoreTitleData buyMoreTitleData0;
    public bool printJSON0;
    public BuyMoreTitleData buyMoreTitleData1;
    public bool printJSON1;

    [Header("A/B Testing Shop")]
    public ShopTitleData shopTitleData0;
    public bool printJSONShop0;
    public ShopTitleData shopTitleData1;
    public bool printJSONShop1;

    [Header("A/B Custom Data")]
    public CustomData customTitleData0;
    public bool printJSONCustom0;
    public CustomData customTitleData1;
    public bool printJSONCustom1;

    /// <summary>
    /// This is only used to work around the lack of dictionary serialization in Unity's JSON API
    /// </summary>

    public FakeTitleData GetFakeTitleData(Dictionary<string, string> pData)
    {
        // Flattens the dictionary into two parallel lists, so the key at index i pairs with the
        // value at index i, because JsonUtility cannot serialize a dictionary.
        FakeTitleData data = new FakeTitleData();
        data.key = new List<string>();
        data.value = new List<string>();

        foreach (KeyValuePair<string, string> pair in pData)
        {
            data.key.Add(pair.Key);
            data.value.Add(pair.Value);
        }

        return data;
    }

    /// <summary>
    /// Needs value to hold at least as many entries as key; a repeated key makes Dictionary.Add
    /// throw.
    /// </summary>
    public Dictionary<string, string> GetDictionary(FakeTitleData pData)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        for (int i = 0; i < pData.key.Count; i++)
        {
            data.Add(pData.key[i], pData.value[i]);
        }

        return data;
    }

    public void GenerateTitleData()
    {
        // Segment 0 reads the _0 keys and any other segment value reads the _1 keys. A missing key
        // leaves that field at its current value instead of clearing it.
        if (GameManager.Instance.userSegment == 0)
        {
            if (titleData.ContainsKey("BuyMoreTitleData_0"))
            {
                buyMoreTitleData = JsonUtility.FromJson<BuyMoreTitleData>(titleData["BuyMoreTitleData_0"]);
            }

            if (titleData.ContainsKey("ShopTitleData_0"))
            {
                shopTitleData = JsonUtility.FromJson<ShopTitleData>(titleData["ShopTitleData_0"]);
            }

            if(titleData.ContainsKey("CustomData_0"))
            {
                customData = JsonUtility.FromJson<CustomData>(titleData["CustomData_0"]);
            }
        }
        else
        {
            if (titleData.ContainsKey("BuyMoreTitleData_1"))
            {
                buyMoreTitleData = JsonUtility.FromJson<BuyMoreTitleData>(titleData["BuyMoreTitleData_1"]);
            }

            if (titleData.ContainsKey("ShopTitleData_1"))
            {
                shopTitleData = JsonUtility.FromJson<ShopTitleData>(titleData["ShopTitleData_1"]);
            }

            if (titleData.ContainsKey("CustomData_1"))
            {
                customData = JsonUtility.FromJson<CustomData>(titleData["CustomData_1"]);
            }
        }
    }

    public void Login()
    {
        // CreateAccount makes a new PlayFab account the first time this device ID is seen. The
        // info request parameters return title and user data in the login response, so no separate
        // fetch is needed.
        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
        {
            TitleId = PlayFabSettings.TitleId,
            AndroidDeviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier,
            AndroidDevice = UnityEngine.SystemInfo.deviceModel,
            OS = UnityEngine.SystemInfo.operatingSystem,
            CreateAccount = true,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetTitleData = true,
                GetUserData = true
            }
        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    private void OnLoginSuccess(LoginResult result)
    {
        GameManager.Instance.userID = result.PlayFabId;

        titleData = result.InfoResultPayload.TitleData;
        userData = result.InfoResultPayload.UserData;

        // Must run after titleData is assigned above, since it reads the variant JSON from that
        // dictionary.
        GenerateTitleData();

        // Saves both the title data and the player ID, because OnLoginFailure only uses the cache
        // when both keys exist.
        PlayerPrefs.SetString("TitleData", JsonUtility.ToJson(GetFakeTitleData(titleData)));
        PlayerPrefs.SetString("PlayerID", result.PlayFabId);

        // Continues the intro only after the state above is in place, so later screens see the
        // parsed configuration.
        IntroManager.Instance.Continue();
    }

    /// <summary>
    /// The offline path restores titleData and the user ID, but it does not call GenerateTitleData,
    /// so the parsed configuration fields keep their existing values.
    /// </summary>
    private void OnLoginFailure(PlayFabError error)
    {
        if(PlayerPrefs.HasKey("TitleData") && PlayerPrefs.HasKey("PlayerID"))
        {
            GameManager.Instance.userID = PlayerPrefs.GetString("PlayerID");
            titleData = GetDictionary(JsonUtility.FromJson<FakeTitleData>(PlayerPrefs.GetString("TitleData")));
            userData = new Dictionary<string, UserDataRecord>();

            IntroManager.Instance.Continue();
        }
        else
        {
            // Reached when there is no network login and no complete cache, so the game has no
            // player ID to continue with.
            LoginManager.Instance.Unable();
        }
    }

    public void GetPlayerData(Action pCallbackSuccess = null, Action pCallbackError = null)
    {
        GetUserDataRequest request = new GetUserDataRequest()
        {
            PlayFabId = GameManager.Instance.userID,
            Keys = null
        };
        // The server copy replaces local mall progress only when GeneralSettings is present.
        // Without it, the result counts as an error and local data stays untouched.
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            if (result.Data.ContainsKey("GeneralSettings"))
            {
                if (PlayerPrefs.HasKey("MallsUnlocked"))
                {
                    PlayerPrefs.DeleteKey("MallsUnlocked");
                }
                // Mall 1 is always unlocked. Other malls unlock only when their server key exists,
                // so the list is rebuilt from scratch rather than merged.
                SaveGameManager.Instance.unlockedMalls.malls.Clear();
                SaveGameManager.Instance.unlockedMalls.malls.Add(1);
                // Local mall keys are deleted first, so a mall absent on the server does not
                // survive from stale local data.
                if (PlayerPrefs.HasKey("Mall"))
                {
                    PlayerPrefs.DeleteKey("Mall");
                }

                if (PlayerPrefs.HasKey("Mall_2"))
                {
                    PlayerPrefs.DeleteKey("Mall_2");
                }

                if (PlayerPrefs.HasKey("Mall_3"))
                {
                    PlayerPrefs.DeleteKey("Mall_3");
                }

                if (result.Data.ContainsKey("Mall"))
                {
                    PlayerPrefs.SetString("Mall", result.Data["Mall"].Value);
                }

                // Example: a server holding Mall and Mall_3 but not Mall_2 gives malls = [1, 3]
                // and leaves only the Mall and Mall_3 PlayerPrefs keys.
                if (result.Data.ContainsKey("Mall_2"))
                {
                    SaveGameManager.Instance.unlockedMalls.malls.Add(2);
                    PlayerPrefs.SetString("Mall_2", result.Data["Mall_2"].Value);
                }

                if (result.Data.ContainsKey("Mall_3"))
                {
                    SaveGameManager.Instance.unlockedMalls.malls.Add(3);
                    PlayerPrefs.SetString("Mall_3", result.Data["Mall_3"].Value);
                }

                if (result.Data.ContainsKey("GeneralSettings"))
                {
                    PlayerPrefs.SetString("GeneralSettings", result.Data["GeneralSettings"].Value);
                }

                // Persists the rebuilt unlock list before the success callback, so the callback
                // sees the saved state.
                SaveGameManager.Instance.SaveUnlockedMalls();

                if (pCallbackSuccess != null)
                {
                    pCallbackSuccess();
                }
            }
            else
            {
                if (pCallbackError != null)
                {
                    pCallbackError();
                }
            }
        }, (error) =>
        {
            Debug.Log("OnGetPlayerDataError: " + error.ErrorMessage);
            if (pCallbackError != null)
            {
                pCallbackError();
            }
        });
    }

    public void GetPlayerDataLight(Action pCallbackSuccess = null, Action pCallbackError = null)
    {
        GetUserDataRequest request = new GetUserDataRequest()
        {
            PlayFabId = GameManager.Instance.userID,
            Keys = null
        };
        // Unlike GetPlayerData, this touches no PlayerPrefs and only logs each key and replaces
        // the cached userData.
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            Debug.Log("OnGetPlayerData SUCCESS");

            foreach (KeyValuePair<string, UserDataRecord> pair in result.Data)
            {
                Debug.Log(pair.Key + ": " + pair.Value.Value);
            }

            userData = result.Data;

            if (pCallbackSuccess != null)
            {
                pCallbackSuccess();
            }
        }, (error) =>
        {
            Debug.Log("OnGetPlayerDataError: " + error.ErrorMessage);
            if (pCallbackError != null)
            {
                pCallbackError();
            }
        });
    }

    public void SetData(Action pCallbackSuccess = null, Action pCallbackError = null)
    {
        // Only keys present in PlayerPrefs are sent, and UpdateUserData leaves server keys that
        // are not in the payload as they are.
        Dictionary<string, string> payload = new Dictionary<string, string>();

        if (PlayerPrefs.HasKey("Mall"))
        {
            payload.Add("Mall", PlayerPrefs.GetString("Mall"));
        }

        if (PlayerPrefs.HasKey("Mall_2"))
        {
            payload.Add("Mall_2", PlayerPrefs.GetString("Mall_2"));
        }

        if (PlayerPrefs.HasKey("Mall_3"))
        {
            payload.Add("Mall_3", PlayerPrefs.GetString("Mall_3"));
        }

        if (PlayerPrefs.HasKey("GeneralSettings"))
        {
            payload.Add("GeneralSettings", PlayerPrefs.GetString("GeneralSettings"));
        }

        // The local-time value is stored as a ToBinary long in string form, both in PlayerPrefs
        // and in the uploaded payload, so the local and server copies carry a save time.
        PlayerPrefs.SetString("Timestamp", DateTime.Now.ToBinary().ToString());

        payload.Add("Timestamp", DateTime.Now.ToBinary().ToString());

        UpdateUserDataRequest request = new UpdateUserDataRequest()
        {
            Data = payload
        };
        PlayFabClientAPI.UpdateUserData(request, (result) =>
        {
            Debug.Log("Successfully updated user data");

            // A successful write is followed by a read, so the caller's success callback runs only
            // after userData reflects the server.
            GetPlayerDataLight(pCallbackSuccess, pCallbackError);
        }, (error) =>
        {
            Debug.Log("OnUpdateUserDataError: " + error.ErrorMessage);
            if (pCallbackError != null)
            {
                pCallbackError();
            }
        });
    }

    private void Update()
    {
        if (printJSON0)
        {
        }

        if (printJSON1)
        {
        }

        if (printJSONShop0)
        {
        }

        if (printJSONShop1)
        {
        }

        if (printJSONCustom0)
        {
        }

        if (printJSONCustom1)
        {
        }
    }
    #endregion
}
