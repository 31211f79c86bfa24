using System;
using UnityEngine;

namespace ResourceCollection.UI {
    /// <summary>
    /// Resources belonging to sprites.
    /// </summary>
    public static class Sprites {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all sprite resource files.
        /// </summary>
        private const String m_prefix = "GUI/Sprites/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        /// <summary>
        /// Leaderboard icons folder
        /// </summary>
        public static String LeaderboardIconFolder {
            // Ends in a slash so callers can append a file name directly. For example, "gold"
            // gives "GUI/Sprites/LeaderboardIcons/gold".
            get { return m_prefix + "LeaderboardIcons/"; }
        }
    }
}
