// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; a shown ad finishes unless a test says it fails.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool TestFail;
        static bool initialized;

        static Advertisement() { Engine.OnReset += () => TestFail = initialized = false; }

        public static void Initialize(string gameId) { initialized = true; }

        public static bool IsReady() { return initialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(TestFail ? ShowResult.Failed : ShowResult.Finished);
        }
    }
}
