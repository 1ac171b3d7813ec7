// Stand-in for the Google Mobile Ads (AdMob) plug-in, the ad service: plain. LoadAd answers on the next frame with
// OnAdLoaded, or with OnAdFailedToLoad while the public static FailLoads is on (env IDLESHOP_ADS_FAIL=1, read again on
// Engine.OnReset); Show plays a loaded ad at once: OnAdOpening, OnAdStarted, OnAdRewarded and OnAdClosed, after which
// a new load is needed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        /// <summary>
        /// Empty here; the real call starts the Mobile Ads SDK for this app ID.
        /// </summary>
        public static void Initialize(string pAppId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The extra is dropped here, while the real builder adds it to the request.
            /// </summary>
            public Builder AddExtra(string pKey, string pValue)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static bool FailLoads;
        private static RewardBasedVideoAd instance;
        private static LaterAnswers answers = new LaterAnswers();

        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
#pragma warning disable CS0067 // never raised: the stand-in's ads never leave the app
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        static RewardBasedVideoAd()
        {
            FailLoads = Environment.GetEnvironmentVariable("IDLESHOP_ADS_FAIL") == "1";
            Engine.OnReset += () =>
            {
                FailLoads = Environment.GetEnvironmentVariable("IDLESHOP_ADS_FAIL") == "1";
                instance = null;
            };
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        /// <summary>
        /// No request goes out here: the request and the ad unit ID are ignored, and the answer is
        /// queued on answers.
        /// </summary>
        public void LoadAd(AdRequest pRequest, string pAdUnitId)
        {
            answers.Add(() =>
            {
                if (FailLoads)
                {
                    loaded = false;
                    if (OnAdFailedToLoad != null)
                    {
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill: the ad network has no ad to show" });
                    }
                    return;
                }
                loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Ad] shown");
            }
            Raise(OnAdOpening);
            Raise(OnAdStarted);
            if (OnAdRewarded != null)
            {
                // A fixed reward here, whereas the real one carries the type and amount set for
                // the ad unit.
                OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
            }
            Raise(OnAdClosed);
        }

        private void Raise(EventHandler<EventArgs> pEvent)
        {
            if (pEvent != null)
            {
                pEvent(this, EventArgs.Empty);
            }
        }
    }
}
