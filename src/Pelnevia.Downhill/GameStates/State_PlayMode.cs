/*
 * Play-mode state. On entry it stores the animator, listens for DRIVING_START and raises
 * START_PLAYMODE after a delay of 1. A DRIVING_START event sets the EnterRoute trigger, and exit
 * stops listening and raises FINISH_PLAYMODE.
 */
using UnityEngine;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class State_PlayMode : StateMachineBehaviour
    {
        private Animator m_animator;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Kept for OnQuitPlayMode, which fires later from an event and has no animator
            // parameter.
            m_animator = animator;
            EventManager.AddListener(EventCollection.DRIVING_START, OnQuitPlayMode);
            Pelnevia.Framework.GameTime.CallDelayed(delegate() { EventManager.TriggerEvent(EventCollection.START_PLAYMODE); }, 1);
        }
       
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            EventManager.RemoveListener(EventCollection.DRIVING_START, OnQuitPlayMode);
            EventManager.TriggerEvent(EventCollection.FINISH_PLAYMODE);
        }

        private void OnQuitPlayMode()
        {
            // This class does not derive from State_Menu_Base, so it hashes the name itself; it
            // must stay equal to the "EnterRoute" string hashed in StateMachine_Menu.
            m_animator.SetTrigger(Animator.StringToHash("EnterRoute"));
        }
    }
}
