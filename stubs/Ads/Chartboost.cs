// Stand-in for Chartboost (ChartboostSDK): a rewarded video displays, completes and closes at once unless a test says it fails.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError { NoAdFound }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public class Chartboost
    {
        public static bool TestFail;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;

        static Chartboost()
        {
            Engine.OnReset += () =>
            {
                TestFail = false;
                didFailToLoadRewardedVideo = null;
                didCompleteRewardedVideo = null;
                didCloseRewardedVideo = didDisplayRewardedVideo = null;
            };
        }

        public static Chartboost CreateWithAppId(string appId, string appSignature) { return new Chartboost(); }

        /// <summary>
        /// Shows nothing and raises no event in this stub. Chartboost shows an interstitial for the
        /// location.
        /// </summary>
        public static void showInterstitial(CBLocation location) { }

        /// <summary>
        /// In this stub the display, completion (reward 1) and close callbacks all fire
        /// synchronously, inside this call. Chartboost raises them later, as the video plays and is
        /// closed.
        /// </summary>
        public static void showRewardedVideo(CBLocation location)
        {
            if (TestFail) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); return; }
            didDisplayRewardedVideo?.Invoke(location);
            didCompleteRewardedVideo?.Invoke(location, 1);
            didCloseRewardedVideo?.Invoke(location);
        }
    }
}
