using System;
using UnityEngine;

namespace ResourceCollection {
    /// <summary>
    /// Collects all resources belonging to state machine.
    /// </summary>
    public static class StateMachine {
        //-------------------------------------
        // Paths
        //-------------------------------------

        /// <summary>
        /// Prefix path for all state machine resources.
        /// </summary>
        private const String m_prefix = "StateMachine/";

        //---------------------------------------------
        // Properties
        //---------------------------------------------

        /// <summary>
        /// Game states resource files.
        /// </summary>
        public static String GameStates {
            // Yields "StateMachine/GameStates".
            get { return m_prefix + "GameStates"; }
        }
    }
}
