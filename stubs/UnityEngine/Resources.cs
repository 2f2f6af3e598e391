// Stand-in for UnityEngine.Resources: the game's art is not here, so every load gives a blank placeholder asset of the
// asked type (a placeholder GameObject for a prefab), the same object for the same path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Reset() { s_Loaded.Clear(); }

        static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // A blank asset named after the path's last part; a component type comes on a placeholder prefab.
        internal static Object Blank(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (s_Loaded.TryGetValue(key, out o) && o != null) return o;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string prefabKey = typeof(GameObject).FullName + ":" + path;
                Object p;
                GameObject go;
                if (s_Loaded.TryGetValue(prefabKey, out p) && p != null) go = (GameObject)p;
                else
                {
                    go = GameObject.NewAsset(LastPart(path));
                    s_Loaded[prefabKey] = go;
                }
                o = typeof(Component).IsAssignableFrom(type) ? (Object)Placeholders.BlankComponent(go, type) : go;
            }
            else if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = LastPart(path);
            }
            s_Loaded[key] = o;
            return o;
        }

        // an untyped load gives a prefab, but the game's sound folders hold audio clips
        public static Object Load(string path) { return Blank(path, path.StartsWith("Audio/") || path.StartsWith("UI/Sound/") ? typeof(AudioClip) : typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return Blank(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)Blank(path, typeof(T)); }

        // a folder's content is not here: nothing
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return (Object[])Array.CreateInstance(systemTypeInstance, 0); }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Blank(path, type);
            r.Finish();
            return r;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
