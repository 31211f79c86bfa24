/*
 * Menu state that only logs on entry and exit. It registers no listeners and shows no screen, so
 * leaving it relies on the controller or on other code.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_VehicleSelection : State_Menu_Base
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Enter Vehicle Selection.", ConsoleCategory.StateMachine);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close Vehicle Selection.", ConsoleCategory.StateMachine);
        }
    }
}
