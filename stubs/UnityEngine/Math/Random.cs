// Stand-in for Unity's Random (engine math): real math, no engine.
using System;

namespace UnityEngine
{
    // Global random number source backed by a seedable System.Random.
    // The numbers differ from Unity's generator; the ranges and distributions match its documentation.
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);
        private static long s_Draws;

        // Reseeds the generator: the same seed gives the same sequence.
        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_Rng = new System.Random(seed);
                s_Draws = 0;
            }
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        // Opaque generator state that can be saved and restored.
        [Serializable]
        public struct State
        {
            internal int seed;
            internal long draws;
        }


        public static State state
        {
            get
            {
                lock (s_Lock)
                {
                    State st;
                    st.seed = s_Seed;
                    st.draws = s_Draws;
                    return st;
                }
            }
            set
            {
                lock (s_Lock)
                {
                    s_Seed = value.seed;
                    s_Rng = new System.Random(value.seed);
                    s_Draws = 0;
                    // Replay to the saved position.
                    for (long i = 0; i < value.draws; i++) s_Rng.Next();
                    s_Draws = value.draws;
                }
            }
        }

        private static int NextRaw()
        {
            lock (s_Lock)
            {
                s_Draws++;
                return s_Rng.Next();
            }
        }

        // Uniform in [0, 1], both ends included.
        private static float Unit()
        {
            // Next() is in [0, int.MaxValue); use 24 bits so 0 and 1 are both reachable.
            int bits = NextRaw() % ((1 << 24) + 1);
            return bits / (float)(1 << 24);
        }

        // Uniform integer in [0, n) for n >= 1.
        private static long Below(long n)
        {
            if (n <= int.MaxValue) return (long)((NextRaw() / (double)int.MaxValue) * n);
            long hi = NextRaw();
            long lo = NextRaw();
            ulong combined = ((ulong)hi << 31) | (ulong)lo;
            return (long)(combined % (ulong)n);
        }

        // Random float in [0, 1] (inclusive).
        public static float value { get { return Unit(); } }

        // Random float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = Unit();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Random int in [minInclusive, maxExclusive); returns min when min == max.
        // When min > max the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + Below((long)maxExclusive - minInclusive));
            return (int)(minInclusive - Below((long)minInclusive - maxExclusive));
        }

        // Uniform point inside the unit circle (radius 1).
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Unit() * 2f * Mathf.PI;
                float radius = (float)Math.Sqrt(Unit());
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }

        // Uniform point inside the unit sphere (radius 1).
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                float radius = (float)Math.Pow(Unit(), 1.0 / 3.0);
                return dir * radius;
            }
        }

        // Uniform point on the surface of the unit sphere.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Unit() * 2f - 1f;
                float angle = Unit() * 2f * Mathf.PI;
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        // Uniformly distributed random rotation.
        public static Quaternion rotation { get { return rotationUniform; } }

        public static Quaternion rotationUniform
        {
            get
            {
                // Shoemake's method.
                float u1 = Unit(), u2 = Unit(), u3 = Unit();
                float a = (float)Math.Sqrt(1f - u1);
                float b = (float)Math.Sqrt(u1);
                float t2 = 2f * Mathf.PI * u2;
                float t3 = 2f * Mathf.PI * u3;
                return new Quaternion(
                    a * (float)Math.Sin(t2),
                    a * (float)Math.Cos(t2),
                    b * (float)Math.Sin(t3),
                    b * (float)Math.Cos(t3));
            }
        }

        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }

        public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        }

        // Random colour from HSV and alpha ranges (each 0..1).
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, Unit());
            float s = Mathf.Lerp(saturationMin, saturationMax, Unit());
            float v = Mathf.Lerp(valueMin, valueMax, Unit());
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, Unit());
            return c;
        }
    }
}
