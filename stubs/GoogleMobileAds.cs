// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api) with its Vungle and AppLovin mediation adapters: no ad network; ads load at once and play at once.
using System;
using System.Collections.Generic;

// No network and no user: load failures, clicks and leaving the app never happen, so the events
// for them are there to subscribe to but are never raised.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            UnityEngine.Debug.Log("[Ads] initialized " + appId);
        }
    }

    // Test hook, not in the SDK: what the stand-in did, for tests to read.
    public static class AdsLog
    {
        public static List<string> shown;  // "interstitial" or "rewarded", one per ad played
        public static List<string> banner; // "requested", "loaded", "destroyed"

        // Set here rather than by initializers so that a test reset re-running this constructor
        // sets every field (the compiler drops initializers that only store default values).
        static AdsLog()
        {
            shown = new List<string>();
            banner = new List<string>();
        }
    }

    public class AdRequest
    {
        // Without an ad network the test devices and mediation extras have nowhere to go.
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddMediationExtras(MediationExtras extras) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public abstract class MediationExtras
    {
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdsLog.banner.Add("requested");
            AdsLog.banner.Add("loaded");
            UnityEngine.Debug.Log("[Ads] banner loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            AdsLog.banner.Add("destroyed");
            UnityEngine.Debug.Log("[Ads] banner destroyed");
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool loaded = false;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            AdsLog.shown.Add("interstitial");
            UnityEngine.Debug.Log("[Ads] interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            // Unloaded before OnAdClosed, whose handlers may load the next ad.
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        // Test hook, not in the SDK: the next video shown is closed before its reward (no
        // OnAdRewarded), then the switch turns itself off.
        public static bool closeNextBeforeReward;

        // Set here rather than by initializers so that a test reset re-running this constructor
        // sets every field (the compiler drops initializers that only store default values).
        static RewardBasedVideoAd()
        {
            instance = null;
            closeNextBeforeReward = false;
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool loaded = false;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            bool closedEarly = closeNextBeforeReward;
            closeNextBeforeReward = false;
            AdsLog.shown.Add("rewarded");
            UnityEngine.Debug.Log(closedEarly ? "[Ads] rewarded video shown, closed before reward" : "[Ads] rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (!closedEarly)
                OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            // Unloaded before OnAdClosed, whose handlers may load the next video.
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    // Placements only matter to the Vungle network, which is not here.
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public class AppLovin
    {
        public static void Initialize()
        {
            UnityEngine.Debug.Log("[Ads] AppLovin initialized");
        }
    }
}
