/*
 * Drives the settings pop-up. Some button handlers hand off to other managers (purchase restore,
 * save, load and language pop-ups, leaderboards), while others act directly (opening a page,
 * sharing, the feedback email). Each of the music, sound and notification toggles flips a flag on
 * SaveGameManager, refreshes its on/off objects through its Update method, then persists settings.
 * Init must run when the pop-up is shown so those objects match the stored flags and the save and
 * load controls appear only for a logged-in PlayFab client.
 */
#undef UNITY_ANALYTICS
using UnityEngine;
using System;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using UnityEngine.Analytics;
using I2.Loc;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class PopUpSettings : Singleton<PopUpSettings>
{
	public TextMeshProUGUI buildText;
	public GameObject musicOn;
	public GameObject musicOff;
	public GameObject soundOn;
	public GameObject soundOff;
	public GameObject notificationsOn;
	public GameObject notificationsOff;

	public GameObject loadingContainer;
	public GameObject loadButton;
	public GameObject saveButton;
	public TextMeshProUGUI saveDate;

	public List<GameObject> appleButtons;
	public List<GameObject> androidButtons;

	public void RestorePurchases()
	{
		SingletonPermanent<PurchaseManager>.Instance.RestorePurchases();
	}

	/// <summary>
	/// Without a logged-in PlayFab client the tap does nothing; otherwise open pop-ups are cleared
	/// before the save pop-up opens.
	/// </summary>
	public void SaveGame()
	{
		if (PlayFabClientAPI.IsClientLoggedIn())
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.SavePopUp();
		}
	}

	public void LoadGame()
	{
		if (PlayFabClientAPI.IsClientLoggedIn())
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.LoadPopUp();
		}
	}

	public void Language()
	{
		Singleton<GuiManager>.Instance.RemovePopUps();
		Singleton<GuiManager>.Instance.LanguagesPopUp();
	}

	public void Facebook()
	{
		Application.OpenURL("fb://page/000000000000000");
	}
	public void ShowLeaderboards()
	{
		SingletonPermanent<GooglePlayManager>.Instance.ShowLeaderboardGeneral();
	}

	public void Share()
	{
		// The PlayFab event is written only when the manager's logging flag is set, while the
		// Analytics event below is always sent; both carry the same five fields, with money passed
		// as its formatted number string.
		if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab == true)
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData["userSegment"] = SingletonPermanent<GameManager>.Instance.userSegment;
			eventData["floorNumber"] = Singleton<FloorManager>.Instance.allFloors.Count;
			eventData["sessionCount"] = SingletonPermanent<GameManager>.Instance.sessionNumber;
			eventData["mallNumber"] = SingletonPermanent<GameManager>.Instance.currentMall;
			eventData["currentMoney"] = Singleton<FloorManager>.Instance.currentMoney.GetNumberString();
			// The result is only logged; the share sheet below opens without waiting for this
			// asynchronous call.
			PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest()
			{
				Body = eventData,
				EventName = "share_link"
			}, (result) =>
			{
				Debug.Log("Success");
			},
				(error) => { Debug.LogError(error.GenerateErrorReport()); }
			);
		}
		Analytics.CustomEvent("share_link", new Dictionary<string, object>
		{
			{ "userSegment", SingletonPermanent<GameManager>.Instance.userSegment },
			{ "floorNumber", Singleton<FloorManager>.Instance.allFloors.Count },
			{ "sessionCount", SingletonPermanent<GameManager>.Instance.sessionNumber },
			{ "mallNumber", SingletonPermanent<GameManager>.Instance.currentMall },
			{ "currentMoney", Singleton<FloorManager>.Instance.currentMoney.GetNumberString() }
		});

		string subject = "Idle Shop Empire";
		string body = $"Check out Idle Shop Empire for Android: https://play.google.com/store/apps/details?id=de.cynera.buymore";


		// Builds an Android ACTION_SEND text/plain intent with subject and text extras, wraps it
		// in a chooser titled "Share Via" and starts it from the current Unity activity.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", chooser);
	}

	public void FeedBackButton()
	{
		SendEmail();
	}

	/// <summary>
	/// The body carries the same build, user ID and segment string that Init shows in buildText.
	/// </summary>
	void SendEmail()
	{
		string email = "support@studio.example";
		string subject = MyEscapeURL("Buy More! Contact");
		string body = MyEscapeURL(SingletonPermanent<GameManager>.Instance.buildID + " ID: " + SingletonPermanent<GameManager>.Instance.userID + "-" + SingletonPermanent<GameManager>.Instance.userSegment);
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	/// <summary>
	/// The flag flips first so UpdateMusicButton reads the new value, and SaveSettings runs last to
	/// store it.
	/// </summary>
	public void ToggleMusic()
	{
		Singleton<SaveGameManager>.Instance.musicEnabled = !Singleton<SaveGameManager>.Instance.musicEnabled;
		UpdateMusicButton();
		Singleton<SaveGameManager>.Instance.SaveSettings();
	}

	/// <summary>
	/// Applies the flag to the MasterAudio playlist and leaves exactly one indicator active; Init
	/// calls it to restore state.
	/// </summary>
	public void UpdateMusicButton()
	{
		if (Singleton<SaveGameManager>.Instance.musicEnabled)
		{
			MasterAudio.UnmutePlaylist();
			musicOn.SetActive(true);
			musicOff.SetActive(false);
		}
		else
		{
			MasterAudio.MutePlaylist();
			musicOn.SetActive(false);
			musicOff.SetActive(true);
		}
	}

	public void ToggleSound()
	{
		Singleton<SaveGameManager>.Instance.soundEnabled = !Singleton<SaveGameManager>.Instance.soundEnabled;
		UpdateSoundButton();
		Singleton<SaveGameManager>.Instance.SaveSettings();
	}

	public void UpdateSoundButton()
	{
		if (Singleton<SaveGameManager>.Instance.soundEnabled)
		{
			MasterAudio.UnmuteBus("SFX", true);
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		else
		{
			MasterAudio.MuteBus("SFX");
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}
	}

	public void ToggleNotifications()
	{
		Singleton<SaveGameManager>.Instance.notificationsEnabled = !Singleton<SaveGameManager>.Instance.notificationsEnabled;
		UpdateNotificationsButton();
		Singleton<SaveGameManager>.Instance.SaveSettings();
	}

	/// <summary>
	/// Only the indicator objects follow this flag; nothing is scheduled or cancelled here.
	/// </summary>
	public void UpdateNotificationsButton()
	{
		if (Singleton<SaveGameManager>.Instance.notificationsEnabled)
		{
			notificationsOn.SetActive(true);
			notificationsOff.SetActive(false);
		}
		else
		{
			notificationsOn.SetActive(false);
			notificationsOff.SetActive(true);
		}
	}

	public void Init()
	{
		buildText.text = SingletonPermanent<GameManager>.Instance.buildID + " ID: " + SingletonPermanent<GameManager>.Instance.userID + "-" + SingletonPermanent<GameManager>.Instance.userSegment;
		UpdateMusicButton();
		UpdateSoundButton();
		UpdateNotificationsButton();

		if (PlayFabClientAPI.IsClientLoggedIn())
		{
			saveButton.SetActive(true);
			// Load and the save date appear only if user data holds GeneralSettings; the date
			// comes from the Timestamp entry, parsed as a long and decoded with
			// DateTime.FromBinary, so it must be stored in ToBinary form.
			if (SingletonPermanent<PlayFabManager>.Instance.userData.ContainsKey("GeneralSettings"))
			{
				Debug.Log("AJKLALSKDLKSAJJDLADJ");
				long timestamp = Convert.ToInt64(SingletonPermanent<PlayFabManager>.Instance.userData["Timestamp"].Value);
				DateTime dateTime = DateTime.FromBinary(timestamp);
				saveDate.text = dateTime.ToString();
				loadButton.SetActive(true);
			}
			else
			{
				loadButton.SetActive(false);
			}
		}
		else
		{
			saveButton.SetActive(false);
			loadButton.SetActive(false);
		}



		// Every Android button is shown and every Apple button hidden, whatever the running
		// platform.
		foreach (GameObject go in androidButtons)
		{
			go.SetActive(true);
		}

		foreach (GameObject go in appleButtons)
		{
			go.SetActive(false);
		}
	}
}
