// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): Play Games services are not on this platform, so sign-in fails and reports are refused.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform s_instance;
        private static PlayGamesClientConfiguration s_configuration = PlayGamesClientConfiguration.DefaultConfiguration;

        public static bool DebugLogEnabled;

        private readonly ILocalUser user;
        private readonly PlayGamesClientConfiguration configuration;

        internal PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new UnavailableLocalUser();   // Play Games services are not on this platform: never signed in
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new PlayGamesPlatform(s_configuration);
                return s_instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (s_instance != null)
            {
                Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            s_configuration = configuration;
        }

        // makes Play Games the platform behind UnityEngine.Social
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // no one signs in here, so there is never an id token
        public string GetIdToken()
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform.GetIdToken: not signed in");
            return null;
        }

        public void SignOut()
        {
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform.ReportProgress refused: not signed in");
            if (callback != null)
                callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform.ReportScore refused: not signed in");
            if (callback != null)
                callback(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}
