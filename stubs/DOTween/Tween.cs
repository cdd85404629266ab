// Replacement for DOTween: tween types (Tween, Tweener, Sequence), eases, rotate modes and the callback delegate.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these seven eases exist in this stub; DOTween's Ease has many more, such as InQuad,
    /// InOutSine or InElastic.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce
    }

    /// <summary>
    /// Only two modes exist here; DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float delayElapsed;
        internal int loops = 1;
        internal int loopsDone;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        internal Sequence parent;

        internal abstract float Length { get; }

        // Called once, when the delay is over: reads start values.
        internal virtual void Startup()
        {
        }

        // Advances the current loop by dt; returns true when the loop ends, leaving the unused time in dt.
        internal abstract bool Cycle(ref float dt);

        // Back to the start of a loop, putting the start values back.
        internal abstract void Rewind();

        internal virtual bool TargetDead()
        {
            return target is UnityEngine.Object o && o == null;
        }

        // Advances delay and loops by dt; returns true when the tween has finished all its loops.
        internal bool Step(ref float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    dt = 0f;
                    return false;
                }
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            while (true)
            {
                if (!Cycle(ref dt))
                {
                    return false;
                }
                if (loops > 0 && ++loopsDone >= loops)
                {
                    return true;
                }
                // Each new loop restarts from the start values, as DOTween's Restart loop type
                // does; its Yoyo and Incremental loop types are not available in this stub.
                Rewind();
                if (dt <= 0f || Length <= 0f)
                {
                    return false;
                }
            }
        }

        internal void Fire()
        {
            if (onComplete == null)
            {
                return;
            }
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    const float s2 = s * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
                case Ease.InBounce:
                    return 1f - Bounce(1f - t);
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return -t * (t - 2f);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        // Reads the start values and returns the setter for an eased position (0 = start, exactly 1 = end).
        private readonly Func<Action<float>> setup;
        private Action<float> apply;
        internal float duration;
        private float time;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override float Length => duration;

        internal override void Startup()
        {
            apply = setup();
        }

        internal override bool Cycle(ref float dt)
        {
            time += dt;
            if (time < duration)
            {
                dt = 0f;
                apply(Evaluate(ease, time / duration));
                return false;
            }
            dt = time - duration;
            time = duration;
            apply(1f);
            return true;
        }

        internal override void Rewind()
        {
            time = 0f;
            apply?.Invoke(0f);
        }
    }

    /// <summary>
    /// Only Append is available for building a sequence in this stub; DOTween's Sequence also
    /// offers Join, Insert, Prepend and AppendInterval.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        private int index;

        internal override float Length
        {
            get
            {
                float length = 0f;
                foreach (Tween t in items)
                {
                    length += t.delay + t.Length * Math.Max(t.loops, 1);
                }
                return length;
            }
        }

        internal override bool TargetDead()
        {
            return items.Exists(t => t.TargetDead());
        }

        internal override bool Cycle(ref float dt)
        {
            while (index < items.Count)
            {
                Tween t = items[index];
                if (!t.Step(ref dt))
                {
                    return false;
                }
                index++;
                t.Fire();
                if (!active)
                {
                    return false;
                }
            }
            return true;
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i];
                if (t.started)
                {
                    t.Rewind();
                }
                t.delayElapsed = 0f;
                t.loopsDone = 0;
            }
            index = 0;
        }
    }
}
