/*
 * Menu state that only logs on entry and exit. It shows no screen and registers no listeners, so
 * any transition out of it has to come from the controller or from other code.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_PlayRoute : State_Menu_Base
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Open route map and go on from here...", ConsoleCategory.StateMachine);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close route map and return to main menu...", ConsoleCategory.StateMachine);
        }
    }
}
