// Part of the UnityEngine stand-in: Object.Instantiate. Copies a GameObject hierarchy with its components and their
// serialized fields (stand-in components: all their state); references to objects inside the copy are remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Transform TransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null) return go.transform;
            Component c = o as Component;
            return c != null ? c.transform : null;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Dictionary<object, object> none = new Dictionary<object, object>();
                // A non-GameObject original is copied with every field but its delegates,
                // serialized or not, while Unity's Instantiate copies only the fields it
                // serializes.
                CopyFields(original, copy, none, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            List<GameObject> sources = new List<GameObject>();
            GameObject root = CloneTree(srcGo, null, map, sources);
            root.name = srcGo.name + "(Clone)";
            foreach (GameObject s in sources)
            {
                GameObject d = (GameObject)map[s];
                for (int i = 0; i < s.m_Components.Count; i++)
                {
                    Component sc = s.m_Components[i];
                    if (sc is Transform || sc.m_Destroyed) continue;
                    CopyFields(sc, (Component)map[sc], map, Placeholders.IsStandIn(sc.GetType()));
                }
            }
            bool active = srcGo.m_ActiveSelf;
            root.m_ActiveSelf = false;
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            root.m_ActiveSelf = active;
            if (root.activeInHierarchy) Lifecycle.ActiveChanged(root, true);
            return srcComp != null ? (Object)map[srcComp] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> sources)
        {
            GameObject d = new GameObject(src.name);
            d.m_ActiveSelf = parent == null ? false : src.m_ActiveSelf;
            d.tag = src.tag;
            d.layer = src.layer;
            d.m_Placeholder = src.m_Placeholder;
            d.m_Depth = src.m_Depth;
            map[src] = d;
            sources.Add(src);
            Transform st = src.m_Transform;
            Transform dt = st is RectTransform ? Transform.MakeRect(d) : d.m_Transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            RectTransform sr = st as RectTransform;
            if (sr != null)
            {
                RectTransform dr = (RectTransform)dt;
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
            }
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            foreach (Component sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed) continue;
                Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                dc.m_GameObject = d;
                d.m_Components.Add(dc);
                Behaviour sb = sc as Behaviour;
                if (sb != null) ((Behaviour)dc).m_Enabled = sb.m_Enabled;
                if (dc is MonoBehaviour) EngineLoop.s_Behaviours.Add((MonoBehaviour)dc);
                map[sc] = dc;
            }
            foreach (Transform c in st.m_Children.ToArray())
                CloneTree(c.m_GameObject, dt, map, sources);
            return d;
        }

        static bool IsEngineBookkeeping(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Game classes: serialized fields only (others keep what their constructor gave). Stand-in classes: every field but events.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool standIn)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && !IsEngineBookkeeping(t); t = t.BaseType)
            {
                bool all = standIn || Placeholders.IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))) continue;
                    object v = f.GetValue(src);
                    bool ok;
                    object nv = Convert(v, map, all, 0, out ok);
                    if (ok) f.SetValue(dst, nv);
                }
            }
        }

        static object Convert(object v, Dictionary<object, object> map, bool standIn, int depth, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            Object o = v as Object;
            if (o != null || v is Object)
            {
                object m;
                if (map.TryGetValue(v, out m)) return m;
                return v;
            }
            if (v is Delegate) { ok = false; return null; }
            if (depth > 8) { ok = standIn; return v; }
            if (t.IsArray)
            {
                Array a = (Array)v;
                Type et = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) return Array.CreateInstance(et, 0);
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    bool eok;
                    object e = Convert(a.GetValue(i), map, standIn, depth + 1, out eok);
                    if (eok) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in l)
                {
                    if (item is Delegate) continue;
                    bool eok;
                    object e = Convert(item, map, standIn, depth + 1, out eok);
                    if (eok) nl.Add(e);
                }
                return nl;
            }
            // Any struct is copied whole here, with the Object references inside it left unmapped,
            // even one without [Serializable] or a System struct such as DateTime. Unity
            // serializes only [Serializable] structs and its own types, so for a game field of
            // another struct, Unity's clone keeps its initializer value.
            if (t.IsValueType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
                object copy = v;
                return copy;
            }
            bool serializable = t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
            if (Placeholders.IsStandIn(t) || serializable)
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    ok = standIn;
                    return v;
                }
                // The copy is made of the value's runtime type, so a subclass stays a subclass.
                // Unity serializes a plain [Serializable] field by its declared type, so the
                // subclass and its extra fields are lost.
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, Placeholders.IsStandIn(t));
                return n;
            }
            // not serialized by the engine: a game class keeps its constructor's value; a stand-in shares it
            ok = standIn;
            return v;
        }

        class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
