// Stand-in for DOTween (DG.Tweening): the base of tweens and sequences, timed by DOTween's update.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1;
        public object target;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool started;
        internal bool isComplete;
        internal Sequence sequenceParent;
        // time played since the tween began, delay included
        internal float elapsed;
        // last time a parent sequence put this nested tween at
        internal float nestedAt = -1;

        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        // captures start values on the first step after the delay
        internal abstract void Startup();

        // puts the tween at `position` (0..duration) of loop number `loop`
        internal abstract void ApplyAt(int loop, float position);

        // moves the tween to `time` (delay included); false if it could not (target gone)
        internal bool Goto(float time)
        {
            if (time < delay)
                return true;
            if (!started)
            {
                started = true;
                try
                {
                    Startup();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("DOTween: a tween's target is gone, the tween is killed (" + e.Message + ")");
                    return false;
                }
                if (onStart != null)
                    onStart();
            }
            float inner = time - delay;
            int loop;
            float position;
            if (duration <= 0)
            {
                loop = loops < 0 ? 0 : loops - 1;
                position = duration;
            }
            else
            {
                loop = (int)(inner / duration);
                position = inner - loop * duration;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    position = duration;
                }
            }
            try
            {
                ApplyAt(loop, position);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween's target is gone, the tween is killed (" + e.Message + ")");
                return false;
            }
            if (onUpdate != null)
                onUpdate();
            return true;
        }

        // one step of a top-level tween, called by DOTween's update
        internal void Step(float deltaTime)
        {
            if (!active || !isPlaying)
                return;
            elapsed += deltaTime * timeScale;
            if (loops >= 0 && elapsed > FullDuration)
                elapsed = FullDuration;
            if (!Goto(elapsed))
            {
                DOTween.KillTween(this, false);
                return;
            }
            if (loops >= 0 && elapsed >= FullDuration)
            {
                isComplete = true;
                isPlaying = false;
                if (onComplete != null)
                    onComplete();
                if (autoKill)
                    DOTween.KillTween(this, false);
            }
        }

        // a step of a tween inside a sequence, put at `time` of its own timeline
        internal void NestedGoto(float time)
        {
            if (time <= 0 && !started)
                return;
            float before = nestedAt;
            nestedAt = time;
            Goto(time);
            if (loops >= 0 && before < FullDuration && time >= FullDuration)
            {
                isComplete = true;
                if (onComplete != null)
                    onComplete();
            }
            else if (time < FullDuration)
            {
                isComplete = false;
            }
        }

        internal float Eased(float t)
        {
            if (t <= 0)
                return 0;
            if (t >= 1)
                return 1;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = t - 1;
                        return u * u * u + 1;
                    }
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
                // Every ease not handled above, such as OutBack, OutBounce, OutElastic or the Expo
                // and Circ families, falls back to OutQuad in this stub; DOTween computes each
                // Ease value with its own curve, so a tween set to one of those moves differently
                // here.
                default:
                    // OutQuad, DOTween's default ease
                    return -t * (t - 2);
            }
        }

        // the eased 0..1 progress of a loop, yoyo loops running backwards
        internal float Progress(int loop, float position)
        {
            float t = duration <= 0 ? 1 : position / duration;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1)
                t = 1 - t;
            return Eased(t);
        }

        public bool IsActive()
        {
            return active;
        }

        public bool IsPlaying()
        {
            return active && isPlaying;
        }

        public bool IsComplete()
        {
            return isComplete;
        }

        public float Duration(bool includeLoops = true)
        {
            return includeLoops ? (loops < 0 ? float.PositiveInfinity : duration * loops) : duration;
        }

        public float Elapsed(bool includeLoops = true)
        {
            float inner = Math.Max(0, elapsed - delay);
            if (includeLoops || duration <= 0)
                return inner;
            return inner - (int)(inner / duration) * duration;
        }
    }
}
