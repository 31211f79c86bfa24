using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.GameStates
{
    /// <summary>
    /// Base for the behaviours to be used within a state machine. Extends State_Machine using 
    /// template pattern.
    /// </summary>
    public abstract class State_Base : StateMachineBehaviour
    {
        /// <summary>
        /// The setter is private, so only Initialize assigns the animator.
        /// </summary>
        protected Animator m_animator { get; private set; }
        

        /// <summary>
        /// The animator is stored before SetStateMachine, so an override can already use m_animator
        /// there.
        /// </summary>
        public void Initialize(UnityEngine.Animator animator, StateMachineBehaviour smBase)
        {
            // Set reference to animator
            m_animator = animator;

            // Is has to be overridden in the behaviors, to properly work
            SetStateMachine(smBase);
        }

        /// <summary>
        /// Set this state as current state in the state machine it is contained in, that it can properly communicate with other
        /// states and the state machine itself.
        /// </summary>
        protected abstract void SetStateMachine(StateMachineBehaviour smBase);

        /// <summary>
        /// Be aware that queuing this acts like a queued animator trigger. Meaning,
        /// that only half of the animator transition time is waited before triggering the next
        /// function.
        /// </summary>
        protected int GetTransitionHash(int layerIndex)
        {
            if (m_animator == null)
            {
                Console.LogError(this, ConsoleCategory.STATE_MACHINE, "Animator null in State_Base -> {0}", this.name);
            }

            AnimatorTransitionInfo transitionInfo = m_animator.GetAnimatorTransitionInfo(layerIndex);
            int transitionHash = transitionInfo.nameHash;

            // A zero hash comes back when the layer has no active transition, for example with a
            // transition time of 0. The 0 is still returned to the caller.
            if (transitionHash == 0)
            {
                Console.LogWarning(ConsoleCategory.STATE_MACHINE, "Could not determine transitionHash, probably is transition time 0");
            }

            return transitionHash;
        }
    }
}
