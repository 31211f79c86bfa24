using System;
using UnityEngine;

namespace ResourceCollection.UI {
    /// <summary>
    /// Resources belonging to overlay elements.
    /// </summary>
    public class Overlays {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all overlay ui files.
        /// </summary>
        private const String m_prefix = "GUI/Overlays/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        /// <summary>
        /// Types of overlays.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Member names mirror the path properties below, but nothing in this class links them.
            /// A new overlay needs both a member and a property.
            /// </summary>
            UpdateNotifier,
            FeedbackUI,
            OneMinuteDemo,
        }

        /// <summary>
        /// An noisy ui element, which notifies an update.
        /// </summary>
        public static String UpdateNotifier {
            // Yields "GUI/Overlays/UpdateNotifier".
            get { return m_prefix + "UpdateNotifier"; }
        }

        /// <summary>
        /// A questionnaire element.
        /// </summary>
        public static String FeedbackUI {
            get { return m_prefix + "FeedbackUI"; }
        }

        public static String OneMinuteDemo {
            // Yields "GUI/Overlays/KS_1-Min-Demo". Here the file name differs from the property
            // name.
            get { return m_prefix + "KS_1-Min-Demo"; }
        }
    }
}
