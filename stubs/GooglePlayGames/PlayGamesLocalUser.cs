// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesLocalUser): the player, never signed in here.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public string userName
        {
            get { return string.Empty; }
        }

        public string id
        {
            get { return string.Empty; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        // Play Games services are not on this platform: the sign-in fails
        public void Authenticate(Action<bool> callback)
        {
            if (PlayGamesPlatform.DebugLogEnabled)
                UnityEngine.Debug.Log("PlayGamesLocalUser.Authenticate: Play Games services are not available");
            if (callback != null)
                callback(false);
        }
    }
}
