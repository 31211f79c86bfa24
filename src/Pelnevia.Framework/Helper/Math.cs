using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Helper
{
    /// <summary>
    /// Math the game needs beyond <see cref="Mathf"/>: statistics of a list, frame-rate independent damping, and angles on the ground plane.
    /// </summary>
    public static class Math
    {
        #region statistics

        /// <summary>The middle value (the mean of the two middle values for an even count); zero for an empty list.</summary>
        public static float Median(List<float> values)
        {
            if (values.Count == 0)
            {
                return 0f;
            }
            // The copy leaves the caller's list in its order. For example, {3, 1, 2, 4} sorts to
            // {1, 2, 3, 4} and gives 2.5.
            List<float> sorted = new List<float>(values);
            sorted.Sort();
            int middle = sorted.Count / 2;
            return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) * 0.5f;
        }

        /// <summary>The mean value; zero for an empty list.</summary>
        public static float Average(List<float> values)
        {
            if (values.Count == 0)
            {
                return 0f;
            }
            float sum = 0f;
            for (int i = 0; i < values.Count; i++)
            {
                sum += values[i];
            }
            return sum / values.Count;
        }

        #endregion

        #region damping

        /// <summary>
        /// Moves <paramref name="source"/> towards <paramref name="target"/> at the rate <paramref name="smoothing"/> (per second):
        /// the frame-rate independent form of <c>Lerp(source, target, smoothing * deltaTime)</c>, which closes the fraction
        /// <c>1 - e^(-smoothing * deltaTime)</c> of the gap. With no time passing (a paused game) the value stays where it is.
        /// </summary>
        public static float Damp(float source, float target, float smoothing, float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return source;
            }
            // With smoothing 10 and deltaTime 0.1, the step closes 1 - e^-1 ≈ 0.632 of the gap.
            // Two steps of 0.05 each leave 0.607 × 0.607 ≈ 0.368, the same as one step.
            return Mathf.Lerp(source, target, 1f - Mathf.Exp(-smoothing * deltaTime));
        }

        /// <inheritdoc cref="Damp(float, float, float, float)"/>
        public static Vector3 Damp(Vector3 source, Vector3 target, float smoothing, float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return source;
            }
            return Vector3.Lerp(source, target, 1f - Mathf.Exp(-smoothing * deltaTime));
        }

        /// <summary>
        /// Lets <paramref name="value"/> decay by drag: <paramref name="retention"/> is the part of it that is left after one second
        /// (1 keeps it, 0 stops it at once), so the result is <c>value * retention^deltaTime</c>.
        /// </summary>
        public static float Damp(float value, float retention, float deltaTime)
        {
            // With retention 0.5, half a second leaves 0.707 of the value. With a deltaTime of
            // zero, Pow gives 1, so the value is kept.
            return value * Mathf.Pow(retention, deltaTime);
        }

        /// <inheritdoc cref="Damp(float, float, float)"/>
        public static Vector2D Damp(Vector2D value, float retention, float deltaTime)
        {
            return value * Mathf.Pow(retention, deltaTime);
        }

        #endregion

        #region angles

        /// <summary>
        /// Turns a ground-plane vector by <paramref name="degrees"/>; a positive angle turns it counter-clockwise in x/z
        /// (seen from above: to the left).
        /// </summary>
        public static Vector2D Vector2Rotate(Vector2D vector, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float cos = Mathf.Cos(radians);
            float sin = Mathf.Sin(radians);
            // For example, (1, 0) turned by 90 degrees gives (0, 1): the x axis turns onto z.
            return new Vector2D(vector.x * cos - vector.z * sin, vector.x * sin + vector.z * cos);
        }

        /// <summary>The angle <paramref name="from"/> minus the angle <paramref name="to"/> (radians), wrapped into [-PI, PI).</summary>
        public static float AngleDifferenceRadian(float from, float to)
        {
            // For example, from 0.1 and to 2π - 0.1 gives 0.2, the short way round, not -2π + 0.2.
            // A difference of exactly π comes out as -π.
            return Mathf.Repeat(from - to + Mathf.PI, 2f * Mathf.PI) - Mathf.PI;
        }

        #endregion
    }
}
