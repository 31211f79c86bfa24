// Stand-in for Unity's UnityEngine.Random (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Pseudo-random numbers from a xorshift128 generator. The seed is fixed at start, so
    /// runs repeat; InitState sets another.
    /// </summary>
    public static class Random
    {
        private static uint s_x;
        private static uint s_y;
        private static uint s_z;
        private static uint s_w;

        static Random()
        {
            InitState(0);
        }

        /// <summary>Restarts the sequence from seed.</summary>
        public static void InitState(int seed)
        {
            // Spread the seed over the four words of state (splitmix-style); never all zero.
            ulong s = unchecked((ulong)(uint)seed + 0x9E3779B97F4A7C15UL);
            s_x = (uint)Mix(ref s);
            s_y = (uint)Mix(ref s);
            s_z = (uint)Mix(ref s);
            s_w = (uint)Mix(ref s);
            if ((s_x | s_y | s_z | s_w) == 0)
            {
                s_w = 1;
            }
        }

        /// <summary>A float from 0 to 1, both included.</summary>
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF; }
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>An int from min (included) to max (excluded); min when max is not above min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            uint span = (uint)((long)maxExclusive - minInclusive);
            return (int)(minInclusive + (long)(NextUInt() % span));
        }

        private static uint NextUInt()
        {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y;
            s_y = s_z;
            s_z = s_w;
            s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
            return s_w;
        }

        private static ulong Mix(ref ulong state)
        {
            state = unchecked(state + 0x9E3779B97F4A7C15UL);
            ulong z = state;
            z = unchecked((z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL);
            z = unchecked((z ^ (z >> 27)) * 0x94D049BB133111EBUL);
            return z ^ (z >> 31);
        }
    }
}
