/*
 * Route overview state. On entry it shows the route screen, zooms the camera in and listens for
 * play-section and back events. It turns play-section events into the play trigger and back events
 * into the enter-menu trigger. When it is entered from play mode, it also raises the enter-menu
 * event and opens the route preview first. Exit removes the listeners and hides the screen.
 */
using UnityEngine;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.UI.Screens.Helper;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_RouteOverview : State_Menu_Base
    {
        private int hash_EnterFromPlayMode = Animator.StringToHash("PlayMode -> RouteOverview");

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The enter-menu event and the route preview are raised here only for the play-mode
            // transition; other entries skip them.
            if(GetTransitionHash(layerIndex) == hash_EnterFromPlayMode)
            {
                EventManager.TriggerEvent(EventCollection.ENTER_MENU_STATE);
                RoutePreview.GotoRoutePreview(false);
            }
            EventManager.AddListener(EventCollection.UI_PLAYSECTION_OPEN, OnPlaySection);
            EventManager.AddListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            // The UI back button and the input back action share one handler, and both are removed
            // again in OnStateExit.
            EventManager.AddListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            Pelnevia.Framework.Console.LogMessage("Open route map and go on from here...", ConsoleCategory.StateMachine);

            CameraManager.menuCamera.ZoomIn();
            RouteScreen.CreateOrShow<RouteScreen>(true);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close route map.", ConsoleCategory.StateMachine);

            EventManager.RemoveListener(EventCollection.UI_PLAYSECTION_OPEN, OnPlaySection);
            EventManager.RemoveListener(EventCollection.UI_MENU_BACK, OnBackToMainMenu);
            EventManager.RemoveListener(EventCollection.INPUT_MENU_BACK, OnBackToMainMenu);
            RouteScreen.Hide<RouteScreen>();
        }

        void OnPlaySection()
        {
            Pelnevia.Framework.Console.LogMessage("IF hasVehicle selected...", ConsoleCategory.StateMachine);
            // Sets the play trigger on each play-section event received while this state is
            // active.
            m_animator.SetTrigger(stateMachine.TRIGGER_PLAY);
        }

        void OnBackToMainMenu() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_MENU); }
    }
}
