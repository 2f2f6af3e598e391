// Stand-in for UnityEngine.Application and its enums (RuntimePlatform, NetworkReachability, SystemLanguage); the Player sets the paths.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hugarian = 18,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
        Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
        Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        static string s_PersistentDataPath;
        static string s_StreamingAssetsPath;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version = "1.0";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName = "Game";
        public static string companyName = "";
        public static string identifier = "com.game.client";
        public static string bundleIdentifier { get { return identifier; } }
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static bool quitRequested;
        // the last URL the game asked to open (nothing is opened)
        public static string lastOpenedURL;

        // The folder of the data the game ships with; the Player sets it to the repository's StreamingAssets/.
        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
        }

        // A writable folder; the Player (or a test) sets it, else one under the temporary folder.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; PlayerPrefs.Forget(); }
        }

        // the folder above StreamingAssets/ once that is set (a desktop build keeps it in its data folder)
        public static string dataPath { get { return s_StreamingAssetsPath != null ? Path.GetDirectoryName(s_StreamingAssetsPath.TrimEnd('/', '\\')) : AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static event Action quitting;

        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
            foreach (MonoBehaviour mb in EngineLoop.s_Behaviours.ToArray())
                if (!mb.m_Destroyed) Lifecycle.Call(mb, "OnApplicationQuit");
            if (quitting != null) quitting();
            // then, at the end of the frame, the player destroys every object on its way out (OnDisable, OnDestroy)
            foreach (GameObject go in EngineLoop.RootGameObjects()) Object.Destroy(go);
        }

        public static void OpenURL(string url) { lastOpenedURL = url; }
    }
}
