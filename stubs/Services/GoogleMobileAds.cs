// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once and are watched to their end when shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Empty here, while the SDK starts its ad services in this call.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    // What both kinds of ad share: an ad loads at once and, shown, is watched to its end and must load again.
    public abstract class FullScreenAd
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The request is ignored and the load completes inside this call, so OnAdLoaded fires
        /// before LoadAd returns and no load failure is ever raised; the SDK loads asynchronously
        /// and can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected bool Watch(string kind, Action whileOpen)
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Debug.Log("ad: show " + kind);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            whileOpen?.Invoke();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public sealed class RewardedAd : FullScreenAd
    {
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (!Watch("rewarded", () => OnUserEarnedReward?.Invoke(this, new Reward())))
            {
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "ad not loaded" });
            }
        }
    }

    public sealed class InterstitialAd : FullScreenAd
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            Watch("interstitial", null);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
