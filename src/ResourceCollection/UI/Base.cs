using System;
using UnityEngine;

namespace ResourceCollection.UI {
    /// <summary>
    /// Resources belonging to UI base resources.
    /// </summary>
    public static class Base {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all UI-files.
        /// </summary>
        private const String m_prefix = "GUI/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        public static String MasterUI {
            // Yields "GUI/UI". The property is named MasterUI, but the file is UI.
            get { return m_prefix + "UI"; }
        }
    }
}
