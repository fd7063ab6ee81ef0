// Stand-in for AdColony (AdColony.Ads): a requested interstitial arrives at once and closes when shown, unless a test says the request fails.
using System;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationAll }

    public class AppOptions
    {
        public string UserId;
        public AdOrientationType AdOrientation;
    }

    public class AdOptions { }

    public class InterstitialAd
    {
        public string ZoneId;
    }

    public static class Ads
    {
        public static bool TestFail;

        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action OnRequestInterstitialFailed;
        public static event Action<InterstitialAd> OnClosed;

        static Ads() { Engine.OnReset += () => { TestFail = false; OnRequestInterstitial = OnClosed = null; OnRequestInterstitialFailed = null; }; }

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds) { }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (TestFail) OnRequestInterstitialFailed?.Invoke();
            else OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
        }

        public static void ShowAd(InterstitialAd ad) { OnClosed?.Invoke(ad); }
    }
}
