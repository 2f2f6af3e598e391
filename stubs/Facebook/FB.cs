// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): init succeeds, but no one can sign in here, so a login ends cancelled and graph calls answer with an error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        private static bool s_initialized;

        public static bool IsInitialized
        {
            get { return s_initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            s_initialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        // the login dialog cannot be shown on this platform: the result is a cancelled login
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!s_initialized)
            {
                UnityEngine.Debug.LogError("FB.LogInWithReadPermissions: FB.Init() has not been called");
                return;
            }
            if (callback != null)
                callback(new CancelledLoginResult());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        // no one is signed in, so every graph request answers with Facebook's OAuth error
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
                callback(new ErrorGraphResult());
        }
    }
}
