// Part of the UnityEngine stand-in: adding and destroying components, active/enabled changes, and calling message methods by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        // while a scene is being built, Awake/OnEnable wait until the builder is done (Unity loads a scene whole first)
        internal static List<MonoBehaviour> s_Deferred;

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                }
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        // Calls a message method (no argument, or one when given); exceptions are logged as Unity does. True if the method exists.
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = null;
            if (arg != null) m = FindMethod(mb.GetType(), name, 1);
            if (m == null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
                object r = m.Invoke(mb, args);
                IEnumerator e = r as IEnumerator;
                if (e != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) EngineLoop.StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex)
            {
                EngineLoop.ReportException(ex.InnerException ?? ex);
            }
            return true;
        }

        internal static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        internal static Component AddComponent(GameObject go, Type type, bool fillSerialized)
        {
            if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) Transform.MakeRect(go);
                return go.m_Transform;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                foreach (Component existing in go.m_Components)
                    if (!existing.m_Destroyed && existing.GetType() == type) return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type rt in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt == null) continue;
                    bool has = false;
                    foreach (Component existing in go.m_Components)
                        if (!existing.m_Destroyed && rt.IsInstanceOfType(existing)) has = true;
                    if (!has) AddComponent(go, rt, fillSerialized);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return c;
            EngineLoop.s_Behaviours.Add(mb);
            if (fillSerialized) Placeholders.FillSerializedFields(mb);
            if (s_Deferred != null) { s_Deferred.Add(mb); return c; }
            if (go.activeInHierarchy) AwakeAndEnable(mb);
            return c;
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        static void Subtree(GameObject go, List<GameObject> into, bool onlyActiveSelf)
        {
            if (onlyActiveSelf && !go.m_ActiveSelf && into.Count > 0) return;
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Subtree(child.m_GameObject, into, onlyActiveSelf);
        }

        // go's activeInHierarchy changed (SetActive or a new parent): Awake/OnEnable or OnDisable down its subtree.
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<GameObject> objs = new List<GameObject>();
            Subtree(go, objs, true);
            foreach (GameObject o in objs)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (s_Deferred != null && s_Deferred.Contains(mb)) continue;
                    if (nowActive) AwakeAndEnable(mb);
                    else
                    {
                        Disable(mb);
                        EngineLoop.StopAllCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (s_Deferred != null && s_Deferred.Contains(mb)) return;
            if (mb.m_Enabled) AwakeAndEnable(mb);
            else Disable(mb);
        }

        internal static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                EngineLoop.StopAllCoroutines(mb);
                EngineLoop.CancelInvoke(mb, null);
                EngineLoop.s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            List<GameObject> objs = new List<GameObject>();
            Subtree(go, objs, false);
            foreach (GameObject o in objs)
            {
                if (!o.activeInHierarchy) continue;
                foreach (Component c in o.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) Disable(mb);
                }
            }
            // detach first so that Find no longer sees it
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            foreach (GameObject o in objs)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    EngineLoop.StopAllCoroutines(mb);
                    EngineLoop.CancelInvoke(mb, null);
                    EngineLoop.s_Behaviours.Remove(mb);
                }
                foreach (Component c in o.m_Components) c.m_Destroyed = true;
                o.m_Destroyed = true;
                EngineLoop.Unregister(o);
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
