using UnityEngine;

namespace Pelnevia.Downhill.Environment.Weather
{
    /// <summary>
    /// The wind that blows everywhere in the world. The current track sets it (blending from the previous track's wind);
    /// particles and shaken obstacles read it.
    /// </summary>
    public static class GlobalWind
    {
        /// <summary>
        /// The default struct holds zero velocity, so the wind is calm until a track sets it.
        /// </summary>
        private static WindParameter s_baseWindParameter;

        /// <summary>
        /// The wind blowing now: its velocity in world space in x, y and z (metres per second); w is 0.
        /// </summary>
        public static Vector4 CurrentWind
        {
            // The Vector3 converts implicitly to a Vector4 with w set to 0.
            get { return s_baseWindParameter.velocity; }
        }

        /// <summary>
        /// The wind as last set with <see cref="SetBaseWindParameter"/>; calm until then.
        /// </summary>
        public static WindParameter GetBaseWindParameter()
        {
            return s_baseWindParameter;
        }

        public static void SetBaseWindParameter(WindParameter windParameter)
        {
            s_baseWindParameter = windParameter;
        }
    }
}
