/*
 * Base for menu states that keeps the StateMachine_Menu handed to SetStateMachine, so subclasses
 * can read its trigger hashes.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.GameStates
{
    public class State_Menu_Base : State_Base
    {
        private StateMachine_Menu m_stateMachineBase;

        protected StateMachine_Menu stateMachine { get { return m_stateMachineBase; } }

        protected override void SetStateMachine(StateMachineBehaviour stateMachineBase)
        {
            // A direct cast: any other behaviour type throws InvalidCastException.
            m_stateMachineBase = (StateMachine_Menu)stateMachineBase;
        }
    }
}
