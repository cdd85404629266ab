// Replacement for DOTween: the DOTween manager, its per-frame updater and the tween settings/control extensions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent updater;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>
        /// The complete flag goes on to Kill, which ignores it, so no tween jumps to its end or
        /// fires OnComplete here; in DOTween, KillAll(true) completes the tweens before killing
        /// them.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                // First tween, or the engine destroyed the old updater (and with it the old world's tweens).
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null)
                {
                    continue;
                }
                if (t.TargetDead())
                {
                    t.active = false;
                    continue;
                }
                float dt = deltaTime;
                bool finished;
                try
                {
                    finished = t.Step(ref dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                    continue;
                }
                if (finished && t.active)
                {
                    t.active = false;
                    t.Fire();
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // -1 (or any negative value) loops forever; int.MaxValue is, in practice, forever too.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        // The object that DOKill on it (or a kill by target) finds this tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // The tween leaves independent play and runs inside the sequence, after what was appended before it.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null && t.parent == null && t.active)
            {
                t.parent = s;
                s.items.Add(t);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play automatically; Play only returns the tween.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// The complete flag is ignored in this stub, so the tween just stops where it is;
        /// DOTween's Kill(true) first sets the end values and fires OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.parent == null)
            {
                t.active = false;
            }
        }
    }
}
