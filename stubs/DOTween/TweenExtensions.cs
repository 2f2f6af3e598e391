// Stand-in for DOTween (DG.Tweening.TweenExtensions): control of a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            // A null tween throws here, where DOTween logs a warning and returns it.
            if (t.active)
                t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active)
                t.isPlaying = false;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.sequenceParent != null)
            {
                UnityEngine.Debug.LogWarning("DOTween: a nested tween cannot be killed on its own; kill its Sequence");
                return;
            }
            DOTween.KillTween(t, complete);
        }

        // jumps to the end: the end value is set and OnComplete runs
        public static void Complete(this Tween t)
        {
            if (!t.active || t.sequenceParent != null || t.isComplete || t.loops < 0)
                return;
            t.elapsed = t.FullDuration;
            t.isPlaying = true;
            t.Step(0);
        }
    }
}
