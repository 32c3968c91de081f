// Stand-in for the DOTween tweening plugin (DG.Tweening): the DOTween entry points and the loop
// that plays the tweens. A hidden "[DOTween]" object, made on first use and kept across scene
// loads, advances every playing tween by Time.deltaTime in its Update, so tweens run in the
// engine's simulated time. A tween starts on the frame after it was made (DOTween's autoplay),
// waits out its delay, then reads its start values. Safe mode kills a tween whose target was
// destroyed. Not done here: recycling (the Init flag is ignored), manual updates, timeScale,
// and the DOTween static controls (Kill, Pause, Play by id or target) that the game doesn't call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Runner;
        static bool s_SafeMode = true;
        static LogBehaviour s_LogBehaviour = LogBehaviour.ErrorsOnly;

        /// <summary>Sets safe mode and logging, and makes the object that plays the tweens.</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
                s_SafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue)
                s_LogBehaviour = logBehaviour.Value;
            EnsureRunner();
            if (s_LogBehaviour == LogBehaviour.Verbose)
                Debug.Log("DOTween initialized (safe mode " + (s_SafeMode ? "on" : "off") + ")");
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweens.Vector(getter, setter, endValue, duration, null);
        }

        // ---- the player ----

        internal static void Register(Tween tween)
        {
            EnsureRunner();
            s_Tweens.Add(tween);
        }

        /// <summary>Makes the "[DOTween]" object on first use.</summary>
        static void EnsureRunner()
        {
            if (s_Runner != null)
                return;
            GameObject go = new GameObject("[DOTween]");
            s_Runner = go.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        /// <summary>Advances every playing tween by one frame; called by the "[DOTween]" object's Update.</summary>
        internal static void Update(float deltaTime)
        {
            int frame = Time.frameCount;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null)
                    continue;
                if (t.TargetDestroyed)
                {
                    // With safe mode off, real DOTween has no such check and the failing setter's
                    // exception reaches the caller; this stub instead logs an error of its own and
                    // kills the tween, and with safe mode on it kills it without a word.
                    if (!s_SafeMode)
                        Debug.LogError("DOTween: the target of a tween was destroyed; the tween is killed.");
                    t.m_Active = false;
                    continue;
                }
                if (!t.m_Playing || frame <= t.m_CreatedFrame)
                    continue;
                t.m_Elapsed += deltaTime;
                double after = t.m_Elapsed - t.m_Delay;
                if (after < -1e-5)
                    continue;
                float full = t.FullDuration;
                bool done = !float.IsInfinity(full) && after >= full - 1e-5;
                // This catch applies whether or not safe mode is on. Real DOTween catches a
                // failing tween update only in safe mode and otherwise lets the exception through.
                try
                {
                    t.Goto(done ? full : (float)Math.Max(0.0, after));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.m_Active = false;
                    continue;
                }
                if (done)
                {
                    t.m_Active = false;
                    Callback(t.m_OnComplete);
                }
            }
            s_Tweens.RemoveAll(t => !t.m_Active || t.m_Parent != null);
        }

        /// <summary>Kills (after completing them, if asked) the playing tweens that animate the target.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null || !ReferenceEquals(t.m_Target, target))
                    continue;
                count++;
                if (complete)
                    t.Complete();
                t.m_Active = false;
            }
            return count;
        }

        internal static int Pause(object target)
        {
            int count = 0;
            foreach (Tween t in s_Tweens)
            {
                if (!t.m_Active || t.m_Parent != null || !ReferenceEquals(t.m_Target, target) || !t.m_Playing)
                    continue;
                t.m_Playing = false;
                count++;
            }
            return count;
        }

        internal static void Callback(TweenCallback callback)
        {
            if (callback == null)
                return;
            // Callback exceptions are caught and logged here even with safe mode off. Real DOTween
            // wraps callbacks this way only in safe mode.
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Warn(string message)
        {
            if (s_LogBehaviour != LogBehaviour.ErrorsOnly)
                Debug.LogWarning("DOTween: " + message);
        }
    }

    /// <summary>The hidden behaviour that plays the tweens each frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    /// <summary>Makes tweens of floats and vectors.</summary>
    internal static class Tweens
    {
        internal static TweenerCore<float> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration,
                (a, b) => a + b, (a, b) => a - b, (a, k) => a * k, (a, b, t) => Mathf.LerpUnclamped(a, b, t))
            {
                m_Target = target
            };
        }

        internal static TweenerCore<Vector3> Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration,
                (a, b) => a + b, (a, b) => a - b, (a, k) => a * k, (a, b, t) => Vector3.LerpUnclamped(a, b, t))
            {
                m_Target = target
            };
        }

        /// <summary>A shake that swings past the start by the punch and back, fading out, and ends at the start.</summary>
        internal static TweenerCore<Vector3> Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity, object target)
        {
            int segments = Math.Max(2, (int)Math.Round(vibrato * duration));
            float back = Mathf.Clamp01(elasticity);
            Vector3[] points = new Vector3[segments + 1];
            for (int k = 1; k < segments; k++)
            {
                float fade = 1f - (k - 1) / (float)(segments - 1);
                points[k] = punch * (fade * (k % 2 == 1 ? 1f : -back));
            }
            return new TweenerCore<Vector3>(getter, setter, Vector3.zero, duration,
                (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (start, end, t) =>
                {
                    float x = Mathf.Clamp01(t) * segments;
                    int i = Math.Min((int)x, segments - 1);
                    return start + Vector3.LerpUnclamped(points[i], points[i + 1], x - i);
                })
            {
                m_Target = target,
                m_FixEnd = (start, end) => start
            };
        }
    }

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        OutElastic,
        InBack,
        OutBack,
        InOutBack,
        OutBounce
    }

    /// <summary>The ease curves (Robert Penner's equations): 0 maps to 0 and 1 to 1.</summary>
    internal static class Easing
    {
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = 1f - t;
                        return 1f - u * u * u;
                    }
                case Ease.InOutCubic:
                    {
                        if (t < 0.5f)
                            return 4f * t * t * t;
                        float u = -2f * t + 2f;
                        return 1f - u * u * u / 2f;
                    }
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InBack:
                    return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (Overshoot + 1f) * u * u * u + Overshoot * u * u;
                    }
                case Ease.InOutBack:
                    {
                        float c = Overshoot * 1.525f;
                        if (t < 0.5f)
                            return (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f;
                        float u = 2f * t - 2f;
                        return (u * u * ((c + 1f) * u + c) + 2f) / 2f;
                    }
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
                return n * t * t;
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
