// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey, GradientAlphaKey and GradientMode (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>How a Gradient goes from one key to the next.</summary>
    public enum GradientMode
    {
        /// <summary>Linear blend between neighbouring keys.</summary>
        Blend = 0,
        /// <summary>The colour of the next key, without blending.</summary>
        Fixed = 1
    }

    /// <summary>A colour (its alpha is not used) at a time of 0..1.</summary>
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    /// <summary>An alpha at a time of 0..1.</summary>
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>
    /// A colour ramp over 0..1 from colour keys and alpha keys; RGB and alpha are evaluated
    /// separately. New gradients are opaque white.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        /// <summary>The colour keys (the asset loader sets this field).</summary>
        public GradientColorKey[] colorKeys;

        /// <summary>The alpha keys (the asset loader sets this field).</summary>
        public GradientAlphaKey[] alphaKeys;

        public GradientMode mode;

        public Gradient()
        {
            colorKeys = new GradientColorKey[]
            {
                new GradientColorKey(Color.white, 0f),
                new GradientColorKey(Color.white, 1f)
            };
            alphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey(1f, 0f),
                new GradientAlphaKey(1f, 1f)
            };
            mode = GradientMode.Blend;
        }

        /// <summary>The colour at time (clamped to the keys' range).</summary>
        public Color Evaluate(float time)
        {
            Color result = Color.white;

            int colorCount = colorKeys == null ? 0 : colorKeys.Length;
            if (colorCount > 0)
            {
                float[] times = new float[colorCount];
                for (int i = 0; i < colorCount; i++)
                {
                    times[i] = colorKeys[i].time;
                }
                int[] order = SortedOrder(times);
                int lo, hi;
                float t = Locate(times, order, time, out lo, out hi);
                Color a = colorKeys[lo].color;
                Color b = colorKeys[hi].color;
                result.r = a.r + (b.r - a.r) * t;
                result.g = a.g + (b.g - a.g) * t;
                result.b = a.b + (b.b - a.b) * t;
            }

            int alphaCount = alphaKeys == null ? 0 : alphaKeys.Length;
            if (alphaCount > 0)
            {
                float[] times = new float[alphaCount];
                for (int i = 0; i < alphaCount; i++)
                {
                    times[i] = alphaKeys[i].time;
                }
                int[] order = SortedOrder(times);
                int lo, hi;
                float t = Locate(times, order, time, out lo, out hi);
                result.a = alphaKeys[lo].alpha + (alphaKeys[hi].alpha - alphaKeys[lo].alpha) * t;
            }

            return result;
        }

        /// <summary>
        /// Finds the keys around time: lo and hi are key indices, the return value is how far
        /// time is from lo to hi (0..1; always 1 in Fixed mode, which shows the next key).
        /// </summary>
        private float Locate(float[] times, int[] order, float time, out int lo, out int hi)
        {
            int n = order.Length;
            if (time <= times[order[0]])
            {
                lo = hi = order[0];
                return 0f;
            }
            if (time >= times[order[n - 1]])
            {
                lo = hi = order[n - 1];
                return 0f;
            }
            int k = 0;
            while (k < n - 2 && time > times[order[k + 1]])
            {
                k++;
            }
            lo = order[k];
            hi = order[k + 1];
            if (mode == GradientMode.Fixed)
            {
                return 1f;
            }
            float span = times[hi] - times[lo];
            return span > 0f ? (time - times[lo]) / span : 1f;
        }

        private static int[] SortedOrder(float[] times)
        {
            int[] order = new int[times.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            for (int i = 1; i < order.Length; i++)
            {
                int k = order[i];
                int j = i - 1;
                while (j >= 0 && times[order[j]] > times[k])
                {
                    order[j + 1] = order[j];
                    j--;
                }
                order[j + 1] = k;
            }
            return order;
        }
    }
}
