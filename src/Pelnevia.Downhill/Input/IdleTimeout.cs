/*
 * Resets the game after a period without player input. Input events, polled user activity and
 * leaving a blocking menu restart the countdown. Once started, a warning event fires m_warningTime
 * seconds before the deadline; at the deadline the timeout display is hidden and RESET_GAME is
 * triggered. While a game-over, pause or level-complete menu is open, the countdown is not
 * checked. The idle duration is kept in PlayerPrefs and can be changed at runtime with Ctrl and
 * plus or minus.
 */
using UnityEngine;
using Rewired;
using Pelnevia.Framework.EventSystem;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Input
{
    /// <summary>
    /// Simple script to reset the game this registers input events and resets if no input is made
    /// No input for 60 seconds
    /// </summary>
    public class IdleTimeout : MonoBehaviour
    {
        private static IdleTimeout s_instance;
        /// <summary>
        /// Seconds without input before a reset; Start replaces it with the stored PlayerPrefs
        /// value.
        /// </summary>
        private float m_resetIdleTime = 60;
        [SerializeField]
        private float m_warningTime = 10;

        private bool m_startedPlaying;
        private bool m_inBlockingMenu;
        /// <summary>
        /// Absolute Time.time deadlines. The initial 1000 is never compared before the first input,
        /// because Update checks the deadlines only after ResetByInput has set m_startedPlaying and
        /// called ResetTimer.
        /// </summary>
        private float m_resetTimeout = 1000;
        private float m_warningTimeout = 1000;
        private bool m_warningActive;

        #region accessors

        private static IdleTimeout Instance
        {
            get
            {
                // With no instance in the scene, a new GameObject carrying the component is
                // created on first access.
                if (s_instance == null)
                {
                    GameObject oIdleTimeout = new GameObject("IdleTimeout");
                    s_instance = oIdleTimeout.AddComponent<IdleTimeout>();
                }

                return s_instance;
            }
        }

        public static int RemainingTime
        {
            // Rounded up to whole seconds, so 7.2 seconds left reads as 8; the value goes negative
            // once the deadline has passed.
            get { return Mathf.CeilToInt(Instance.m_resetTimeout - Time.time); }
        }

        #endregion

        private void Awake()
        {
            // The last IdleTimeout to wake replaces any earlier one as the static instance.
            s_instance = this;
        }

        IEnumerator Start()
        {
            // Because the usePlayerPrefs will be active later, we wait a few frames and display it then
            m_resetIdleTime = PlayerPrefs.GetFloat("demoResetTimer", 60);

            yield return null;
            yield return null;
            yield return null;

            DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetIdleTime);
        }

        private void OnEnable()
        {
            EventManager.AddListener(EventCollection.INPUT_ALL, ResetByInput);
            EventManager.AddListener(EventCollection.MENU_GAME_OVER_ENTER, EnterBlockingMenu);
            EventManager.AddListener(EventCollection.MENU_PAUSE_ENTER, EnterBlockingMenu);
            EventManager.AddListener(EventCollection.MENU_LEVEL_COMPLETE_ENTER, EnterBlockingMenu);
            EventManager.AddListener(EventCollection.MENU_MAIN_EXIT, LeaveBlockingMenu);
            EventManager.AddListener(EventCollection.MENU_PAUSE_EXIT, LeaveBlockingMenu);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.INPUT_ALL, ResetByInput);
            EventManager.RemoveListener(EventCollection.MENU_GAME_OVER_ENTER, EnterBlockingMenu);
            EventManager.RemoveListener(EventCollection.MENU_PAUSE_ENTER, EnterBlockingMenu);
            EventManager.RemoveListener(EventCollection.MENU_LEVEL_COMPLETE_ENTER, EnterBlockingMenu);
            EventManager.RemoveListener(EventCollection.MENU_MAIN_EXIT, LeaveBlockingMenu);
            EventManager.RemoveListener(EventCollection.MENU_PAUSE_EXIT, LeaveBlockingMenu);
        }

        private void ModifiyResetTimes()
        {
            if (UnityEngine.Input.GetKey(KeyCode.LeftControl))
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Plus) || UnityEngine.Input.GetKeyDown(KeyCode.KeypadPlus))
                {
                    // Ctrl with plus raises the idle time by 10 seconds, up to 900 seconds (15
                    // minutes); Ctrl with minus lowers it by 10 down to 15. The new value is
                    // stored, but running deadlines move only at the next ResetTimer.
                    m_resetIdleTime = Mathf.Min(15 * 60, m_resetIdleTime + 10);
                    DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetIdleTime);
                    PlayerPrefs.SetFloat("demoResetTimer", m_resetIdleTime);
                    // Returning here keeps both keys from applying in the same frame.
                    return;
                }
            }
            if (UnityEngine.Input.GetKey(KeyCode.LeftControl))
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Minus) || UnityEngine.Input.GetKeyDown(KeyCode.KeypadMinus))
                {
                    m_resetIdleTime = Mathf.Max(15, m_resetIdleTime - 10);
                    DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetIdleTime);
                    PlayerPrefs.SetFloat("demoResetTimer", m_resetIdleTime);
                }
            }
        }

        #region input callbacks

        private void ResetByInput()
        {
            m_startedPlaying = true;
            ResetTimer();
        }

        private void EnterBlockingMenu()
        {
            m_inBlockingMenu = true;
        }

        private void LeaveBlockingMenu()
        {
            m_inBlockingMenu = false;
            // Leaving a blocking menu restarts the countdown, because its deadlines are absolute
            // times that kept running while the menu was open.
            ResetByInput();
        }

        #endregion

        private void ResetTimer()
        {
            m_resetTimeout = Time.time + m_resetIdleTime;
            // Worked: with a 60-second idle time, a 10-second warning and input at time 100, the
            // warning fires at 150 and the reset at 160.
            m_warningTimeout = m_resetTimeout - m_warningTime;

            // Reset the menu
            if (m_warningActive)
            {
                // Input during the warning tells the UI to reset and clears the warning, so a
                // later warning can fire again.
                EventManager.TriggerEvent(EventCollection.UI_RESET);
                m_warningActive = false;
            }

        }

        void Update()
        {
            ModifiyResetTimes();

            // Polled in addition to the INPUT_ALL event, so activity that raises no event still
            // holds off the reset.
            if (InputManager.input.IsUserActive)
            {
                ResetByInput();
            }

            // Handle reset and the display of the countdown
            if (m_startedPlaying && !m_inBlockingMenu)
            {
                // Nothing counts down before the first input after a reset, or while a blocking
                // menu is open.
                if (!m_warningActive)
                {
                    if (m_warningTimeout < Time.time)
                    {
                        // Show the warning
                        m_warningActive = true;
                        EventManager.TriggerEvent(EventCollection.DISPLAY_TIMEOUT_SHOW);
                    }
                }
                else
                {
                    if (m_resetTimeout < Time.time)
                    {
                        // start a reset
                        ResetTimer();
                        // The ResetTimer call above ran with the warning still active, so it also
                        // fired UI_RESET and cleared the warning. Clearing this flag stops any new
                        // countdown until the next input.
                        m_startedPlaying = false;
                        EventManager.TriggerEvent(EventCollection.DISPLAY_TIMEOUT_HIDE);

                        // I have added the RESET both to the normal game over menu procedure so it will also be triggered there.
                        // This goes in order to prevent the song victory menu to keep its current state which could differ.
                        EventManager.TriggerEvent(EventCollection.RESET_GAME);
                    }
                }
            }
        }
    }
}
