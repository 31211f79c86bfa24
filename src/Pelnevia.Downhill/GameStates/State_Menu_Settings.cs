/*
 * Settings state. It shows the settings screen with the menu camera in overlay mode and, while
 * active, maps both the UI back and input back events to the enter-menu trigger. Exit removes both
 * listeners and hides the screen.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.UI.Screens;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_Settings : State_Menu_Base
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Enter Settings", ConsoleCategory.StateMachine);

            // Paired with the removals in OnStateExit; both back events end in the same trigger.
            EventManager.AddListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            EventManager.AddListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            Pelnevia.Downhill.UI.Screens.SettingsScreen.CreateOrShow<SettingsScreen>(true);
            // The camera switches to its overlay mode after the screen is requested, so the menu
            // stays behind the settings.
            CameraManager.menuCamera.OverlayMenu();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close Settings", ConsoleCategory.StateMachine);

            EventManager.RemoveListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            EventManager.RemoveListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            Pelnevia.Downhill.UI.Screens.SettingsScreen.Hide<SettingsScreen>();
        }

        void OnBackToMainMenu() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_MENU); }
    }
}
