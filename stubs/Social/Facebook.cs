// Stand-in for the Facebook SDK (Facebook.Unity): log-in succeeds locally unless a test says it fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult { }

    public static class FB
    {
        class LoginResult : ILoginResult { }

        public static bool TestFail;

        public static bool IsLoggedIn { get; private set; }

        static FB() { Engine.OnReset += () => TestFail = IsLoggedIn = false; }

        public static void Init() { }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            IsLoggedIn = !TestFail;
            if (callback != null) callback(new LoginResult());
        }
    }
}
