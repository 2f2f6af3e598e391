// Stand-in for DOTween (DG.Tweening): a tween of one value from its start to an end value.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly bool hasStart;
        private T startValue;
        private readonly T endValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        // the "virtual" form: no getter, the start value is given
        internal ValueTweener(DOSetter<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.setter = setter;
            this.startValue = startValue;
            this.hasStart = true;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        private void CheckTarget()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            // A destroyed Unity target throws here; DOTween, in its default safe mode, instead
            // catches such an error and kills the tween with a warning.
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                throw new InvalidOperationException("the target was destroyed");
        }

        internal override void Startup()
        {
            CheckTarget();
            if (!hasStart)
                startValue = getter();
        }

        internal override void ApplyAt(int loop, float position)
        {
            CheckTarget();
            setter(lerp(startValue, endValue, Progress(loop, position)));
        }
    }
}
