// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ads load at once; a shown interstitial closes on the next frame; shows are recorded.
using System;
using UnityEngine;
using PnixCommon;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top }

    public class BannerView
    {
        public static bool Visible;
        static BannerView() { Engine.OnReset += () => Visible = false; }
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { Visible = true; }
        public void Show() { Visible = true; }
        public void Hide() { Visible = false; }
        public void Destroy() { Visible = false; }
    }

    public class InterstitialAd
    {
        public static int Shown;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        static InterstitialAd() { Engine.OnReset += () => Shown = 0; }

        public InterstitialAd(string adUnitId) { }

        /// <summary>
        /// Loads at once in this stub, with no network request and no load event.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// In this stub the ad closes by itself one frame later, through StubRunner, and no user
        /// input is needed. Google Mobile Ads keeps a shown interstitial open until the user closes
        /// it.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Shown++;
            StubRunner.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { loaded = false; }
    }
}
