// Stand-in for the Vungle SDK: initialises at once; an ad is available and plays to the end unless a test says it fails.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public static bool TestFail;
    static bool initialized;

    public static event Action onInitializeEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string> onAdStartedEvent;

    static Vungle()
    {
        Engine.OnReset += () =>
        {
            TestFail = initialized = false;
            onInitializeEvent = null;
            onAdFinishedEvent = null;
            onAdStartedEvent = null;
        };
    }

    public static void init(string appId, string[] placements)
    {
        initialized = true;
        onInitializeEvent?.Invoke();
    }

    public static bool isAdvertAvailable(string placementID) { return initialized; }

    /// <summary>
    /// In this stub the ad starts and finishes synchronously, inside this call, and the options are
    /// ignored. Vungle reports the start and the finish later, as the ad plays.
    /// </summary>
    public static void playAd(Dictionary<string, object> options, string placementID)
    {
        onAdStartedEvent?.Invoke(placementID);
        onAdFinishedEvent?.Invoke(placementID, new AdFinishedEventArgs { IsCompletedView = !TestFail });
    }
}
