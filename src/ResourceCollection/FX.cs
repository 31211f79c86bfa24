using System;
using UnityEngine;

namespace ResourceCollection {
    /// <summary>
    /// Collects all resources belonging to feedback fx.
    /// </summary>
    public static class FX {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all feedback fx resources.
        /// </summary>
        private const String m_prefix = "FX/";

        /// <summary>
        /// Sprite particle effect for ground contact.
        /// </summary>
        public static String GroundParticles {
            // Yields "FX/GroundParticles". Because the prefix ends in a slash, names appended to
            // it must not start with one.
            get { return m_prefix + "GroundParticles"; }
        }
    }
}
