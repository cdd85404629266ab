// Replacement for DOTween: the shortcut tweens on Transform, RectTransform, UI Graphic and AudioSource, and DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.ShortcutExtensions;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return e => target.localScale = Lerp(start, endValue, e);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return e => target.localPosition = Lerp(start, endValue, e);
            });
        }

        /// <summary>
        /// The snapping argument is ignored in this stub; DOTween rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                float start = target.localPosition.y;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = Lerp(start, endValue, e);
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.position.y;
                return e =>
                {
                    Vector3 p = target.position;
                    p.y = Lerp(start, endValue, e);
                    target.position = p;
                };
            });
        }

        // Adds its change to the current position each frame, so other moves of the same object combine with it.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here too, whereas DOTween snaps the position to
            // whole numbers when it is true.
            return To(target, duration, () =>
            {
                Vector3 start = target.position, done = Vector3.zero, written = start;
                return e =>
                {
                    Vector3 now = Lerp(Vector3.zero, byValue, e);
                    // Alone on the object, it ends exactly on start + byValue, without the rounding of the sums.
                    bool alone = e == 1f && target.position == written;
                    target.position = written = alone ? start + byValue : target.position + (now - done);
                    done = now;
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        // Kills the independent tweens whose target is this component; tweens inside a Sequence are left alone.
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete flag is passed on but has no effect, since Kill ignores it; DOTween's
            // DOKill(true) completes each tween before killing it.
            return DOTween.KillTarget(target, complete);
        }

        // Fast turns each euler angle the short way; FastBeyond360 turns by the whole difference (360 = a full turn).
        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            return To(target, duration, () =>
            {
                Vector3 start = local ? target.localEulerAngles : target.eulerAngles;
                Vector3 change = endValue - start;
                if (mode == RotateMode.Fast)
                {
                    change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y),
                        Mathf.DeltaAngle(start.z, endValue.z));
                }
                return e =>
                {
                    Quaternion q = Quaternion.Euler(e == 1f ? endValue : start + change * e);
                    if (local)
                    {
                        target.localRotation = q;
                    }
                    else
                    {
                        target.rotation = q;
                    }
                };
            });
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> setup)
        {
            return DOTween.Add(new Tweener(target, duration, setup));
        }

        internal static float Lerp(float a, float b, float e)
        {
            return e == 1f ? b : a + (b - a) * e;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
        }

        internal static Color Lerp(Color a, Color b, float e)
        {
            return e == 1f ? b : a + (b - a) * e;
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// The snapping argument is ignored in this stub; in DOTween, true rounds the anchored
        /// position to whole numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return e => target.anchoredPosition = new Vector2(Lerp(start.x, endValue.x, e),
                    Lerp(start.y, endValue.y, e));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.x = Lerp(start, endValue, e);
                    target.anchoredPosition = p;
                };
            });
        }

        /// <summary>
        /// The snapping argument is ignored here as well, unlike DOTween, which rounds the value
        /// when it is true.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.y = Lerp(start, endValue, e);
                    target.anchoredPosition = p;
                };
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color start = target.color;
                return e => target.color = Lerp(start, endValue, e);
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.color.a;
                return e =>
                {
                    Color c = target.color;
                    c.a = Lerp(start, endValue, e);
                    target.color = c;
                };
            });
        }

        // Adds its share of (endValue - colour at start) each frame, so other colour tweens combine with it.
        public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color change = endValue - target.color, done = new Color(0f, 0f, 0f, 0f), written = target.color;
                return e =>
                {
                    Color now = e == 1f ? change : change * e;
                    bool alone = e == 1f && target.color == written;
                    target.color = written = alone ? endValue : target.color + (now - done);
                    done = now;
                };
            });
        }
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.volume;
                return e => target.volume = Lerp(start, endValue, e);
            });
        }
    }
}
