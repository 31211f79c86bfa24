using System;
using UnityEngine;

namespace ResourceCollection {
    /// <summary>
    /// Resources belonging to players.
    /// </summary>
    public static class Players {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all Player resource files.
        /// </summary>
        private const String m_prefix = "Prefabs/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        public static String Player {
            // The property is named Player, but the path is "Prefabs/Bike".
            get { return m_prefix + "Bike"; }
        }

        /// <summary>
        /// Resource file for ragdoll marauder
        /// </summary>
        public static String Ragdoll {
            // Yields "Prefabs/RagDoll".
            get { return m_prefix + "RagDoll"; }
        }
    }
}
