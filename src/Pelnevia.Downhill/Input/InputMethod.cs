using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Players;
using Pelnevia.Framework;
using System.Collections;
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using System.Collections.Generic;

namespace Pelnevia.Downhill.Input
{
    /// <summary>
    /// This class normalizes the different input methods into a unified output.
    /// Each InputMethod does different calculations here to make the acceleration and steering values
    /// comparable. By doing this it is possible to switch other inputs during the game.
    /// </summary>
    public abstract class InputMethod : MonoBehaviour
    {
        // Player reference to external player script
        protected IPlayer m_player = null;

        private Camera m_camera = null;
        private Transform m_cameraTransform = null;

        // Player variables
        private bool m_initialized;
        /// <summary>
        /// When set, the next Update skips OnUpdate exactly once and clears the flag.
        /// </summary>
        private bool m_globalPositionOffset;

        #region public interface

        /// <summary>
        /// Each input method overrides this function to provide its own processing pipeline for
        /// the necessary inputs for steering.
        /// </summary>
        /// <param name="steering">Steering as Input from -1 to 1.</param>
        /// <param name="acceleration">Acceleration as Input from -1 to 1. Boost might be from 1 to 2.</param>
        public abstract void GetInput(out float steering, out float acceleration);

        public virtual void SetHapticFeedbackActive(bool enable) { }
        public virtual void SetRumble(int playerID, float strength, float duration) { }

        public abstract void RegisterJumpEventReceiver(System.Action callback);

        // Each input method needs a convenience method as input interface
        public abstract bool BoostActive { get; }
        public abstract bool IsUserActive { get; }
        
        public abstract void OnDestroy();
        public abstract string ModeDescription { get; }
        protected abstract void OnGlobalPlayModeChange();
        protected abstract void OnActivePlayModeChange();
        protected abstract void OnInitialize(int playerID);
        protected abstract void OnUpdate();

        #endregion

        /// <summary>
        /// Defines if the input is currently in any menu and in the main menu
        /// </summary>
        bool m_isInAnyMenu = true, m_isInMainMenu = true;

        #region Accessors

        protected bool IsInitialized { get { return m_initialized; } }
        protected bool IsInAnyMenu { get { return m_isInAnyMenu; } }
        protected bool IsInMainMenu { get { return m_isInMainMenu; } }

        #endregion

        #region reference getters

        /// <summary>
        /// Cached lazily. It stays null and is retried on every call until CameraManager.playCamera
        /// exists, and it is fetched again if the cached camera has been destroyed.
        /// </summary>
        protected Camera GetMainCamera()
        {
            if (m_camera == null)
            {
                IPlayCamera playCamera = CameraManager.playCamera;
                if(playCamera != null)
                    m_camera = playCamera.camera;
            }

            return m_camera;
        }

        /// <summary>
        /// The transform is cached separately and only fetched again once it becomes null, not when
        /// a different camera appears.
        /// </summary>
        protected Transform GetMainCameraTransform()
        {
            if (m_cameraTransform == null)
            {
                Camera camera = GetMainCamera();

                if (camera != null)
                {
                    m_cameraTransform = camera.transform;
                }
            }

            return m_cameraTransform;
        }

        protected Transform GetPlayerTransform()
        {
            if (m_player != null && m_player.instance != null)
            {
                return m_player.instance.playerTransform;
            }

            return null;
        }

        #endregion

        #region interface methods

        /// <summary>
        /// Register listener for the menu events and fetch the player
        /// </summary>
        public void Initialize(int playerID)
        {
            // A second call is ignored, so listeners are never added twice. OnInitialize runs
            // before m_player is fetched, so overrides cannot rely on m_player there.
            if (m_initialized)
            {
                return;
            }

            OnInitialize(playerID);

            EventManager.AddListener(EventCollection.PLAYER_READY_TO_RUN, OnReadyToRun);
            EventManager.AddListener(EventCollection.MENU_PAUSE_EXIT, ActivePlayModeEnter);
            EventManager.AddListener(EventCollection.MENU_PAUSE_ENTER, ActivePlayModeExit);
            EventManager.AddListener(EventCollection.MENU_GAME_OVER_ENTER, ActivePlayModeExit);
            EventManager.AddListener(EventCollection.MENU_MAIN_ENTER, ActivePlayModeExit);
            EventManager.AddListener(EventCollection.MENU_MAIN_EXIT, GlobalPlayModeEnter);
            // MENU_MAIN_ENTER has two listeners: it leaves active play and also marks the main
            // menu.
            EventManager.AddListener(EventCollection.MENU_MAIN_ENTER, GlobalPlayModeExit);
            EventManager.AddListener(EventCollection.PLAYER_FINISHED, ActivePlayModeExit);

            m_player = PlayerManager.GetPlayerByID(playerID);
            m_globalPositionOffset = false;
            m_initialized = true;
        }

        /// <summary>
        /// This is a typical shotgun destructor like function. It should be called from the owners OnDestroy()
        /// event message.
        /// </summary>
        public void Destroy()
        {
            // This list must mirror the listeners added in Initialize, or handlers stay registered
            // on the EventManager.
            EventManager.RemoveListener(EventCollection.PLAYER_READY_TO_RUN, OnReadyToRun);
            EventManager.RemoveListener(EventCollection.MENU_PAUSE_EXIT, ActivePlayModeEnter);
            EventManager.RemoveListener(EventCollection.MENU_PAUSE_ENTER, ActivePlayModeExit);
            EventManager.RemoveListener(EventCollection.MENU_GAME_OVER_ENTER, ActivePlayModeExit);
            EventManager.RemoveListener(EventCollection.MENU_MAIN_ENTER, ActivePlayModeExit);
            EventManager.RemoveListener(EventCollection.MENU_MAIN_EXIT, GlobalPlayModeEnter);
            EventManager.RemoveListener(EventCollection.MENU_MAIN_ENTER, GlobalPlayModeExit);
            EventManager.RemoveListener(EventCollection.PLAYER_FINISHED, ActivePlayModeExit);

            OnDestroy();
        }

        #endregion

        public void ApplyGlobalPositionOffset()
        {
            m_globalPositionOffset = true;
        }

        void Update()
        {
            // Before Initialize, no OnUpdate ever runs.
            if (!IsInitialized)
            {
                return;
            }

            // skip one frame after reset occured
            if (m_globalPositionOffset)
            {
                m_globalPositionOffset = false;
            }
            else
            {
                OnUpdate();
            }
        }

        #region play and main menu state enter and exit events

        /// <summary>
        /// Listener for the readyToRun call on the player.
        /// </summary>
        private void OnReadyToRun()
        {
            // Need to be here for calibration when mouse distance based
            ActivePlayModeEnter();
            // Play mode is entered before the coroutine starts, so overrides see the mode change
            // before any input is awaited.
            StartCoroutine(CheckForInput());
        }

        /// <summary>
        /// Wait a bit for input to make sure that initial joystick movements do not mess up
        /// the "play time" reset
        /// </summary>
        IEnumerator CheckForInput()
        {
            // After 0.25 s this polls every frame until IsUserActive. ON_INPUT_STARTED fires once
            // per ready-to-run; without activity the coroutine keeps waiting.
            yield return new WaitForSeconds(0.25f);

            while (!IsUserActive)
            {
                yield return null;
            }

            EventManager.TriggerEvent(EventCollection.ON_INPUT_STARTED);
        }

        private void ActivePlayModeEnter()
        {
            // The guard means OnActivePlayModeChange fires only on a real change. A pause followed
            // by game over calls it once.
            if (m_isInAnyMenu)
            {
                Console.LogDebug(ConsoleCategory.INPUT, "InputMethod now in play mode. [Player: {0}]", m_player.ID);
                m_isInAnyMenu = false;
                OnActivePlayModeChange();
            }
        }

        private void ActivePlayModeExit()
        {
            if (!m_isInAnyMenu)
            {
                Console.LogDebug(ConsoleCategory.INPUT, "InputMethod now in menu mode. [Player: {0}]", m_player.ID);
                m_isInAnyMenu = true;
                OnActivePlayModeChange();
            }
        }

        /// <summary>
        /// There is no guard here: every main-menu enter or exit calls OnGlobalPlayModeChange, even
        /// if the flag is unchanged.
        /// </summary>
        private void GlobalPlayModeExit()
        {
            m_isInMainMenu = true;
            OnGlobalPlayModeChange();
        }

        private void GlobalPlayModeEnter()
        {
            m_isInMainMenu = false;
            OnGlobalPlayModeChange();
        }

        #endregion
    }
}
