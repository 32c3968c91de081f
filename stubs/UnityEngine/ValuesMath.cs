// Stands in for part of the Unity engine: the Mathf float helpers and the Random number source.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Epsilon = float.Epsilon;
        // pi / 180 and 180 / pi rounded to the nearest float.
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Floor(float f)
        {
            return MathF.Floor(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)MathF.Floor(f);
        }

        public static float Ceil(float f)
        {
            return MathF.Ceiling(f);
        }

        // Halves round to the even neighbour, as in Unity (which uses System.Math.Round).
        public static float Round(float f)
        {
            return MathF.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)MathF.Round(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float LerpUnclamped(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        // Where value lies between a and b, as 0..1; 0 when a == b.
        public static float InverseLerp(float a, float b, float value)
        {
            if (a != b)
            {
                return Clamp01((value - a) / (b - a));
            }
            return 0f;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        // Largest of the values; 0 when there are none.
        public static float Max(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > result)
                {
                    result = values[i];
                }
            }
            return result;
        }

        public static int Max(params int[] values)
        {
            if (values.Length == 0)
            {
                return 0;
            }
            int result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > result)
                {
                    result = values[i];
                }
            }
            return result;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        // Smallest of the values; 0 when there are none.
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < result)
                {
                    result = values[i];
                }
            }
            return result;
        }

        public static int Min(params int[] values)
        {
            if (values.Length == 0)
            {
                return 0;
            }
            int result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < result)
                {
                    result = values[i];
                }
            }
            return result;
        }

        public static float Pow(float f, float p)
        {
            return MathF.Pow(f, p);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return MathF.Cos(f);
        }

        public static float Sqrt(float f)
        {
            return MathF.Sqrt(f);
        }

        public static float Atan2(float y, float x)
        {
            return MathF.Atan2(y, x);
        }

        // 1 for zero and positive values, -1 for negative ones (as in Unity).
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        // Equal to within a millionth of the larger magnitude (or a few float epsilons near zero).
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Sign(target - current) * maxDelta;
        }

        // Wraps t into 0..length.
        public static float Repeat(float t, float length)
        {
            return Clamp(t - MathF.Floor(t / length) * length, 0f, length);
        }

        // Goes 0 -> length -> 0 as t runs over 0..2*length, and repeats.
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        // Hermite ease (3t^2 - 2t^3) from 'from' to 'to'; t is clamped to 0..1.
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    // One seeded generator for the whole run, so a run repeats; InitState reseeds it.
    public static class Random
    {
        private const int DefaultSeed = 12345;

        private static System.Random s_Generator = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // Uniform in 0..1, both ends included.
        public static float value
        {
            get { return (float)(s_Generator.Next() / (double)(int.MaxValue - 1)); }
        }

        // Uniform float between min and max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Integer in [min, max); min when min == max; in (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + s_Generator.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - s_Generator.NextInt64((long)min - max));
            }
            return min;
        }

        // Uniform point in the ball of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 point = new Vector3(
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0),
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0),
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0));
                    if (point.sqrMagnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }

        // Uniform point on the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 point = insideUnitSphere;
                    float squareLength = point.sqrMagnitude;
                    if (squareLength > 1e-4f)
                    {
                        return point / MathF.Sqrt(squareLength);
                    }
                }
            }
        }
    }
}
