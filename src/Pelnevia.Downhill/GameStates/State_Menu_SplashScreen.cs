using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_SplashScreen : State_Menu_Base
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            EventManager.AddListener(EventCollection.UI_SPLASHSCREEN_HIDE, OnHide);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
#if !UNITY_EDITOR
        if (UnityEngine.Input.anyKeyDown)
            TriggerSkipScreen();
#endif
        }

        void TriggerSkipScreen()
        {
            Console.LogDebug(ConsoleCategory.UI, "Skipping splash screen...");
            EventManager.TriggerEvent(EventCollection.UI_SPLASHSCREEN_HIDE);
        }

        void OnHide()
        {
            EventManager.RemoveListener(EventCollection.UI_SPLASHSCREEN_HIDE, OnHide);
            m_animator.SetTrigger(stateMachine.TRIGGER_ENTER_MENU);
        }
    }
}
