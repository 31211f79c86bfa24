// Stand-in for Unity's UnityEngine.StateMachineBehaviour, AnimatorStateInfo and AnimatorTransitionInfo (the real engine cannot be had here).
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    /// <summary>
    /// A script on a state or a sub-state machine of an animator controller. The Animator calls these hooks
    /// (see RuntimeAnimatorController for when); the base versions do nothing.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }

        /// <summary>Called right after the plain form, as Unity 5 calls both.</summary>
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
        {
        }

        /// <summary>Called right after the plain form, as Unity 5 calls both.</summary>
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
        {
        }
    }

    /// <summary>The state a callback is about; the game only passes it along, so it carries nothing readable.</summary>
    public struct AnimatorStateInfo
    {
    }

    /// <summary>The transition an Animator is in (all zero when it is in none).</summary>
    public struct AnimatorTransitionInfo
    {
        private readonly int m_nameHash;

        internal AnimatorTransitionInfo(int nameHash)
        {
            m_nameHash = nameHash;
        }

        /// <summary>Animator.StringToHash("From -> To") of the running transition, 0 when there is none.</summary>
        public int nameHash
        {
            get { return m_nameHash; }
        }
    }
}
