using System;
using UnityEngine;

namespace ResourceCollection {
    /// <summary>
    /// Resources belonging to cameras.
    /// </summary>
    public static class Cameras {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all camera resource files.
        /// </summary>
        private const String m_prefix = "Cameras/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        /// <summary>
        /// Resource file for menu camera.
        /// </summary>
        public static String MenuCamera {
            // Concatenated on every get and yields "Cameras/MenuCamera". The prefix carries the
            // trailing slash.
            get { return m_prefix + "MenuCamera"; }
        }

        /// <summary>
        /// Resource file for play camera.
        /// </summary>
        public static String PlayCamera {
            // Yields "Cameras/PlayCamera".
            get { return m_prefix + "PlayCamera"; }
        }
    }
}
