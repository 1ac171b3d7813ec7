using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GoogleMobileAds.Api;

public class AdsManager : SingletonPermanent<AdsManager>
{
    public delegate void UpdateActionBool(bool pActive);

    public static event UpdateActionBool AdsAvailable;

    [HideInInspector] public bool adsReady = false;
    public int maxProviderCount = 2;
    public ADPROVIDER adProvider = ADPROVIDER.UNITYADS;

    [Header("UNITYADS")]
    public string placementId = "rewardedVideo";

    [Header("Admob")]
    public bool testMode = true;
    public string testID = "ca-app-pub-3940256099942544/5224354917";
    public string appId = "YOUR_ADMOB_APP_ID";
    public string rewardedID = "YOUR_ADMOB_REWARDED_ID";

    public string appIdiOS = "YOUR_ADMOB_APP_ID_IOS";
    public string rewardedIDiOS = "YOUR_ADMOB_REWARDED_ID_IOS";


    public System.Action _callBackSuccess;
    public System.Action _callBackError;

    public bool isShowingAds = false;


    public bool unityTestMode = false;

    public RewardBasedVideoAd rewardBasedVideo;

    public void SetProvider(int pProvider)
    {
        pProvider = Mathf.Clamp(pProvider, 0, maxProviderCount);
        adProvider = (ADPROVIDER)pProvider;
        if(adProvider == ADPROVIDER.NONE)
        {
            adProvider = (ADPROVIDER)UnityEngine.Random.Range(1, maxProviderCount+1);
        }
    }

    private void Start()
    {
        InitAdmob();
    }

    void InitAdmob()
    {
        if (rewardBasedVideo == null)
        {
            // Initialize the Google Mobile Ads SDK.
#if UNITY_IOS
            MobileAds.Initialize(appIdiOS);
#else
            MobileAds.Initialize(appId);
#endif

            this.rewardBasedVideo = RewardBasedVideoAd.Instance;

            this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
            this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
            Init();
        }
    }

    public void CallAdsAvailable(bool pAvailable)
    {
        if(AdsAvailable!=null)
        {
            AdsAvailable(pAvailable);
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        adsReady = true;
        CallAdsAvailable(true);
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        adsReady = false;
        CallAdsAvailable(false);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        isShowingAds = false;

        if (_callBackSuccess != null && _callBackError != null)
        {
            _callBackError();
        }
        _callBackSuccess = null;
        _callBackError = null;

        if(SaveGameManager.instance!=null)
        {
            if(SaveGameManager.Instance.musicEnabled)
            {
                DarkTonic.MasterAudio.MasterAudio.UnmutePlaylist();
            }

            if (SaveGameManager.Instance.soundEnabled)
            {
                DarkTonic.MasterAudio.MasterAudio.UnmuteBus("SFX",true);
            }
        }

        RequestRewardedVideo();
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        RequestRewardedVideo();
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

        if (_callBackSuccess != null)
        {
            _callBackSuccess();

            _callBackSuccess = null;
            _callBackError = null;
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    public void RequestRewardedVideo()
    {
        adsReady = false;

        AdRequest request = new AdRequest.Builder().AddExtra("max_ad_content_rating", "G").Build();
        if (rewardBasedVideo != null)
        {
#if UNITY_IOS
            string adUnitId = testMode ? testID : rewardedIDiOS;
#else
            string adUnitId = testMode ? testID : rewardedID;
#endif
            rewardBasedVideo.LoadAd(request, adUnitId);
        }
        else
        {
            InitAdmob();
        }

        Debug.Log("ALEX RequestRewardedVid: " + (rewardBasedVideo == null));
    }

    public void Init()
    {
        InitAdmob();
        adsReady = false;
        RequestRewardedVideo();
    }

    public void ShowAd(System.Action pCallBackSuccess, System.Action pCallBackError)
    {
        _callBackSuccess = pCallBackSuccess;
        _callBackError = pCallBackError;



        if (rewardBasedVideo.IsLoaded())
        {
            isShowingAds = true;
            DarkTonic.MasterAudio.MasterAudio.MutePlaylist();
            DarkTonic.MasterAudio.MasterAudio.MuteBus("SFX");
            rewardBasedVideo.Show();
        }
        else if (_callBackError != null)
        {
            _callBackError();
        }
    }
}
