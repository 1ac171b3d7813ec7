/*
 * Runs the boosters popup: speed boosts, spinner, elevator burn and a special customer, paid for
 * either with a rewarded ad or with megaCash. The ad path starts in SetDoubleWarpButton. It shows
 * the global loading overlay and runs the LoadingButton coroutine, which polls AdsManager until a
 * video is loaded and ready and then shows it with SetTimeWarp as the reward callback.
 * AdsAvailable(false) or a timeout ends the poll through the shared breakFlag. The megaCash
 * buttons check the balance, deduct the cost, save, refresh the counters, start the booster, close
 * popups and log the spend; if the balance is short they open the shop instead. Update matches the
 * booster rows' overlays and time labels to the active boost factor every frame.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PopUpDoubleSpeed : MonoBehaviour
{
	public TextMeshProUGUI incomeText;

	public GameObject doubleButton;

	/// <summary>
	/// Handle of the running ad wait; a second press stops it before starting a new one.
	/// </summary>
	private Coroutine adloadingCoroutine;

	/// <summary>
	/// Ends the LoadingButton loop. A successful show, the timeout or AdsAvailable(false) sets it,
	/// and each new wait clears it.
	/// </summary>
	private bool breakFlag;

	/// <summary>
	/// Overlay objects that cover a booster row while a different boost is running.
	/// </summary>
	public GameObject disabledDouble;

	public GameObject disabledTriple;

	public GameObject disabled4X;

	/// <summary>
	/// Labels that mirror the speed icon's remaining-time text onto the rows that are blocked.
	/// </summary>
	public TextMeshProUGUI availableDouble;

	public TextMeshProUGUI availableTriple;

	public TextMeshProUGUI available4X;

	/// <summary>
	/// isEnabled on these items decides whether the triple and 4x rows get an overlay at all.
	/// </summary>
	public BoosterItem tripleSpeedItem;

	public BoosterItem quadSpeedItem;

	public GameObject[] superCashContainer;

	public ScrollRect scrollRect;

	private void OnEnable()
	{
		// The availability event is only handled while the popup is enabled.
		AdsManager.AdsAvailable += this.AdsAvailable;
	}

	private void OnDisable()
	{
		AdsManager.AdsAvailable -= this.AdsAvailable;
	}

	public void AdsAvailable(bool pAvailable)
	{
		if (!pAvailable)
		{
			// Once breakFlag is true, later failures are silent, so the notification appears at
			// most once until LoadingButton clears the flag.
			if (!this.breakFlag)
			{
				Singleton<NotificationManager>.Instance.MakeNotification("NoInternet");
			}
			this.breakFlag = true;
		}
	}

	public void ResetScrollPosition()
	{
		// In a ScrollRect, (0, 1) puts the content at its top-left.
		this.scrollRect.normalizedPosition = new Vector2(0f, 1f);
	}

	public void Start()
	{
		this.ResetScrollPosition();
	}

	public void Init()
	{
	}

	private void SetSignSpinner()
	{
		// PlayFab logging depends on this flag; the Unity Analytics event below is sent either way
		// with the same fields.
		if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
		{
			Dictionary<string, object> body = new Dictionary<string, object>
			{
				{
					"floorNumber",
					Singleton<FloorManager>.Instance.allFloors.Count
				},
				{
					"sessionCount",
					SingletonPermanent<GameManager>.Instance.sessionNumber
				},
				{
					"userSegment",
					SingletonPermanent<GameManager>.Instance.userSegment
				},
				{
					"buildID",
					SingletonPermanent<GameManager>.Instance.buildID
				},
				{
					"buildNumber",
					SingletonPermanent<GameManager>.Instance.buildNumber
				}
			};
			WriteClientPlayerEventRequest writeClientPlayerEventRequest = new WriteClientPlayerEventRequest
			{
				Body = body,
				EventName = "adWatched_spinner"
			};
			// Both PlayFab callbacks only write to the log, so a failed event write does not stop
			// the reward steps that follow.
			PlayFabClientAPI.WritePlayerEvent(writeClientPlayerEventRequest, delegate(WriteEventResponse result)
			{
				Debug.Log("Success");
			}, delegate(PlayFabError error)
			{
				Debug.LogError(error.GenerateErrorReport());
			});
		}
		Analytics.CustomEvent("adWatched_spinner", new Dictionary<string, object>
		{
			{
				"floorNumber",
				Singleton<FloorManager>.Instance.allFloors.Count
			},
			{
				"sessionCount",
				SingletonPermanent<GameManager>.Instance.sessionNumber
			},
			{
				"userSegment",
				SingletonPermanent<GameManager>.Instance.userSegment
			},
			{
				"buildID",
				SingletonPermanent<GameManager>.Instance.buildID
			},
			{
				"buildNumber",
				SingletonPermanent<GameManager>.Instance.buildNumber
			}
		});
		Singleton<SaveGameManager>.Instance.spinnerTimer.SetTime(true);
		Singleton<FloorManager>.Instance.CheckSignSpinner();
		Singleton<GuiManager>.Instance.RemovePopUps();
	}

	private void Update()
	{
		// Overlays show only while the BOOSTERTIME key exists in PlayerPrefs; without it all three
		// are hidden.
		if (PlayerPrefs.HasKey("BOOSTERTIME"))
		{
			// For factor 2 the double row is left open, and the triple and 4x rows show the
			// remaining time and are covered if their items are enabled. Factors 3 and 4 below
			// mirror this for their own rows.
			if (Singleton<SaveGameManager>.Instance.boosterTime.factor == 2)
			{
				this.availableTriple.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.available4X.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.disabledDouble.SetActive(false);
				if (this.tripleSpeedItem.isEnabled)
				{
					this.disabledTriple.SetActive(true);
				}
				if (this.quadSpeedItem.isEnabled)
				{
					this.disabled4X.SetActive(true);
				}
			}
			if (Singleton<SaveGameManager>.Instance.boosterTime.factor == 3)
			{
				this.availableDouble.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.available4X.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.disabledDouble.SetActive(true);
				this.disabledTriple.SetActive(false);
				if (this.quadSpeedItem.isEnabled)
				{
					this.disabled4X.SetActive(true);
				}
			}
			if (Singleton<SaveGameManager>.Instance.boosterTime.factor == 4)
			{
				this.availableDouble.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.availableTriple.text = Singleton<GuiManager>.Instance.speedIcon.timeText.text;
				this.disabledDouble.SetActive(true);
				if (this.tripleSpeedItem.isEnabled)
				{
					this.disabledTriple.SetActive(true);
				}
				this.disabled4X.SetActive(false);
			}
		}
		else
		{
			this.disabledDouble.SetActive(false);
			this.disabledTriple.SetActive(false);
			this.disabled4X.SetActive(false);
		}
	}

	/// <summary>
	/// Polls every 0.25 s for at most 15 s, which is up to 60 checks.
	/// </summary>
	private IEnumerator LoadingButton()
	{
		float timewaited = 0f;
		float timestep = 0.25f;
		float maxTime = 15f;
		this.breakFlag = false;
		// If an ad is already loaded and ready, it is shown at once with no polling.
		if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady)
		{
			Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
			SingletonPermanent<AdsManager>.Instance.ShowAd(this.SetTimeWarp, null);
		}
		else
		{
			// Otherwise a new video is requested and the loop waits for it, for breakFlag from
			// AdsAvailable, or for the timeout.
			SingletonPermanent<AdsManager>.Instance.RequestRewardedVideo();
			while (!this.breakFlag)
			{
				if (SingletonPermanent<AdsManager>.Instance.rewardBasedVideo.IsLoaded() && SingletonPermanent<AdsManager>.Instance.adsReady)
				{
					// The flag is set before showing, so the loop ends after this iteration's wait
					// instead of showing the ad again.
					this.breakFlag = true;
					SingletonPermanent<AdsManager>.Instance.ShowAd(this.SetTimeWarp, null);
					Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
				}
				yield return new WaitForSeconds(timestep);
				timewaited += timestep;
				if (timewaited >= maxTime)
				{
					this.breakFlag = true;
				}
			}
			// The overlay is hidden however the loop ended.
			Singleton<GuiManager>.Instance.loadingContainer.SetActive(false);
		}
	}

	public void SetDoubleWarpButton()
	{
		// Stops a previous wait so two coroutines never poll and show at once.
		if (this.adloadingCoroutine != null)
		{
			base.StopCoroutine(this.adloadingCoroutine);
		}
		Singleton<GuiManager>.Instance.loadingContainer.SetActive(true);
		this.adloadingCoroutine = base.StartCoroutine(this.LoadingButton());
	}

	public void SetTrippleWarpButton()
	{
	}

	public void ActivateElevatorBurn()
	{
		// Elevator burn costs 2 megaCash; the balance is saved before the booster is applied.
		if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 2)
		{
			Singleton<SaveGameManager>.Instance.generalSettings.megaCash -= 2;
			Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
			Singleton<FloorManager>.Instance.UpdateMegaCoins();
			Singleton<GuiManager>.Instance.UpdateCash();
			// Order matters: the timer is set and the elevator is flagged before
			// CalculateElevatorTime recomputes timing with the burn active.
			Singleton<SaveGameManager>.Instance.elevatorBurnTimer.SetTime(true);
			Singleton<FloorManager>.Instance.elevator.SetElevatorBurn(true);
			Singleton<FloorManager>.Instance.CalculateElevatorTime();
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<FloorManager>.Instance.LogSpendMegaCoins(2, "ELEVATOR");
		}
		else
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.ShopPopUp();
		}
	}

	public void SetSpinnerCoins()
	{
		// The spinner costs 1 megaCash and starts the same timer and check as the ad-paid spinner
		// path.
		if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 1)
		{
			Singleton<SaveGameManager>.Instance.generalSettings.megaCash--;
			Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
			Singleton<FloorManager>.Instance.UpdateMegaCoins();
			Singleton<GuiManager>.Instance.UpdateCash();
			Singleton<SaveGameManager>.Instance.spinnerTimer.SetTime(true);
			Singleton<FloorManager>.Instance.CheckSignSpinner();
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<FloorManager>.Instance.LogSpendMegaCoins(1, "SPINNER");
		}
		else
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.ShopPopUp();
		}
	}

	public void SetJoker()
	{
		// The joker costs 3 megaCash and spawns a special customer named "JOKER", then shows a
		// notification.
		if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 3)
		{
			Singleton<SaveGameManager>.Instance.generalSettings.megaCash -= 3;
			Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
			Singleton<FloorManager>.Instance.SpawnSpecialCustomer("JOKER");
			Singleton<FloorManager>.Instance.UpdateMegaCoins();
			Singleton<GuiManager>.Instance.UpdateCash();
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<FloorManager>.Instance.LogSpendMegaCoins(3, "JOKER");
			Singleton<NotificationManager>.Instance.MakeNotification("JokerBooster", null, true);
		}
		else
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.ShopPopUp();
		}
	}

	public void SetTimeWarpTripple()
	{
		if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 1)
		{
			Singleton<SaveGameManager>.Instance.generalSettings.megaCash--;
			Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
			Singleton<FloorManager>.Instance.UpdateMegaCoins();
			Singleton<GuiManager>.Instance.UpdateCash();
			// Paid triple speed passes (1, 3), SetTimeWarpMega passes (1, 4) and the ad reward
			// passes (5, 2).
			Singleton<SaveGameManager>.Instance.SetTimeWarpTime(1, 3);
			Singleton<FloorManager>.Instance.CheckTimeWarp();
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<FloorManager>.Instance.LogSpendMegaCoins(1, "TRIPLESPEED");
		}
		else
		{
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<GuiManager>.Instance.ShopPopUp();
		}
	}

	public void SetTimeWarpMega()
	{
		// 4x speed costs 2 megaCash.
		if (Singleton<SaveGameManager>.Instance.generalSettings.megaCash >= 2)
		{
			Singleton<SaveGameManager>.Instance.generalSettings.megaCash -= 2;
			Singleton<SaveGameManager>.Instance.SaveGeneralSettings();
			Singleton<FloorManager>.Instance.UpdateMegaCoins();
			Singleton<GuiManager>.Instance.UpdateCash();
			Singleton<SaveGameManager>.Instance.SetTimeWarpTime(1, 4);
			Singleton<FloorManager>.Instance.CheckTimeWarp();
			Singleton<GuiManager>.Instance.RemovePopUps();
			Singleton<FloorManager>.Instance.LogSpendMegaCoins(2, "4XSPEED");
		}
		else
		{
			Singleton<GuiManager>.Instance.ShopPopUp();
		}
	}

	/// <summary>
	/// Reward callback passed to ShowAd; it logs the ad view and then grants the boost.
	/// </summary>
	public void SetTimeWarp()
	{
		if (SingletonPermanent<PlayFabManager>.Instance.logEventToPlayFab)
		{
			Dictionary<string, object> body = new Dictionary<string, object>
			{
				{
					"floorNumber",
					Singleton<FloorManager>.Instance.allFloors.Count
				},
				{
					"sessionCount",
					SingletonPermanent<GameManager>.Instance.sessionNumber
				},
				{
					"userSegment",
					SingletonPermanent<GameManager>.Instance.userSegment
				},
				{
					"buildID",
					SingletonPermanent<GameManager>.Instance.buildID
				},
				{
					"buildNumber",
					SingletonPermanent<GameManager>.Instance.buildNumber
				}
			};
			WriteClientPlayerEventRequest writeClientPlayerEventRequest = new WriteClientPlayerEventRequest
			{
				Body = body,
				EventName = "adWatched_speed"
			};
			PlayFabClientAPI.WritePlayerEvent(writeClientPlayerEventRequest, delegate(WriteEventResponse result)
			{
				Debug.Log("Success");
			}, delegate(PlayFabError error)
			{
				Debug.LogError(error.GenerateErrorReport());
			});
		}
		Analytics.CustomEvent("adWatched_speed", new Dictionary<string, object>
		{
			{
				"floorNumber",
				Singleton<FloorManager>.Instance.allFloors.Count
			},
			{
				"sessionCount",
				SingletonPermanent<GameManager>.Instance.sessionNumber
			},
			{
				"userSegment",
				SingletonPermanent<GameManager>.Instance.userSegment
			},
			{
				"buildID",
				SingletonPermanent<GameManager>.Instance.buildID
			},
			{
				"buildNumber",
				SingletonPermanent<GameManager>.Instance.buildNumber
			}
		});
		// The ad reward passes 5 and 2, against 1 and 3 or 1 and 4 for the megaCash speed boosts.
		Singleton<SaveGameManager>.Instance.SetTimeWarpTime(5, 2);
		Singleton<FloorManager>.Instance.CheckTimeWarp();
		Singleton<GuiManager>.Instance.RemovePopUps();
	}
}
