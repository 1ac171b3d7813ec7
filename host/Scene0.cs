// The start: scene 0, the intro (splash, privacy consent, login) and the managers that are kept across scenes.
using System;
using System.IO;
using UnityEngine;

public static class Scene0
{
    public static void Build()
    {
        BuildManagers();

        // Splash: the studio's logo for two seconds, then the game's logo with the login (IntroManager.Start).
        IntroManager tIntro = SceneKit.Make<IntroManager>("IntroManager");

        Canvas tSplash = SceneKit.Make<Canvas>("SplashCanvas", null, true);
        SceneKit.Text(tSplash.transform, "Studio", "CyneRa Games presents");
        tIntro.cyneRaCanvas = tSplash;

        Canvas tLogo = SceneKit.Make<Canvas>("LogoCanvas", null, true);
        SceneKit.Text(tLogo.transform, "Title", "Idle Shop Empire");
        tIntro.buildText = (TMPro.TextMeshProUGUI)SceneKit.Text(tLogo.transform, "BuildText");
        tIntro.logoCanvas = tLogo;

        // Waiting for the server, or "unable to connect" with Retry.
        LoginManager tLogin = SceneKit.Make<LoginManager>("LoginManager", tLogo.transform);
        tLogin.loadingContainer = SceneKit.Make("Loading", tLogin.transform);
        SceneKit.Text(tLogin.loadingContainer.transform, "Text", "Connecting...");
        tLogin.loadingThing = SceneKit.Make("LoadingThing", tLogin.loadingContainer.transform);
        tLogin.unableContainer = SceneKit.Make("Unable", tLogin.transform);
        SceneKit.Text(tLogin.unableContainer.transform, "Text", "Unable to connect to the server. Please check your internet connection.");
        SceneKit.Button(tLogin.unableContainer.transform, tLogin.Retry, "Retry");

        // The privacy consent of the first start.
        GameObject tPrivacy = SceneKit.Make("Privacy", tLogo.transform);
        SceneKit.Text(tPrivacy.transform, "Title", "Your privacy");
        SceneKit.Text(tPrivacy.transform, "Text", "We use your device's id to keep your game on our server, and show ads. Please read our privacy policy and accept it to play.");
        SceneKit.Button(tPrivacy.transform, tIntro.OpenPrivacyLink, "Privacy policy");
        SceneKit.Button(tPrivacy.transform, tIntro.AcceptAndContinue, "Accept and continue");
        SceneKit.Button(tPrivacy.transform, tIntro.Decline, "Decline");
        tPrivacy.SetActive(false);
        tIntro.privacyContainer = tPrivacy;
    }

    // The managers kept across scenes (each keeps itself with DontDestroyOnLoad), each on its own root.
    static void BuildManagers()
    {
        SceneKit.Make<GameManager>("GameManager");

        PlayFabManager tPlayFab = SceneKit.Make<PlayFabManager>("PlayFabManager");
        ApplyTitleData(tPlayFab);

        SceneKit.Make<AdsManager>("AdsManager");
        SceneKit.Make<PurchaseManager>("PurchaseManager");
        SceneKit.Make<GooglePlayManager>("GooglePlayManager");
        SceneKit.Make<FBManager>("FBManager");
    }

    // The values the scene holds for the server's title data (used when the login fails and the cached data is used):
    // segment 0 of the title data file that the server stand-in serves.
    static void ApplyTitleData(PlayFabManager pPlayFab)
    {
        string tFile = Path.Combine(AppContext.BaseDirectory, "Data", "TitleData.json");
        if (!File.Exists(tFile))
        {
            return;
        }
        TitleDataFile tData = JsonUtility.FromJson<TitleDataFile>(File.ReadAllText(tFile));
        if (tData == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(tData.BuyMoreTitleData_0))
        {
            JsonUtility.FromJsonOverwrite(tData.BuyMoreTitleData_0, pPlayFab.buyMoreTitleData);
        }
        if (!string.IsNullOrEmpty(tData.ShopTitleData_0))
        {
            JsonUtility.FromJsonOverwrite(tData.ShopTitleData_0, pPlayFab.shopTitleData);
        }
        if (!string.IsNullOrEmpty(tData.CustomData_0))
        {
            JsonUtility.FromJsonOverwrite(tData.CustomData_0, pPlayFab.customData);
        }
    }

    [Serializable]
    class TitleDataFile
    {
        public string BuyMoreTitleData_0;
        public string ShopTitleData_0;
        public string CustomData_0;
    }
}
