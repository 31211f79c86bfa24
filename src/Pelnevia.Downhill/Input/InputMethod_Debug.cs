/*
 * Supplies constant steering and acceleration from serialized fields, always reports the user as
 * active and never boosts. After a level is finished, it opens the main menu after a short delay.
 */
using System;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill.Input
{
    /// <summary>
    /// Input that has a customizable constant input.
    /// </summary>
    public class InputMethod_Debug : InputMethod
    {
        [SerializeField] private float m_constSteering;
        [SerializeField] private float m_constAcceleration = 0.5f;

        public InputMethod_Debug() : base() { }

        public override void GetInput(out float steering, out float acceleration)
        {
            steering = m_constSteering;
            acceleration = m_constAcceleration;
        }

        public override bool BoostActive
        {
            get { return false; }
        }

        public override bool IsUserActive
        {
            get
            {
                return true;
            }
        }

        public override string ModeDescription
        {
            get
            {
                return "InputMethod_Debug";
            }
        }

        protected override void OnInitialize(int playerID)
        {
            // This FINISHED_LEVEL listener is the only registration; OnDestroy removes it before
            // destroying the object.
            EventManager.AddListener(EventCollection.FINISHED_LEVEL, RestartRun);
        }

        public override void RegisterJumpEventReceiver(Action callback)
        {
        }

        public override void OnDestroy()
        {
            EventManager.RemoveListener(EventCollection.FINISHED_LEVEL, RestartRun);
            UnityEngine.Object.Destroy(this.gameObject);
        }

        protected override void OnActivePlayModeChange()
        {

        }

        protected override void OnGlobalPlayModeChange()
        {
        }

        protected override void OnUpdate()
        {

        }

        /// <summary>
        /// Runs on FINISHED_LEVEL and opens the main menu after a delay of 1 through
        /// GameTime.CallDelayed.
        /// </summary>
        private void RestartRun()
        {
            GameTime.CallDelayed(()=>
            {
                EventManager.TriggerEvent(EventCollection.OPEN_MAIN_MENU);
            }, 1);
        }
    }
}
