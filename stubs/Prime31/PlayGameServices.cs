// Stand-in for the Prime31 Play Game Services plug-in: signs in a local player (env PLAY_GAMES_PLAYER_ID) and records scores and boards shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using PnixCommon;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope { AllTime }

    public class GPGScore { public long rank; public long value; }

    public class GPGPlayerInfo { public string playerId; }

    public static class PlayGameServices
    {
        public static readonly List<KeyValuePair<string, long>> SubmittedScores = new List<KeyValuePair<string, long>>();
        public static readonly List<string> Shown = new List<string>();
        static bool signedIn;

        static PlayGameServices() { Engine.OnReset += () => { signedIn = false; SubmittedScores.Clear(); Shown.Clear(); }; }

        static string PlayerId { get { return Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER_ID") ?? "local-player"; } }

        /// <summary>
        /// Does nothing in this stub, so the plug-in's debug logging is never switched on.
        /// </summary>
        public static void enableDebugLog(bool shouldEnable) { }

        public static void authenticate()
        {
            // Sign-in always succeeds on a later frame here, and the authentication failure event
            // is never raised.
            StubRunner.Later(() => { signedIn = true; GPGManager.Authenticated(PlayerId); });
        }

        public static bool isSignedIn() { return signedIn; }

        public static GPGPlayerInfo getLocalPlayerInfo() { return signedIn ? new GPGPlayerInfo { playerId = PlayerId } : null; }

        public static void submitScore(string leaderboardId, long score, string scoreTag = "")
        {
            // Only appended to SubmittedScores: scoreTag is ignored, no sign-in is checked and
            // nothing is sent to Google Play Games.
            SubmittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
        }

        // The player's best submitted score, rank 1 once there is one (rank 0: none yet).
        public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial)
        {
            StubRunner.Later(() =>
            {
                if (!signedIn) { GPGManager.ScoreFailed(leaderboardId, "not signed in"); return; }
                GPGScore s = new GPGScore();
                foreach (KeyValuePair<string, long> p in SubmittedScores)
                    if (p.Key == leaderboardId) { s.rank = 1; s.value = Math.Max(s.value, p.Value); }
                GPGManager.ScoreLoaded(s);
            });
        }

        /// <summary>
        /// Only records the request; unlike the plug-in, no Play Games leaderboard screen opens.
        /// </summary>
        public static void showLeaderboards() { Shown.Add("leaderboards"); }

        public static void showAchievements() { Shown.Add("achievements"); }
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
        public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;

        static GPGManager()
        {
            Engine.OnReset += () =>
            {
                authenticationSucceededEvent = null;
                loadCurrentPlayerLeaderboardScoreSucceededEvent = null;
                loadCurrentPlayerLeaderboardScoreFailedEvent = null;
            };
        }

        internal static void Authenticated(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
        internal static void ScoreLoaded(GPGScore score) { loadCurrentPlayerLeaderboardScoreSucceededEvent?.Invoke(score); }
        internal static void ScoreFailed(string leaderboardId, string error) { loadCurrentPlayerLeaderboardScoreFailedEvent?.Invoke(leaderboardId, error); }
    }
}
