// Stand-in for the DOTween tweening plugin (DG.Tweening): the tween types. A Tweener moves one value
// from its start to its end over a duration, through an ease curve, with loops (Restart, Yoyo,
// Incremental), a delay, relative end values and From(); a Sequence plays tweens placed on a
// timeline. They run in the engine's simulated time (see DOTween.cs). Not done here: pooling and
// recycling, time scale and unscaled time, speed-based tweens, paths, ids, and every callback but
// OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum LogBehaviour
    {
        Verbose = 1,
        ErrorsOnly
    }

    public enum RotateMode
    {
        // Each axis turns the short way (at most 180 degrees) to the end angles.
        Fast,
        // The end angles are used as given, so a turn can go past 180 or 360 degrees.
        FastBeyond360
    }

    /// <summary>A tween or a sequence: timing, loops, ease and the completion callback.</summary>
    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal float m_Delay;
        internal bool m_Relative;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal Sequence m_Parent;
        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Started;
        internal bool m_Played;
        internal readonly int m_CreatedFrame;
        internal double m_Elapsed;

        internal Tween()
        {
            m_CreatedFrame = Time.frameCount;
            DOTween.Register(this);
        }

        /// <summary>The length of one loop.</summary>
        internal virtual float LoopDuration
        {
            get { return m_Duration; }
        }

        /// <summary>The length of all loops, without the delay; infinite for endless loops.</summary>
        internal float FullDuration
        {
            get { return m_Loops < 0 ? float.PositiveInfinity : LoopDuration * m_Loops; }
        }

        internal bool TargetDestroyed
        {
            get { return m_Target is UnityEngine.Object o && o == null; }
        }

        /// <summary>Reads the start values; called when the tween is first rendered.</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at a position inside a loop (0 to the loop's duration).</summary>
        internal abstract void Render(int loop, float position);

        /// <summary>Shows the tween at a time after its delay (0 to FullDuration), loops included.</summary>
        internal void Goto(float elapsed)
        {
            m_Played = true;
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            float d = LoopDuration;
            int loop;
            float position;
            if (d <= 0f)
            {
                loop = m_Loops < 0 ? 0 : m_Loops - 1;
                position = 0f;
            }
            else
            {
                loop = (int)Math.Floor(elapsed / d);
                position = elapsed - loop * d;
                if (m_Loops >= 0 && loop >= m_Loops)
                {
                    loop = m_Loops - 1;
                    position = d;
                }
            }
            Render(loop, position);
        }

        /// <summary>Goes to the end (of the current loop for endless loops) and calls OnComplete.</summary>
        internal void Complete()
        {
            float end = FullDuration;
            if (float.IsInfinity(end))
            {
                float d = LoopDuration;
                double after = Math.Max(0.0, m_Elapsed - m_Delay);
                end = d <= 0f ? 0f : (float)((Math.Floor(after / d) + 1) * d);
            }
            Goto(end);
            m_Active = false;
            DOTween.Callback(m_OnComplete);
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        internal bool m_IsFrom;

        /// <summary>Starts from the end value: the target jumps there now and tweens back to where it was.</summary>
        internal abstract void MakeFrom();
    }

    /// <summary>
    /// A tween of a value of type T, read through a getter and written through a setter. The type's
    /// arithmetic comes as functions, so the same code serves floats and vectors.
    /// </summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly T m_EndArgument;
        readonly Func<T, T, T> m_Add;
        readonly Func<T, T, T> m_Subtract;
        readonly Func<T, float, T> m_Scale;
        readonly Func<T, T, float, T> m_Lerp;
        T m_Start;
        T m_End;

        /// <summary>Changes the end value once start and end are known (the short way for rotations).</summary>
        internal Func<T, T, T> m_FixEnd;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, T> subtract, Func<T, float, T> scale, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndArgument = endValue;
            m_Duration = Math.Max(0f, duration);
            m_Add = add;
            m_Subtract = subtract;
            m_Scale = scale;
            m_Lerp = lerp;
        }

        internal override void Startup()
        {
            if (m_IsFrom)
                return;
            m_Start = m_Getter();
            m_End = m_Relative ? m_Add(m_Start, m_EndArgument) : m_EndArgument;
            if (m_FixEnd != null)
                m_End = m_FixEnd(m_Start, m_End);
        }

        internal override void MakeFrom()
        {
            if (m_Started)
                return;
            T current = m_Getter();
            m_Start = m_Relative ? m_Add(current, m_EndArgument) : m_EndArgument;
            m_End = current;
            if (m_FixEnd != null)
                m_End = m_FixEnd(m_Start, m_End);
            m_IsFrom = true;
            m_Started = true;
            m_Setter(m_Start);
        }

        internal override void Render(int loop, float position)
        {
            if (TargetDestroyed)
                return;
            float d = LoopDuration;
            float fraction = d > 0f ? position / d : 1f;
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
                fraction = 1f - fraction;
            float eased = Easing.Evaluate(m_Ease, fraction);
            T from = m_Start;
            T to = m_End;
            if (m_LoopType == LoopType.Incremental && loop > 0)
            {
                T offset = m_Scale(m_Subtract(m_End, m_Start), loop);
                from = m_Add(from, offset);
                to = m_Add(to, offset);
            }
            m_Setter(m_Lerp(from, to, eased));
        }
    }

    /// <summary>
    /// Tweens placed on a timeline (Append, Join, Insert). A nested tween reads its start values
    /// when the sequence first reaches it. Incremental loops play as Restart here.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public Tween tween;
            public float position;

            public float Start { get { return position + tween.m_Delay; } }
            public float End { get { return Start + tween.FullDuration; } }
        }

        readonly List<Entry> m_Entries = new List<Entry>();
        float m_LastInsertPosition;
        int m_LastLoop;
        float m_LastPosition = -1f;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        internal override float LoopDuration
        {
            get
            {
                float d = 0f;
                foreach (Entry e in m_Entries)
                    d = Math.Max(d, e.End);
                return d;
            }
        }

        internal Sequence Add(Tween tween, float position)
        {
            if (m_Started)
            {
                DOTween.Warn("A Sequence can't be changed once it has started: the tween was not added.");
                return this;
            }
            if (tween == null || !tween.m_Active || tween.m_Parent != null || tween.m_Played || tween == this)
            {
                DOTween.Warn("The tween can't be added to the Sequence: it is missing, killed, playing or already nested.");
                return this;
            }
            tween.m_Parent = this;
            if (tween.m_Loops < 0)
                tween.m_Loops = 1;
            m_Entries.Add(new Entry { tween = tween, position = Math.Max(0f, position) });
            m_LastInsertPosition = Math.Max(0f, position);
            return this;
        }

        public Sequence Append(Tween t)
        {
            return Add(t, LoopDuration);
        }

        public Sequence Join(Tween t)
        {
            return Add(t, m_LastInsertPosition);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return Add(t, atPosition);
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float position)
        {
            float d = LoopDuration;
            while (m_LastLoop < loop)
            {
                RenderInLoop(m_LastLoop, m_LastPosition, d);
                m_LastLoop++;
                m_LastPosition = 0f;
                if (m_LoopType != LoopType.Yoyo)
                    RenderTimeline(d, 0f);
            }
            RenderInLoop(loop, m_LastPosition, position);
            m_LastPosition = position;
        }

        void RenderInLoop(int loop, float from, float to)
        {
            float d = LoopDuration;
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                from = d - from;
                to = d - to;
            }
            RenderTimeline(Eased(from, d), Eased(to, d));
        }

        float Eased(float position, float d)
        {
            if (d <= 0f || position < 0f || position > d)
                return position;
            return Easing.Evaluate(m_Ease, position / d) * d;
        }

        /// <summary>
        /// Moves the timeline from one time to another: every nested tween whose span was crossed is
        /// shown at the new time, in order when going forward and in reverse order when going back.
        /// </summary>
        void RenderTimeline(float from, float to)
        {
            if (from == to)
                return;
            bool forward = to > from;
            int n = m_Entries.Count;
            for (int k = 0; k < n; k++)
            {
                Entry e = m_Entries[forward ? k : n - 1 - k];
                float start = e.Start, end = e.End;
                bool crossed = forward ? to >= start && from <= end : from >= start && to <= end;
                if (!crossed || !e.tween.m_Active)
                    continue;
                float local = Math.Min(Math.Max(to - start, 0f), e.tween.FullDuration);
                try
                {
                    e.tween.Goto(local);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    e.tween.m_Active = false;
                    continue;
                }
                if (forward && from < end && to >= end)
                    DOTween.Callback(e.tween.m_OnComplete);
            }
        }
    }
}
