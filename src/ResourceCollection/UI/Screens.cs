/*
 * Builds Resources paths for the UI screen prefabs by putting GUI/Screens/ in front of each name;
 * for example, MainMenuScreen yields GUI/Screens/MainMenuScreen. The paths are relative to a
 * Resources folder and have no file extension, as Resources.Load expects. The class is not static,
 * but every member is, so paths are read through the type name. Each getter builds its string
 * again on every read.
 */
using System;
using UnityEngine;

namespace ResourceCollection.UI {
    /// <summary>
    /// Resources belonging to screens.
    /// </summary>
    public class Screens {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all ui screens.
        /// </summary>
        private const String m_prefix = "GUI/Screens/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        public static String SplashScreen {
            get { return m_prefix + "SplashScreen"; }
        }

        public static String MainMenuScreen {
            get { return m_prefix + "MainMenuScreen"; }
        }

        public static String RouteScreen {
            get { return m_prefix + "RouteScreen"; }
        }

        public static String WorkshopScreen {
            get { return m_prefix + "WorkshopScreen"; }
        }

        public static String SettingsScreen {
            get { return m_prefix + "SettingsScreen"; }
        }

        public static String PlayScreen {
            get { return m_prefix + "PlayScreen"; }
        }

        public static String LoadingScreen {
            get { return m_prefix + "LoadingScreen"; }
        }

        public static String PauseScreen {
            get { return m_prefix + "PauseScreen"; }
        }

        public static String HighscoreScreen {
            get { return m_prefix + "HighscoreScreen"; }
        }
    }
}
