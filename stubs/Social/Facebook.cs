// Stand-in for the Facebook SDK (Facebook.Unity): log-in succeeds locally.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult { }

    public static class FB
    {
        class LoginResult : ILoginResult { }

        public static bool IsLoggedIn { get; private set; }

        static FB() { Engine.OnReset += () => IsLoggedIn = false; }

        public static void Init() { }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            // Logs in at once with no dialog; permissions are ignored.
            IsLoggedIn = true;
            if (callback != null) callback(new LoginResult());
        }
    }
}
