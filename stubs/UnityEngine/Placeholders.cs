// Part of the UnityEngine stand-in: blank placeholders for content that is not here (missing prefabs, scene objects,
// serialized fields). A placeholder answers GetComponent<T> with a blank T and Find with a placeholder child; a
// serialized field that nothing set is filled with a blank object in a child named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Placeholders
    {
        // how deep serialized fields are filled below a scene object or a placeholder
        public static int maxDepth = 3;

        public static bool IsPlaceholder(GameObject go) { return go != null && go.m_Placeholder; }

        // Marks an object as a placeholder, at depth 0 (objects made inside a scene builder are marked already).
        public static void Mark(GameObject go)
        {
            go.m_Placeholder = true;
        }

        // Unmarks an object that its host builds whole (it holds just what it was given, as its prefab does): GetComponent
        // and Find answer for it as for any object.
        public static void Unmark(GameObject go)
        {
            go.m_Placeholder = false;
        }

        // A new placeholder object under parent (a RectTransform under a RectTransform).
        public static GameObject NewObject(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.m_Placeholder = true;
            if (parent != null)
            {
                go.m_Depth = parent.gameObject.m_Depth + 1;
                if (parent is RectTransform) Transform.MakeRect(go);
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        internal static Transform Child(Transform parent, string name)
        {
            return NewObject(name, parent).transform;
        }

        static Sprite BlankSprite(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            s.name = name;
            return s;
        }

        internal static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // The blank T that a placeholder answers GetComponent<T> with (null for a type that cannot be added).
        internal static Component BlankComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsInterface) return null;
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return Transform.MakeRect(go);
            if (type.IsAbstract) return null;
            Component c = Lifecycle.AddComponent(go, type, true);
            // a scene's renderer has its material
            Renderer r = c as Renderer;
            if (r != null) r.sharedMaterial = new Material((Shader)null);
            // a prefab's camera renders into its texture asset
            Camera cam = c as Camera;
            if (cam != null) cam.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);
            // a prefab's image or sprite renderer shows its sprite (named after the object)
            UI.Image image = c as UI.Image;
            if (image != null) image.sprite = BlankSprite(go.name);
            SpriteRenderer sr = c as SpriteRenderer;
            if (sr != null) sr.sprite = BlankSprite(go.name);
            return c;
        }

        // Serialized fields of a game component: public or [SerializeField], not [NonSerialized], declared in the game's classes.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> r = new List<FieldInfo>();
            for (Type t = type; t != null && !IsStandIn(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    r.Add(f);
                }
            }
            return r;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // Stands in for the engine's deserialising of a scene or prefab component: unset strings become "", unset lists and
        // arrays empty, unset [Serializable] objects new, and unset component and GameObject fields blank placeholders
        // (a child named after the field) while the depth allows (hidden ones too: the engine serializes them). Other
        // [HideInInspector] fields are left as they are.
        public static void FillSerializedFields(Component c)
        {
            if (c == null || IsStandIn(c.GetType())) return;
            GameObject go = c.gameObject;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector), true) && !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(c);
                if (ft == typeof(string))
                {
                    if (v == null) f.SetValue(c, "");
                }
                else if (ft.IsArray)
                {
                    if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (v == null) f.SetValue(c, Activator.CreateInstance(ft));
                }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    // at the last depth only leaves are made: a GameObject or an engine component (neither is filled further)
                    if ((Object)v != null || go.m_Depth > maxDepth || (go.m_Depth == maxDepth && !IsStandIn(ft))) continue;
                    if (ft == typeof(GameObject))
                        f.SetValue(c, NewObject(f.Name, go.transform));
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                        f.SetValue(c, BlankComponent(NewObject(f.Name, go.transform), ft));
                }
                else if (v == null && IsSerializableClass(ft))
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
    }
}
