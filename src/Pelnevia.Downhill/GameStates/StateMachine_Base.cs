using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Experimental.Director;

namespace Pelnevia.Downhill.GameStates
{
    /// <summary>
    /// Base for all state machines. Handles the initialization of all helper functionality.
    /// </summary>
    public abstract class StateMachine_Base : StateMachineBehaviour
    {
        protected Animator m_animator;

        /// <summary>
        /// Any hash and trigger initialization should happen here
        /// </summary>
        protected abstract void InitializeHashValues();

        /// <summary>
        /// Reset any animator triggers, to ensure, that no trigger is being carried over between sessions
        /// </summary>
        protected abstract void ResetTrigger();

        /// <summary>
        /// Set up all behaviours inside the state machine. Needs to set their State_Machine reference
        /// to the state machine behaviour in order to allow referring to them.
        /// </summary>
        protected abstract void InitializeBehaviours();

        /// <summary>
        /// Sealed so subclasses hook in only through OnEnter. Order matters: the animator is stored
        /// first, trigger reset runs after the hashes are built, and behaviours are linked before
        /// OnEnter runs.
        /// </summary>
        public sealed override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            m_animator = animator;
            InitializeHashValues();
            ResetTrigger();
            InitializeBehaviours();
            OnEnter();
        }

        /// <summary>
        /// Only forwards to OnExit; m_animator keeps the reference from the last enter.
        /// </summary>
        public sealed override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            OnExit();
        }

        /// <summary>
        /// These Playable overloads are sealed and empty, so subclasses cannot react through them.
        /// Only the two-argument enter and exit reach OnEnter and OnExit.
        /// </summary>
        public sealed override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
        {
            // No Implementation here, as we use a state machine that handles a state machine behaviour
            // If you want to use UnityEngine.Experimental.Director.AnimatorControllerPlayable, use the contoller parameter here
        }

        public sealed override void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
        {
            // No Implementation here, as we use a state machine that handles a state machine behaviour
            // If you want to use UnityEngine.Experimental.Director.AnimatorControllerPlayable, use the contoller parameter here
        }

        protected virtual void OnEnter() { }

        protected virtual void OnExit() { }
    }
}
