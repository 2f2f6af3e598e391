// Stand-in for DOTween (DG.Tweening.DOTween): creates tweens and sequences and advances them each frame of the player loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static DOTweenComponent s_component;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, LerpFloat));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, LerpVector3));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new ValueTweener<Color>(getter, setter, endValue, duration, LerpColor));
        }

        // the "virtual" tween: a float from startValue to endValue handed to the setter
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(setter, startValue, endValue, duration, LerpFloat));
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        // kills every tween whose target is targetOrId; returns how many
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Only Tween.target is compared here, unlike DOTween, where Kill also matches tweens
            // whose id equals targetOrId.
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.active && Equals(t.target, targetOrId))
                {
                    KillTween(t, complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.active)
                {
                    KillTween(t, complete);
                    n++;
                }
            }
            return n;
        }

        // advances every playing tween; DOTweenComponent calls it once a frame
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            // DOTween's own ManualUpdate steps only tweens set to UpdateType.Manual; this one
            // steps every playing tween that is not nested in a Sequence.
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null)
                    t.Step(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            t.ease = t is Sequence ? Ease.Linear : defaultEaseType;
            EnsureComponent();
            s_tweens.Add(t);
            return t;
        }

        internal static void RemoveFromUpdate(Tween t)
        {
            s_tweens.Remove(t);
        }

        internal static void KillTween(Tween t, bool complete)
        {
            if (!t.active)
                return;
            if (complete && !t.isComplete && t.loops >= 0)
            {
                t.elapsed = t.FullDuration;
                t.Goto(t.elapsed);
                t.isComplete = true;
                if (t.onComplete != null)
                    t.onComplete();
            }
            t.active = false;
            t.isPlaying = false;
            s_tweens.Remove(t);
            Sequence s = t as Sequence;
            if (s != null)
                s.KillNested();
            if (t.onKill != null)
                t.onKill();
        }

        private static void EnsureComponent()
        {
            if (s_component != null)
                return;
            // the updater was destroyed with everything else (the engine was reset): its tweens went with it
            if (!ReferenceEquals(s_component, null))
                s_tweens.Clear();
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            s_component = go.AddComponent<DOTweenComponent>();
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // normalised lerp along the shorter arc
        internal static Quaternion LerpRotation(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = dot < 0 ? -1 : 1;
            float x = a.x + (sign * b.x - a.x) * t;
            float y = a.y + (sign * b.y - a.y) * t;
            float z = a.z + (sign * b.z - a.z) * t;
            float w = a.w + (sign * b.w - a.w) * t;
            float len = (float)System.Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len < 1e-6f)
                return b;
            return new Quaternion(x / len, y / len, z / len, w / len);
        }
    }
}
