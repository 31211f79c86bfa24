/*
 * Single-route state. On entry it selects route section 0 and schedules the play trigger after a
 * delay of 1, so play starts on that section without user input. Arriving from play mode also
 * raises the enter-menu event.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_SingleRouteMode : State_Menu_Base
    {
        private int hash_EnterFromPlayMode = Animator.StringToHash("PlayMode -> SingleRouteMode");

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (GetTransitionHash(layerIndex) == hash_EnterFromPlayMode)
            {
                EventManager.TriggerEvent(EventCollection.ENTER_MENU_STATE);
            }
            // Scheduled before the next line runs, but delayed by 1, so SelectRouteSection(0) has
            // already happened when the play trigger is set.
            Pelnevia.Framework.GameTime.CallDelayed(OnPlaySection, 1);
            RouteManager.SelectRouteSection(0);
            Console.LogDebug("Enter SingleRouteMode state", ConsoleCategory.StateMachine);
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Console.LogDebug("Exit SingleRouteMode state.", ConsoleCategory.StateMachine);
        }

        void OnPlaySection() { m_animator.SetTrigger(stateMachine.TRIGGER_PLAY); }
    }
}
