/*
 * Main-menu state. On entry it shows the main menu screen and picks a camera move from the
 * transition it arrived by. While active, it turns route, settings and workshop open events into
 * the matching animator triggers. On exit it unsubscribes and hides the screen.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Downhill.UI.Screens.Helper;
using Pelnevia.Downhill.Players;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_MainMenu : State_Menu_Base
    {
        /// <summary>
        /// Hashes of full transition names, compared with the hash of the transition taken into
        /// this state.
        /// </summary>
        private int hash_EnterFromSplashScreen = Animator.StringToHash("SplashScreen -> MainMenu");
        private int hash_EnterFromWorkshop = Animator.StringToHash("Workshop -> MainMenu");

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Arriving from the workshop or the splash screen gets a dedicated camera move; any
            // other transition, or none, falls through to ZoomOut.
            int transitionHash = GetTransitionHash(layerIndex);
            MainMenuScreen.CreateOrShow<MainMenuScreen>(false);

            if (transitionHash == hash_EnterFromWorkshop)
                CameraManager.menuCamera.ReturnFromWorkshop();
            else if(transitionHash == hash_EnterFromSplashScreen)
                CameraManager.menuCamera.ZoomInFromSplash();
            else
                CameraManager.menuCamera.ZoomOut();

            // These listeners must be removed in OnStateExit with the same method groups;
            // otherwise UI events would keep setting triggers after this state is left.
            EventManager.AddListener(EventCollection.UI_ROUTE_OPEN, OnEnterRoute);
            EventManager.AddListener(EventCollection.UI_SETTINGS_OPEN, OnEnterSettings);
            EventManager.AddListener(EventCollection.UI_WORKSHOP_OPEN, OnEnterWorkshop);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Pelnevia.Framework.Console.LogMessage("Close MainMenu.", ConsoleCategory.StateMachine);

            EventManager.RemoveListener(EventCollection.UI_ROUTE_OPEN, OnEnterRoute);
            EventManager.RemoveListener(EventCollection.UI_SETTINGS_OPEN, OnEnterSettings);
            EventManager.RemoveListener(EventCollection.UI_WORKSHOP_OPEN, OnEnterWorkshop);

            MainMenuScreen.Hide<MainMenuScreen>();
        }

        /// <summary>
        /// Each handler only sets one trigger; the transition it causes is defined by the animator
        /// controller.
        /// </summary>
        void OnEnterRoute() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_ROUTE); }
        void OnEnterSettings() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_SETTINGS); }
        void OnEnterWorkshop() { m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_WORKSHOP); }
    }
}
