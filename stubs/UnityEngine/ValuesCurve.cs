// Stands in for part of the Unity engine: the Keyframe and AnimationCurve types (cubic Hermite curves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A curve point; the tangents are slopes (value units per time unit) entering and leaving the key.
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float inTangent
        {
            get { return m_InTangent; }
            set { m_InTangent = value; }
        }

        public float outTangent
        {
            get { return m_OutTangent; }
            set { m_OutTangent = value; }
        }
    }

    // Keys sorted by time. Between two keys the value follows the cubic Hermite spline set by the
    // left key's outTangent and the right key's inTangent; outside the keys it holds the end values.
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            if (time >= m_Keys[count - 1].time)
            {
                return m_Keys[count - 1].value;
            }
            int right = 1;
            while (m_Keys[right].time < time)
            {
                right++;
            }
            return EvaluateSegment(m_Keys[right - 1], m_Keys[right], time);
        }

        // Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // S-curve with flat tangents at both ends.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        private void SetKeys(Keyframe[] keys)
        {
            m_Keys.Clear();
            if (keys == null)
            {
                return;
            }
            m_Keys.AddRange(keys);
            // Stable sort by time (List.Sort is not stable).
            Keyframe[] sorted = m_Keys.ToArray();
            int[] order = new int[sorted.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            Array.Sort(order, (a, b) =>
            {
                int byTime = sorted[a].time.CompareTo(sorted[b].time);
                return byTime != 0 ? byTime : a.CompareTo(b);
            });
            m_Keys.Clear();
            for (int i = 0; i < order.Length; i++)
            {
                m_Keys.Add(sorted[order[i]]);
            }
        }

        // Cubic Hermite on s = 0..1 across the span; the tangents are per time unit, so they are
        // scaled by the span's duration. An infinite tangent makes the segment a step (holds the left value).
        private static float EvaluateSegment(Keyframe left, Keyframe right, float time)
        {
            float span = right.time - left.time;
            if (span <= 0f)
            {
                return right.value;
            }
            float m0 = left.outTangent;
            float m1 = right.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return left.value;
            }
            float s = (time - left.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * left.value + h10 * span * m0 + h01 * right.value + h11 * span * m1;
        }
    }
}
