/*
 * Workshop state. It shows the workshop screen at once and moves the menu camera to the workshop
 * after a delay of 1. While active, UI and input back events map to the enter-menu trigger; exit
 * removes them and hides the screen.
 */
using UnityEngine;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_Workshop : State_Menu_Base
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Enter Workshop", ConsoleCategory.StateMachine);
            EventManager.AddListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            EventManager.AddListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            Pelnevia.Downhill.UI.Screens.WorkshopScreen.CreateOrShow<WorkshopScreen>(true);
            // The camera move waits 1 unit of GameTime, matching the 1.0 delay WorkshopScreen uses
            // before popping in its config panel.
            Pelnevia.Framework.GameTime.CallDelayed(CameraManager.menuCamera.GotoWorkshop, 1);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close Workshop", ConsoleCategory.StateMachine);
            
            // Must match the two AddListener calls in OnStateEnter so back events stop setting
            // triggers once the workshop is left.
            EventManager.RemoveListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            EventManager.RemoveListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            Pelnevia.Downhill.UI.Screens.WorkshopScreen.Hide<WorkshopScreen>();
        }

        void OnBackToMainMenu() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_MENU); }
    }
}
