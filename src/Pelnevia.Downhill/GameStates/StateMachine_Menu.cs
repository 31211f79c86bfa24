/*
 * A Unity Animator sub-state-machine behaviour that sets up the menu flow each time it is entered.
 * It stores the animator, hashes the trigger names into the public TRIGGER_ properties and clears
 * those triggers. It then passes the animator and itself to every State_Menu_Base behaviour on the
 * animator and raises the enter-menu event. The menu states read the TRIGGER_ properties from it
 * to request transitions, and leaving the sub-machine raises the exit-menu event.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.GameStates
{
    public class StateMachine_Menu : StateMachineBehaviour
    {
        // Called when state machine starts
        public sealed override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) 
        {
            // The order matters: ResetTrigger reads the hash properties, which stay 0 until
            // InitializeHashValues assigns them, so hashing must come first.
            m_animator = animator; 
            InitializeHashValues();
            // Unity triggers stay set until a transition consumes them, so clearing them here
            // keeps one left over from an earlier visit from firing right after entry.
            ResetTrigger();
            InitializeBehaviours();
            OnEnter();  
        }

        public sealed override void OnStateMachineExit(Animator animator, int stateMachinePathHash) { OnExit(); }
        /// <summary>
        /// These playable overloads are sealed and empty, so subclasses cannot hook them; only the
        /// plain Enter/Exit overloads do any work.
        /// </summary>
        public sealed override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
        public sealed override void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }


        void InitializeHashValues()
        {
            Console.LogDebug(ConsoleCategory.StateMachine, "Init menu hash values");
            TRIGGER_ENTER_MENU = Animator.StringToHash("EnterMenu");
            TRIGGER_ENTER_WORKSHOP = Animator.StringToHash("EnterWorkshop");
            TRIGGER_ENTER_VEHICLE_SELECTION = Animator.StringToHash("EnterVehicleSelection");
            TRIGGER_ENTER_ROUTE = Animator.StringToHash("EnterRoute");
            TRIGGER_ENTER_SETTINGS = Animator.StringToHash("EnterSettings");
            TRIGGER_PLAY = Animator.StringToHash("EnterPlay");
        }

        void InitializeBehaviours()
        {
            // Every State_Menu_Base behaviour on this animator gets the same animator and this
            // machine, which is how the menu states reach the trigger hashes.
            State_Menu_Base[] stateMachineBases = m_animator.GetBehaviours<State_Menu_Base>();
            for (int i = 0; i < stateMachineBases.Length; i++)
            {
                stateMachineBases[i].Initialize(m_animator, this);
            }
        }

        void ResetTrigger()
        {
            m_animator.ResetTrigger(TRIGGER_ENTER_MENU);
            m_animator.ResetTrigger(TRIGGER_ENTER_WORKSHOP);
            m_animator.ResetTrigger(TRIGGER_ENTER_VEHICLE_SELECTION);
            m_animator.ResetTrigger(TRIGGER_ENTER_ROUTE);
            m_animator.ResetTrigger(TRIGGER_ENTER_SETTINGS);
            m_animator.ResetTrigger(TRIGGER_PLAY);
        }

        void OnEnter()
        {
            EventManager.TriggerEvent(EventCollection.ENTER_MENU_STATE);
        }

        void OnExit()
        {
            EventManager.TriggerEvent(EventCollection.EXIT_MENU_STATE);
        }

        /// <summary>
        /// Hashes come from Animator.StringToHash and are recomputed on every entry; the menu
        /// states pass them to SetTrigger.
        /// </summary>
        public int TRIGGER_ENTER_MENU { get; private set; }
        public int TRIGGER_ENTER_WORKSHOP { get; private set; }
        public int TRIGGER_ENTER_VEHICLE_SELECTION { get; private set; }
        public int TRIGGER_ENTER_ROUTE { get; private set; }
        public int TRIGGER_ENTER_SETTINGS { get; private set; }
        public int TRIGGER_PLAY { get; private set; }

        private Animator m_animator;
    }
}
