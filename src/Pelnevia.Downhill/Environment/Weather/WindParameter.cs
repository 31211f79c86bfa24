using System;
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Weather
{
    /// <summary>
    /// The wind of a track (set in the track's inspector): its velocity in world space.
    /// Tracks blend from one wind to the next with <see cref="Lerp"/>.
    /// </summary>
    [Serializable]
    public struct WindParameter
    {
        /// <summary>
        /// Direction and speed of the wind in world space, metres per second.
        /// </summary>
        [SerializeField]
        private Vector3 m_velocity;

        public WindParameter(Vector3 velocity)
        {
            m_velocity = velocity;
        }

        /// <summary>
        /// Direction and speed of the wind in world space, metres per second.
        /// </summary>
        public Vector3 velocity
        {
            get { return m_velocity; }
        }

        /// <summary>
        /// The wind between <paramref name="from"/> (t = 0) and <paramref name="to"/> (t = 1).
        /// </summary>
        public static WindParameter Lerp(WindParameter from, WindParameter to, float t)
        {
            // Vector3.Lerp clamps t to 0..1, e.g. from (0,0,0) to (4,0,0) at t = 0.25 gives
            // (1,0,0), and t = 2 gives (4,0,0).
            return new WindParameter(Vector3.Lerp(from.m_velocity, to.m_velocity, t));
        }
    }
}
