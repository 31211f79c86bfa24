// Stand-in for Unity's UnityEngine.AnimationCurve and UnityEngine.Keyframe (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>One key of an AnimationCurve: a value at a time, with the slopes in and out of it.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// A curve through keys, cubic Hermite between neighbouring keys (using the first key's
    /// out tangent and the second key's in tangent), held at the first and last key's value
    /// outside their time range.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>The keys in time order (the asset loader sets this field).</summary>
        public Keyframe[] keys;

        public AnimationCurve()
        {
            keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            SortKeys();
        }

        public int length { get { return keys == null ? 0 : keys.Length; } }

        public Keyframe this[int index] { get { return keys[index]; } }

        /// <summary>The curve's value at time.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            SortKeys();

            Keyframe first = keys[0];
            Keyframe last = keys[keys.Length - 1];
            if (keys.Length == 1 || time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }

            int i = 0;
            while (i < keys.Length - 2 && time >= keys[i + 1].time)
            {
                i++;
            }
            return Hermite(keys[i], keys[i + 1], time);
        }

        /// <summary>
        /// Sets the in and out tangents of the key at index to one slope taken from its
        /// neighbours: with weight 0 the mean of the slopes from the previous key and to the
        /// next one; a weight towards 1 (or -1) leans to the incoming (or outgoing) slope.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            if (keys == null || index < 0 || index >= keys.Length)
            {
                return;
            }
            SortKeys();

            bool hasPrev = index > 0;
            bool hasNext = index < keys.Length - 1;
            float slopeIn = hasPrev ? Slope(keys[index - 1], keys[index]) : 0f;
            float slopeOut = hasNext ? Slope(keys[index], keys[index + 1]) : 0f;
            if (!hasPrev)
            {
                slopeIn = slopeOut;
            }
            if (!hasNext)
            {
                slopeOut = slopeIn;
            }

            float w = Mathf.Clamp(weight, -1f, 1f);
            float tangent = ((1f + w) * slopeIn + (1f - w) * slopeOut) * 0.5f;
            keys[index].inTangent = tangent;
            keys[index].outTangent = tangent;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt != 0f ? (b.value - a.value) / dt : 0f;
        }

        /// <summary>Cubic Hermite between k0 and k1; an infinite tangent holds k0's value (a step).</summary>
        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value;
            }

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        /// <summary>Puts the keys in time order (stable), if they are not already.</summary>
        private void SortKeys()
        {
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe k = keys[i];
                int j = i - 1;
                while (j >= 0 && keys[j].time > k.time)
                {
                    keys[j + 1] = keys[j];
                    j--;
                }
                keys[j + 1] = k;
            }
        }
    }
}
