// Stand-in for the DOTween tweening plugin (DG.Tweening): the extension methods the game calls.
// Shortcuts that tween a Transform's position, rotation and scale or a CanvasGroup's alpha (the
// tween's target is that component, so DOKill/DOPause on it reach the tween), the settings chain
// (SetEase, SetLoops, SetDelay, SetRelative, OnComplete, From) and Duration. Settings made after a
// tween has read its start values (SetRelative) do not change them. Not done here: the other
// shortcuts (colors, materials, paths, shakes other than the rotation punch) and the other settings.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            DOSetter<Vector3> setter = v => target.position = v;
            if (snapping)
                setter = v => target.position = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            return Tweens.Vector(() => target.position, setter, endValue, duration, target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, target);
        }

        /// <summary>Turns the world rotation to the given Euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Vector3> t = Tweens.Vector(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, target);
            if (mode == RotateMode.Fast)
                t.m_FixEnd = (start, end) => t.m_Relative ? end : start + ShortWay(end - start);
            return t;
        }

        static Vector3 ShortWay(Vector3 change)
        {
            return new Vector3(ShortWay(change.x), ShortWay(change.y), ShortWay(change.z));
        }

        static float ShortWay(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
                degrees -= 360f;
            else if (degrees < -180f)
                degrees += 360f;
            return degrees;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, target);
        }

        /// <summary>
        /// Swings the local rotation by the punch (Euler angles) and back, about vibrato times a
        /// second, each swing smaller, and ends at the start rotation. Elasticity (0 to 1) is how far
        /// it swings back past the start.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Tweens.Punch(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity, target);
        }

        /// <summary>Kills the tweens whose target is this component (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Pauses the tweens whose target is this component; returns how many.</summary>
        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Float(() => target.alpha, a => target.alpha = a, endValue, duration, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
                t.m_Ease = ease;
            return t;
        }

        /// <summary>Plays the tween this many times (-1: forever; inside a Sequence, forever means once).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null)
                return t;
            if (loops == 0 || (loops < 0 && t.m_Parent != null))
                loops = 1;
            t.m_Loops = loops < 0 ? -1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
                t.m_Delay = Mathf.Max(0f, delay);
            return t;
        }

        /// <summary>The end value becomes an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.m_Started)
                t.m_Relative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
                t.m_OnComplete = action;
            return t;
        }

        /// <summary>The target jumps to the end value now and tweens back to the value it had.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null)
                t.MakeFrom();
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>The length of the tween without its delay; with all loops if asked (infinite for endless loops).</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null)
                return 0f;
            return includeLoops ? t.FullDuration : t.LoopDuration;
        }
    }
}
