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

        // Reseeds the generator: the same seed gives the same sequence.
        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_Rng = new System.Random(seed);
            }
        }

        private static int NextRaw()
        {
            lock (s_Lock)
            {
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
    }
}
