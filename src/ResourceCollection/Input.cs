using System;
using UnityEngine;


namespace ResourceCollection {
    /// <summary>
    /// Resources belonging to input.
    /// </summary>
    public static class Input {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all input resource files.
        /// </summary>
        private const String m_prefix = "Input/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        /// <summary>
        /// Resource file for base input.
        /// </summary>
        public static string RewiredInputManager {
            // This class shares its name with UnityEngine.Input, so code inside the
            // ResourceCollection namespace has to qualify the Unity one.
            get { return m_prefix + "RewiredInputManager"; }
        }

        /// <summary>
        /// Resource file for ui input.
        /// </summary>
        public static String UI {
            // The property is named UI, but the file is InputTouch. The asset is found by the
            // path, not by the property name.
            get { return m_prefix + "InputTouch"; }
        }

        /// <summary>
        /// Resource file for controller input.
        /// </summary>
        public static String Controller {
            // Controller maps to the file InputPeripheral.
            get { return m_prefix + "InputPeripheral"; }
        }

        /// <summary>
        /// Resource file for debug input.
        /// </summary>
        public static String Debug {
            // Inside this class, Debug means this property, so UnityEngine.Debug needs its full
            // name here.
            get { return m_prefix + "InputDebug"; }
        }

        /// <summary>
        /// Resource file for adaptive input.
        /// </summary>
        public static String Adaptive {
            get { return m_prefix + "InputAdaptive"; }
        }
    }

}
