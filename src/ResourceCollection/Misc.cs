using System;
using UnityEngine;

namespace ResourceCollection {
    /// <summary>
    /// Collects all resources belonging to from misc.
    /// </summary>
    public static class Misc {
        //---------------------------------------------
        // Properties
        //---------------------------------------------

        public static String AudioMixer {
            // No prefix is used. The full path is written inline.
            get { return "Audio/AudioMixerGroups"; }
        }

        /// <summary>
        /// GameConfig.Instance loads this path, so the selector asset must sit at the root of a
        /// Resources folder under exactly this name.
        /// </summary>
        public static string GameConfiguration { get { return "GameConfig"; } }
    }
}
