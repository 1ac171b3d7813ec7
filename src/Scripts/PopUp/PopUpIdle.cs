using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using I2.Loc;
using Facebook.Unity;
using GoogleMobileAds.Api;
#if !UNITY_EDITOR && UNITY_ANDROID
using UnityEngine.Android;
#endif
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class PopUpIdle : MonoBehaviour
{

    public TextMeshProUGUI idleCashText, timeText, bonusText, totalText, totalTextDouble, doubleButtonText, tripleButtonText, collectText;
    public BigMoney _idleBigMoney;
    public BigMoney _doubleBigMoney;
    public BigMoney _tripleBigMoney;
    public GameObject normalPopUp, doublePopUp, doubleButton, doubleButtonLoad;

    private Coroutine adloadingCoroutine;

    private bool triple = false;

    public GameObject megaTripleButton;
    bool breakFlag = false;

    private void OnEnable(){
        AdsManager.AdsAvailable += AdsAvailable;
    }

    private void OnDisable(){
        AdsManager.AdsAvailable -= AdsAvailable;
    }

    public void AdsAvailable(bool pAvailable){
        if (!pAvailable){
            if(!breakFlag){
                Singleton<NotificationManager>.Instance.MakeNotification("NoInternet");
            }
            breakFlag = true;
        }
    }

    public void InitPopUp(string pTime, string pIdle, string pBonus, string pTotal, string pDouble, BigMoney pIdleBigMoney, BigMoney pDoubleBigMoney)
    {
        string idleCashString = LocalizationManager.GetTranslation("IDLECASHEARNED");
        string timeOfflineString = LocalizationManager.GetTranslation("TIMEOFFLINE");
        string speedBonusString = LocalizationManager.GetTranslation("SPEEDBONUS");
        string totalString = LocalizationManager.GetTranslation("TOTAL");
        string multiplyString = LocalizationManager.GetTranslation("MULTIPLY");

        idleCashText.text = idleCashString + " <b>" + pIdle;
        timeText.text = timeOfflineString + " <b>" + pTime;
        bonusText.text = speedBonusString + " <b>" + pBonus;
        totalText.text = totalString + "<br>" + pTotal;
        totalTextDouble.text = totalString + "<br>" + pDouble;
        doubleButtonText.text = multiplyString + "\nx" + Singleton<ValueLibrary>.Instance.mallLibrary.idleCashMultiplier;
        tripleButtonText.text = multiplyString + "\nx" + Singleton<ValueLibrary>.Instance.mallLibrary.idleCashMultiplier*2;
        _idleBigMoney = pIdleBigMoney;
        _doubleBigMoney = pDoubleBigMoney;
        _tripleBigMoney = new BigMoney();
        _tripleBigMoney.CreateFromString(_doubleBigMoney.GetString());
        _tripleBigMoney.Multiply(2);
        normalPopUp.SetActive(true);
        doublePopUp.SetActive(false);
        doubleButtonLoad.SetActive(false);
        doubleButton.SetActive(true);
        megaTripleButton.SetActive(false);
    }

    IEnumerator LoadingButton(){
        float timewaited = 0f;
        float timestep = 0.25f;
        float maxTime = 15;
        breakFlag = false;
        if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady){
            Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
            SingletonPermanent<AdsManager>.Instance.ShowAd(VideoSuccess, VideoError);
        } else {
            SingletonPermanent<AdsManager>.Instance.RequestRewardedVideo();
            while (!breakFlag){
                if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady)
                {
                    breakFlag = true;
                    SingletonPermanent<AdsManager>.Instance.ShowAd(VideoSuccess, VideoError);
                    Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
                }
                yield return new WaitForSeconds(timestep);
                timewaited += timestep;
                if (timewaited >= maxTime)
                {
                    breakFlag = true;
                }
            }
            Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
        }
    }

    public void Collect(){
        Singleton<FloorManager>.Instance.EarnMoney(_idleBigMoney);
        Singleton<GuiManager>.Instance.UpdateCash();
        Singleton<GuiManager>.Instance.RemovePopUps();
        MasterAudio.PlaySound("BonusCoins");
    }

    public void CollectTriple(){
        if(Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 5){
            Singleton<SaveGameManager>.Instance.generalSettings.megaCash = Singleton<SaveGameManager>.Instance.generalSettings.megaCash-5;
            Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
            Singleton<FloorManager>.Instance.UpdateMegaCoins();
            Singleton<GuiManager>.Instance.UpdateCash();
            totalTextDouble.text = "<size=35>Total<size=55><br><sprite=0>"+_tripleBigMoney.GetNumberString(false);
            triple = true;
            collectText.text = "Awesome,<br> you multiplied your\nIdle Cash x" + Singleton<ValueLibrary>.Instance.mallLibrary.idleCashMultiplier * 2 + "!";
            normalPopUp.SetActive(false);
            doublePopUp.SetActive(true);
        }
    }

    public void CollectDouble(){
        if (adloadingCoroutine != null)
            StopCoroutine(adloadingCoroutine);
        Singleton<GuiManager>.Instance.loadingContainer.SetActive(true);
        adloadingCoroutine = StartCoroutine(LoadingButton());
    }

    private void VideoSuccess()
    {
        if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab){
            WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest();
            request.Body = new Dictionary<string, object>(){
                            {"floorNumber", Singleton<FloorManager>.Instance.allFloors.Count},
                            {"sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber},
                            {"userSegment", SingletonPermanent<GameManager>.Instance.userSegment},
                            {"buildID", SingletonPermanent<GameManager>.Instance.buildID},
                            {"buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber},
            };
            request.EventName = "adWatched_idle";
            PlayFabClientAPI.WritePlayerEvent(request, result =>
            {
                print("Success");
            }, error =>
            {
                Debug.LogError(error.GenerateErrorReport());
            });
        }
		UnityEngine.Analytics.Analytics.CustomEvent("adWatched_idle", new Dictionary<string, object>
			{
				{"floorNumber", Singleton<FloorManager>.Instance.allFloors.Count},
				{"sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber},
				{"userSegment", SingletonPermanent<GameManager>.Instance.userSegment},
				{"buildID", SingletonPermanent<GameManager>.Instance.buildID},
				{"buildNumber", SingletonPermanent<GameManager>.Instance.buildNumber}
			});
		normalPopUp.SetActive(false);
        doublePopUp.SetActive(true);
    }

    public void ReturnDouble(){
        Singleton<FloorManager>.Instance.EarnMoney(_doubleBigMoney);
        if (triple){
            Singleton<FloorManager>.Instance.EarnMoney(_doubleBigMoney);
            triple = false;
        }
        Singleton<GuiManager>.Instance.UpdateCash();
        Singleton<GuiManager>.Instance.RemovePopUps();
        MasterAudio.PlaySound("BonusCoins");
    }

    private void VideoError()
    {
        Singleton<FloorManager>.Instance.EarnMoney(_idleBigMoney);
        Singleton<GuiManager>.Instance.UpdateCash();
        Singleton<GuiManager>.Instance.RemovePopUps();
        MasterAudio.PlaySound("BonusCoins");
    }
}
