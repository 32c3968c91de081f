// Stands in for part of the Unity engine: the Mathf float helpers and the Random number source.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Epsilon = float.Epsilon;
        // pi / 180 and 180 / pi rounded to the nearest float.
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;

        public static float Abs(float f)
        {
            return Math.Abs(f);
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

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Pow(float f, float p)
        {
            return MathF.Pow(f, p);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }
    }

    // One seeded generator for the whole run, so a run repeats.
    public static class Random
    {
        private const int DefaultSeed = 12345;

        private static System.Random s_Generator = new System.Random(DefaultSeed);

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
    }
}
