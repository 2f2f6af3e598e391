// Stand-in for DOTween (DG.Tweening): a timeline of tweens, intervals and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAppendedAt;
        private int lastLoop = -1;
        private float lastPosition = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppendedAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween that is killed or already nested cannot be added to a Sequence");
                return this;
            }
            DOTween.RemoveFromUpdate(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            items.Add(new Item { at = atPosition, tween = t });
            lastAppendedAt = atPosition;
            float end = atPosition + t.FullDuration;
            if (end > duration)
                duration = end;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            if (atPosition > duration)
                duration = atPosition;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyAt(int loop, float position)
        {
            float p = duration <= 0 ? 0 : Progress(loop, position) * duration;
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                    FireCallbacks(lastPosition, float.PositiveInfinity);
                lastLoop = loop;
                lastPosition = -1;
                foreach (Item item in items)
                {
                    if (item.tween != null)
                        item.tween.nestedAt = -1;
                }
            }
            foreach (Item item in items)
            {
                if (item.tween != null)
                    item.tween.NestedGoto(p - item.at < 0 ? 0 : p - item.at);
            }
            FireCallbacks(lastPosition, p);
            lastPosition = p;
        }

        private void FireCallbacks(float after, float upTo)
        {
            foreach (Item item in items)
            {
                if (item.callback != null && item.at > after && item.at <= upTo)
                    item.callback();
            }
        }

        internal void KillNested()
        {
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.active)
                {
                    item.tween.active = false;
                    if (item.tween.onKill != null)
                        item.tween.onKill();
                }
            }
        }
    }
}
