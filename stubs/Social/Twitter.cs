// Stand-in for TwitterKit (TwitterKit.Unity): log-in gives a local session and a composed tweet is recorded, unless a test says they fail.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class AuthToken
    {
        public string token;
        public string secret;
    }

    public class TwitterSession
    {
        public long id;
        public AuthToken authToken;
    }

    public class ApiError
    {
        public string message;
    }

    public static class Twitter
    {
        public static bool TestFail;
        public static readonly List<string> Tweets = new List<string>();

        public static TwitterSession Session { get; private set; }

        static Twitter() { Engine.OnReset += () => { TestFail = false; Session = null; Tweets.Clear(); }; }

        public static void Init() { }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (TestFail) { failureCallback(new ApiError { message = "log-in refused" }); return; }
            Session = new TwitterSession { id = 1, authToken = new AuthToken { token = "local-token", secret = "local-secret" } };
            successCallback(Session);
        }

        public static void LogOut() { Session = null; }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            if (TestFail || session == null) { failureCallback(new ApiError { message = "tweet refused" }); return; }
            // Records the text instead of opening the composer: imageUri is ignored, hashtags are
            // joined with no separator and cancelCallback is never called.
            Tweets.Add(text + (hashtags == null ? "" : string.Concat(hashtags)));
            successCallback(Tweets.Count.ToString());
        }
    }
}
