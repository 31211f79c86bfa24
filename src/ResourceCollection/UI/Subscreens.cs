using System;
using UnityEngine;

namespace ResourceCollection.UI {
    /// <summary>
    /// Resources belonging to subscreens.
    /// </summary>
    public class Subscreens {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all subscreen elements.
        /// </summary>
        private const String m_prefix = "GUI/Subscreens/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        public static String ControlsSelection {
            // Yields "GUI/Subscreens/ControlsSelection". The file name matches the property name.
            get { return m_prefix + "ControlsSelection"; }
        }

    }
}
