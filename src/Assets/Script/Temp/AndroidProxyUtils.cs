using UnityEngine;

// Calls into the game's Android activity (ShareManager shares a text through its "ShareText").
// Off Android there is no activity: the call is logged and dropped.
public class AndroidProxyUtils
{
    public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";

    public static void CallActivityFunc(string method, string arg)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("AndroidProxyUtils." + method + "(" + arg + "): no Android activity here");
            return;
        }
        using (AndroidJavaClass player = new AndroidJavaClass(UnityPlayerClass))
        {
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            if (activity == null)
            {
                Debug.LogWarning("AndroidProxyUtils." + method + ": no current activity");
                return;
            }
            activity.Call(method, arg);
        }
    }
}
