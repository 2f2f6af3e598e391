// Stand-in for UnityEngine's built-in components (Camera, Canvas, CanvasGroup, renderers, colliders, MeshFilter,
// ParticleSystem, audio, Animation, Animator) and Physics/RaycastHit: they keep their state; nothing is drawn, played
// or simulated, but rays hit the colliders.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float m_Aspect = -1f;

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); }
            set { m_Aspect = value; }
        }
        public void ResetAspect() { m_Aspect = -1f; }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }

        // the enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) r.Add((Camera)o);
                return r.ToArray();
            }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }

        // plain pinhole (or orthographic) projection through the camera's transform
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Math.Max(1e-6f, local.z) * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfW = halfH * aspect;
            float x = (local.x / halfW + 1f) * 0.5f * pixelWidth;
            float y = (local.y / halfH + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfW = halfH * aspect;
            float lx = (position.x / Math.Max(1, pixelWidth) * 2f - 1f) * halfW;
            float ly = (position.y / Math.Max(1, pixelHeight) * 2f - 1f) * halfH;
            return transform.position + transform.rotation * new Vector3(lx, ly, z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Math.Max(1, pixelWidth), s.y / Math.Max(1, pixelHeight), s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.rotation * Vector3.forward);
            }
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
        /// <summary>
        /// Does nothing here, while Unity's Render draws the camera's view into its target.
        /// </summary>
        public void Render() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public int sortingOrder;
        public bool overrideSorting;
        public float scaleFactor = 1f;
        public Canvas rootCanvas
        {
            get
            {
                Canvas top = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.gameObject.GetComponent<Canvas>();
                    if (c != null) top = c;
                }
                return top;
            }
        }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// True here for any enabled renderer on an active object, while Unity's isVisible is true
        /// only while some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        // a renderer's own copy of its shared material, made on first use
        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    m_Instance.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Material") + " (Instance)";
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { m_Instance = value; sharedMaterial = value; }
        }
        Material m_Instance;

        public Material[] materials
        {
            // Only one material here: the getter wraps the single instance and the setter keeps
            // only value[0]. Unity's materials hold an instance of each shared material.
            get { return new Material[] { material }; }
            set { if (value != null && value.Length > 0) material = value[0]; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }
    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2f;
        public float velocityScale;
    }
    public sealed class LineRenderer : Renderer
    {
        public int positionCount;
        /// <summary>
        /// Ignores both arguments, while Unity's LineRenderer stores the point at that index.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh;
        // the filter's own mesh, made on first use
        public Mesh mesh
        {
            get
            {
                // Makes a new empty mesh here, while Unity's mesh getter duplicates the assigned
                // sharedMesh on first use.
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Mesh.name = "Mesh (Instance)"; sharedMesh = m_Mesh; }
                return m_Mesh;
            }
            set { m_Mesh = value; sharedMesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // the world distance along the ray to where it enters this collider (a ray that starts inside does not hit it)
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // the ray in the object's local space, where the box is center +- size / 2; a local step along it is a world unit
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = center[i] - Math.Abs(size[i]) / 2f, max = center[i] + Math.Abs(size[i]) / 2f;
                if (d[i] == 0f)
                {
                    if (o[i] < min || o[i] > max) near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0f && near <= far;
        }
    }
    public sealed class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        // the radius scales with the largest axis of the object's scale
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r;
            distance = -b - (float)Math.Sqrt(Math.Max(0f, b * b - c));
            return b * b - c >= 0f && c > 0f && distance >= 0f;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
    }

    // Rays hit the enabled colliders of the active objects in the loaded scenes, by their geometry (BoxCollider,
    // SphereCollider), filtered by the layer mask and the distance, nearest first. Nothing else is simulated.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                float distance;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Intersect(ray, out distance) || distance > maxDistance) continue;
                RaycastHit hit = new RaycastHit();
                hit.m_Collider = c;
                hit.m_Distance = distance;
                // The normal is never set, so it stays zero, unlike Unity, which gives the surface
                // normal at the hit.
                hit.m_Point = ray.GetPoint(distance);
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }
    }

    // ---- particles ----
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    public sealed class ParticleSystem : Component
    {
        internal bool m_Playing;
        internal bool m_Emitting = true;
        internal ParticleSystemScalingMode m_ScalingMode;
        internal float m_StartSpeed = 5f;
        internal float m_StartSize = 1f;
        internal bool m_Loop = true;
        internal float m_Duration = 5f;

        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        /// <summary>
        /// isPaused is always false and particleCount is always 0 here. In Unity they follow Pause
        /// and the live particles.
        /// </summary>
        public bool isPaused { get { return false; } }
        public int particleCount { get { return 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_Playing = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = true;
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = false;
        }
        /// <summary>
        /// Only clears the playing flag, so isStopped turns true, unlike Unity, where a paused
        /// system is neither playing nor stopped.
        /// </summary>
        public void Pause() { m_Playing = false; }
        /// <summary>
        /// Clear and Simulate do nothing here, while Unity removes the particles or steps the
        /// simulation.
        /// </summary>
        public void Clear() { }
        public void Simulate(float t) { }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MainModule
        {
            ParticleSystem m_Owner;
            internal MainModule(ParticleSystem owner) { m_Owner = owner; }
            public ParticleSystemScalingMode scalingMode { get { return m_Owner.m_ScalingMode; } set { m_Owner.m_ScalingMode = value; } }
            public bool loop { get { return m_Owner.m_Loop; } set { m_Owner.m_Loop = value; } }
            public float duration { get { return m_Owner.m_Duration; } }
        }

        public struct EmissionModule
        {
            ParticleSystem m_Owner;
            internal EmissionModule(ParticleSystem owner) { m_Owner = owner; }
            public bool enabled { get { return m_Owner.m_Emitting; } set { m_Owner.m_Emitting = value; } }
        }
    }

    // ---- audio ----
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        bool m_Playing;
        /// <summary>
        /// Nothing advances time here, so after Play this stays true until Stop or Pause. Unity's
        /// ends when a clip that isn't looped finishes.
        /// </summary>
        public bool isPlaying { get { return m_Playing && clip != null; } }
        public void Play() { m_Playing = true; time = 0f; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
        /// <summary>
        /// Both overloads ignore the clip and the scale and leave isPlaying unchanged, while Unity
        /// plays the clip once over the source.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    // ---- legacy animation ----
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;
        // the frame it was started in: it runs from the next one
        internal int m_Frame;
        public float length { get { return clip == null ? 0f : clip.length; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    // Holds its clips' states; Play marks one as playing. Clips of the game's art are not here, so a blank Animation has
    // none and plays nothing (Play answers false), as a real one without those clips does. Each frame (EngineLoop.Step)
    // a playing state's time runs on: one that isn't looped ends after its clip's length, and then a queued clip plays.
    public sealed class Animation : Behaviour, IEnumerable
    {
        static List<Animation> s_Running = new List<Animation>();
        public List<AnimationState> m_States = new List<AnimationState>();
        // the clips that PlayQueued(CompleteOthers) holds back until the playing ones end
        public List<string> m_Queued = new List<string>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationState this[string n]
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.name == n) return s;
                return null;
            }
        }
        public int GetClipCount() { return m_States.Count; }
        public AnimationClip GetClip(string n) { AnimationState s = this[n]; return s == null ? null : s.clip; }
        public void AddClip(AnimationClip c, string n)
        {
            AnimationState s = this[n];
            if (s == null) { s = new AnimationState(); s.name = n; m_States.Add(s); }
            s.clip = c;
            s.wrapMode = c != null ? c.wrapMode : WrapMode.Default;
        }
        public void RemoveClip(string n) { m_States.RemoveAll(s => s.name == n); }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.enabled) return true;
                return false;
            }
        }
        public bool IsPlaying(string n) { AnimationState s = this[n]; return s != null && s.enabled; }

        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(string n) { return Play(n, PlayMode.StopSameLayer); }
        /// <summary>
        /// Ignores the mode here.
        /// </summary>
        public bool Play(PlayMode mode) { return Play(); }
        // A placeholder's Animation holds whatever clip it is asked to play; the clip raises its event (AnimationClip.events).

        public bool Play(string n, PlayMode mode)
        {
            AnimationState target = PlaceholderState(n);
            if (target == null) return false;
            AnimationClip.RaiseEvent(this, n);
            // Every state stops whatever the mode, while Unity's StopSameLayer stops only the
            // states on the target's layer.
            foreach (AnimationState s in m_States) { s.enabled = false; }
            target.enabled = true;
            target.time = 0f;
            target.weight = 1f;
            target.m_Frame = Time.frameCount;
            if (!s_Running.Contains(this)) s_Running.Add(this);
            return true;
        }
        // a placeholder's clip has no length: it ends at the next frame
        AnimationState PlaceholderState(string n)
        {
            if (this[n] == null && Placeholders.IsPlaceholder(gameObject)) { AnimationClip c = new AnimationClip(); c.length = 0f; AddClip(c, n); }
            return this[n];
        }
        /// <summary>
        /// Each cross-fade starts the clip at once with no fade, while Unity blends over
        /// fadeLength.
        /// </summary>
        public void CrossFade(string n) { Play(n); }
        public void CrossFade(string n, float fadeLength) { Play(n); }
        public void CrossFade(string n, float fadeLength, PlayMode mode) { Play(n); }
        public AnimationState PlayQueued(string n) { return PlayQueued(n, QueueMode.CompleteOthers); }
        public AnimationState PlayQueued(string n, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Play(n);
            else if (PlaceholderState(n) != null) m_Queued.Add(n);
            return this[n];
        }
        public AnimationState PlayQueued(string n, QueueMode queue, PlayMode mode) { return PlayQueued(n, queue); }
        public AnimationState CrossFadeQueued(string n) { return PlayQueued(n); }
        public AnimationState CrossFadeQueued(string n, float fadeLength) { return PlayQueued(n); }
        public AnimationState CrossFadeQueued(string n, float fadeLength, QueueMode queue) { return PlayQueued(n, queue); }
        public void Stop() { foreach (AnimationState s in m_States) s.enabled = false; m_Queued.Clear(); }
        public void Stop(string n) { AnimationState s = this[n]; if (s != null) s.enabled = false; }
        /// <summary>
        /// Does nothing here, while Unity applies the states' current poses.
        /// </summary>
        public void Sample() { }
        public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        // for EngineLoop, once a frame after the coroutines: runs the playing states on by dt
        internal static void Advance(float dt)
        {
            foreach (Animation a in s_Running.ToArray())
            {
                if (a.m_Destroyed) { s_Running.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                foreach (AnimationState s in a.m_States)
                {
                    if (!s.enabled || s.m_Frame >= Time.frameCount) continue;
                    s.time += dt * s.speed;
                    WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : a.wrapMode;
                    if (w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever && s.time >= s.length) s.enabled = false;
                }
                if (!a.isPlaying && a.m_Queued.Count > 0)
                {
                    string n = a.m_Queued[0];
                    a.m_Queued.RemoveAt(0);
                    a.Play(n);
                }
                if (!a.isPlaying) s_Running.Remove(a);
            }
        }
        internal static void Reset() { s_Running.Clear(); }
    }

    public sealed class Animator : Behaviour
    {
        public List<string> m_ParamNames = new List<string>();
        public List<float> m_ParamValues = new List<float>();
        public List<string> m_Triggers = new List<string>();
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public bool applyRootMotion;
        // the state last asked for with Play
        public string currentState;

        float Get(string n)
        {
            int i = m_ParamNames.IndexOf(n);
            return i < 0 ? 0f : m_ParamValues[i];
        }
        void Set(string n, float v)
        {
            int i = m_ParamNames.IndexOf(n);
            if (i < 0) { m_ParamNames.Add(n); m_ParamValues.Add(v); }
            else m_ParamValues[i] = v;
        }

        /// <summary>
        /// A trigger stays set until ResetTrigger here, since no state machine uses it up. Unity
        /// clears a trigger when a transition consumes it.
        /// </summary>
        public void SetTrigger(string n)
        {
            if (!m_Triggers.Contains(n)) m_Triggers.Add(n);
            AnimationClip.RaiseEvent(this, n);
        }
        public void ResetTrigger(string n) { m_Triggers.Remove(n); }
        public void SetBool(string n, bool v) { Set(n, v ? 1f : 0f); }
        public bool GetBool(string n) { return Get(n) != 0f; }
        public void SetFloat(string n, float v) { Set(n, v); }
        public float GetFloat(string n) { return Get(n); }
        public void SetInteger(string n, int v) { Set(n, v); }
        public int GetInteger(string n) { return (int)Get(n); }
        /// <summary>
        /// Only records the state name. No state machine runs, so the parameters, layer and
        /// normalizedTime change nothing, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { currentState = stateName; }
        public void Rebind() { }
    }
}
