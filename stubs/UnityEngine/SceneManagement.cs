// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). Engine scenes are not here: a scene is
// built only by the builder that the Player registers for its name (RegisterScene); loading runs it at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal class SceneData
    {
        public string name;
        public bool isLoaded;
        public int handle;
        public int buildIndex = -1;
    }

    public struct Scene
    {
        internal SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data == null ? null : m_Data.name; } }
        public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
        public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
        /// <summary>
        /// The path is the name under one fixed folder, unlike Unity, which gives the scene asset's
        /// real path.
        /// </summary>
        public string path { get { return m_Data == null ? null : "Assets/Scenes/" + m_Data.name + ".unity"; } }
        public bool IsValid() { return m_Data != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            if (m_Data == null) throw new ArgumentException("The scene is invalid.");
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in EngineLoop.RootGameObjects())
                if (go.m_Scene == m_Data) r.Add(go);
            return r.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Data == m_Data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation op;
        }

        static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static List<string> s_Order = new List<string>();
        static List<SceneData> s_Loaded = new List<SceneData>();
        static List<Pending> s_Pending = new List<Pending>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        internal static SceneData s_Building;
        static int s_NextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Building = null;
            s_DontDestroy = NewData("DontDestroyOnLoad");
            s_Active = NewData("");
            s_Active.isLoaded = true;
            s_Loaded.Add(s_Active);
        }

        static SceneData NewData(string name)
        {
            SceneData d = new SceneData();
            d.name = name;
            d.handle = s_NextHandle++;
            // The build index is the name's place in registration order, or -1 if the name was
            // never registered, not an entry in the build settings.
            int index = s_Order.IndexOf(name);
            d.buildIndex = index;
            return d;
        }

        // ---- for the Player: which root objects a scene holds ----
        public static void RegisterScene(string name, Action build)
        {
            s_Builders[name] = build;
            if (!s_Order.Contains(name)) s_Order.Add(name);
        }

        internal static SceneData SceneForNewObject() { return s_Building ?? s_Active; }

        internal static void MoveToDontDestroy(GameObject root) { root.m_Scene = s_DontDestroy; }

        // ---- API ----
        public static int sceneCount { get { return s_Loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return s_Order.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene.m_Data;
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }
        public static Scene GetSceneByName(string name)
        {
            // Only an exact name among the loaded scenes matches here, unlike Unity, which also
            // accepts a scene's path as shown in the build settings.
            foreach (SceneData d in s_Loaded) if (d.name == name) return new Scene(d);
            return new Scene(null);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, false); }
        /// <summary>
        /// An index outside the registered scenes throws ArgumentOutOfRangeException here, where
        /// Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(s_Order[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode, false); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Queue(sceneName, LoadSceneMode.Additive, true); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Queue(scene.name, LoadSceneMode.Additive, true); }
        /// <summary>
        /// True only means the unload was queued; it runs at the next ProcessPending, unlike
        /// Unity's UnloadScene, which unloads synchronously.
        /// </summary>
        public static bool UnloadScene(string sceneName) { return Queue(sceneName, LoadSceneMode.Additive, true) != null; }

        static AsyncOperation Queue(string name, LoadSceneMode mode, bool unload)
        {
            if (unload ? !GetSceneByName(name).isLoaded : !s_Builders.ContainsKey(name))
            {
                Debug.LogError(unload ? "Scene to unload is invalid: " + name
                    : "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (no builder registered).");
                return null;
            }
            Pending p = new Pending();
            p.name = name;
            p.mode = mode;
            p.unload = unload;
            p.op = new AsyncOperation();
            s_Pending.Add(p);
            return p.op;
        }

        // At the start of a frame: runs the loads and unloads asked for before it.
        internal static void ProcessPending()
        {
            foreach (Pending p in s_Pending.ToArray())
            {
                if (!p.unload && !p.op.m_AllowSceneActivation)
                {
                    p.op.m_Progress = 0.9f;
                    continue;
                }
                s_Pending.Remove(p);
                if (p.unload) Unload(p.name);
                else Load(p.name, p.mode);
                p.op.Finish();
            }
        }

        static void Unload(string name)
        {
            Scene s = GetSceneByName(name);
            if (!s.isLoaded) return;
            foreach (GameObject go in s.GetRootGameObjects()) go.DestroyNow();
            s.m_Data.isLoaded = false;
            s_Loaded.Remove(s.m_Data);
            // Here the last loaded scene can be unloaded, leaving an unnamed active scene that is
            // neither loaded nor listed, whereas Unity refuses to unload the only loaded scene.
            if (s_Active == s.m_Data) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : NewData("");
            if (sceneUnloaded != null) sceneUnloaded(s);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in s_Loaded.ToArray()) Unload(d.name);
            }
            SceneData data = NewData(name);
            data.isLoaded = true;
            s_Loaded.Add(data);
            if (mode == LoadSceneMode.Single) s_Active = data;

            // the scene is built whole first; Awake and OnEnable come after, as the engine does after deserialising
            List<MonoBehaviour> deferred = new List<MonoBehaviour>();
            List<MonoBehaviour> outer = Lifecycle.s_Deferred;
            Lifecycle.s_Deferred = deferred;
            SceneData outerBuilding = s_Building;
            s_Building = data;
            try { s_Builders[name](); }
            catch (Exception e) { EngineLoop.ReportException(e); }
            finally
            {
                s_Building = outerBuilding;
                Lifecycle.s_Deferred = outer;
            }
            foreach (MonoBehaviour mb in deferred.ToArray())
                if (!mb.m_Destroyed) Placeholders.FillSerializedFields(mb);
            foreach (MonoBehaviour mb in deferred) Lifecycle.AwakeAndEnable(mb);
            Time.LevelLoaded();
            if (sceneLoaded != null) sceneLoaded(new Scene(data), mode);
        }
    }
}
