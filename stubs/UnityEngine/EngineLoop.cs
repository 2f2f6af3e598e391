// Part of the UnityEngine stand-in: the player loop. Its caller (the Player program or a test) steps it one frame at a time;
// it keeps the live objects, calls Start/Update/LateUpdate/OnGUI, resumes coroutines, runs Invoke timers, the legacy
// Animations' clips, and destroys at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // The host's hooks, for the Player and tests: EngineLoop.Step/Run/Reset and exceptions; SceneManager.RegisterScene
    // (what a scene holds); Placeholders.Mark/NewObject/FillSerializedFields; Application.persistentDataPath and
    // streamingAssetsPath (settable); Input.SetKey/PressKey/Click/Drag/SetTouches and mousePosition; Debug.logged;
    // AnimationClip.events (the events the missing clips raise); GUI.labels (what OnGUI showed this frame).
    public static class EngineLoop
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<DestroyRequest> s_Destroys = new List<DestroyRequest>();
        static List<InvokeRequest> s_Invokes = new List<InvokeRequest>();

        // exceptions thrown by the game's message methods and coroutines (Unity logs them and goes on)
        public static List<Exception> exceptions = new List<Exception>();

        class DestroyRequest { public Object target; public float time; }
        class InvokeRequest { public MonoBehaviour owner; public string method; public float time; public float repeat; }

        enum Phase { Update, EndOfFrame }

        // float steps add up unevenly (0.02 * 5 < 0.1): a timer due within this much counts as due
        const float Slack = 1e-4f;

        // One frame of dt seconds (unscaled).
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessPending();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Lifecycle.Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
                Lifecycle.Call(mb, "Update");
            }
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            Animation.Advance(Time.deltaTime);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
                Lifecycle.Call(mb, "LateUpdate");
            }
            GUI.labels.Clear();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
                Lifecycle.Call(mb, "OnGUI");
            }
            ResumeCoroutines(Phase.EndOfFrame);
            RunDestroys();
            Input.EndFrame();
        }

        // Steps frames of dt until seconds of game time (unscaled) have passed.
        public static void Run(float seconds, float dt)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += dt) Step(dt);
        }

        // Forgets every object, coroutine and timer and sets the clock back (for a fresh start, e.g. between tests). The
        // objects that the destroyed ones make as they go (in OnDisable or OnDestroy) are destroyed in turn.
        public static void Reset()
        {
            for (List<GameObject> roots = RootGameObjects(); roots.Count > 0; roots = RootGameObjects())
                foreach (GameObject go in roots) if (!go.m_Destroyed) Lifecycle.DestroyGameObject(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            exceptions.Clear();
            Time.Reset();
            Animation.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
        }

        internal static void ReportException(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- objects ----
        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            go.m_Scene = SceneManagement.SceneManager.SceneForNewObject();
            // an object a scene builder makes stands for a scene object that is not here
            if (SceneManagement.SceneManager.s_Building != null) go.m_Placeholder = true;
        }
        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }
        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed) r.Add(go);
            return r;
        }
        internal static List<GameObject> RootGameObjects()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) r.Add(go);
            return r;
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.m_DestroyQueued && t <= 0f)
            {
                foreach (DestroyRequest r in s_Destroys) if (r.target == (object)obj) r.time = Math.Min(r.time, Time.time);
                return;
            }
            obj.m_DestroyQueued = true;
            DestroyRequest req = new DestroyRequest();
            req.target = obj;
            req.time = Time.time + Math.Max(0f, t);
            s_Destroys.Add(req);
        }

        static void RunDestroys()
        {
            foreach (DestroyRequest r in s_Destroys.ToArray())
            {
                if (r.time > Time.time + Slack) continue;
                s_Destroys.Remove(r);
                if (!r.target.m_Destroyed) r.target.DestroyNow();
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Finish(co);
                    ReportException(e);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                // a custom wait (WWW, WaitUntil, ...) is asked from the next frame on, never in the frame it is yielded
                if (nested != null && !(y is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return co.m_WaitFrame < Time.frameCount && Time.time + Slack >= co.m_WaitUntil;
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null) return co.m_WaitFrame < Time.frameCount && !custom.keepWaiting;
            return co.m_WaitFrame < Time.frameCount;
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (!Ready(co, phase)) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner != (object)owner) continue;
                if ((routine != null && co.m_Routine == routine) || (coroutine != null && co == coroutine)
                    || (methodName != null && co.m_MethodName == methodName))
                    Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)owner) Finish(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            InvokeRequest r = new InvokeRequest();
            r.owner = owner;
            r.method = method;
            r.time = Time.time + Math.Max(0f, time);
            r.repeat = repeat;
            s_Invokes.Add(r);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(r => r.owner == (object)owner && (method == null || r.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeRequest r in s_Invokes)
                if (r.owner == (object)owner && (method == null || r.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeRequest r in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(r) || r.time > Time.time + Slack) continue;
                if (r.owner.m_Destroyed) { s_Invokes.Remove(r); continue; }
                if (r.repeat > 0f) r.time += r.repeat;
                else s_Invokes.Remove(r);
                if (!r.owner.isActiveAndEnabled && r.repeat > 0f) continue;
                Lifecycle.Call(r.owner, r.method);
            }
        }
    }
}
