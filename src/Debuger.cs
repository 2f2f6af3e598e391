using UnityEngine;

// The game's log wrapper (NetLog, SprotoMessagePacker, NetManager): writes through Debug once Init has run.
public class Debuger
{
    public static bool EnableLog = false;

    public static void Init()
    {
        EnableLog = true;
    }

    public static void Log(object message)
    {
        if (EnableLog)
            Debug.Log(message);
    }

    public static void LogError(object message)
    {
        // Errors are written even before Init, unlike Log.
        Debug.LogError(message);
    }
}
