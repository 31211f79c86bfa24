/*
 * Keyboard debug cheats. They work only during play, when the active GameConfig enables cheats,
 * and once a short start delay has passed. Event listeners toggle the play state and a text-mode
 * flag. Update maps PageUp and PageDown to section win and lose events, F5 to a reboot, keys 1 to
 * 9 and 0 to sections 0 to 9, and Ctrl+Period to a section restart. Text mode blocks only the
 * number keys and Ctrl+Period.
 */
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelnevia.Downhill.Debugging {
    using Input = UnityEngine.Input; // Pelnevia.Downhill.Input (a namespace) would hide UnityEngine.Input here
    public class Cheats : MonoBehaviour {
        /// <summary>
        /// Set by INGAME_START and cleared by INGAME_STOP.
        /// </summary>
        bool m_active;
        bool m_textModeOverride;
        /// <summary>
        /// The GameTime value before which Update ignores all cheat keys.
        /// </summary>
        float m_timeout;

        private void OnEnable() {
            EventManager.AddListener(EventCollection.INGAME_START, OnPlay);
            EventManager.AddListener(EventCollection.INGAME_STOP, OnStopPlay);
            EventManager.AddListener(EventCollection.EXIT_GAME, Reboot);

            EventManager.AddListener(EventCollection.TEXTMODE_ENTERED, EnterTextMode);
            EventManager.AddListener(EventCollection.TEXTMODE_EXITED, ExitTextMode);
        }
        /// <summary>
        /// Removes exactly the listeners that OnEnable added, so a disabled component receives none
        /// of these events.
        /// </summary>
        private void OnDisable() {
            EventManager.RemoveListener(EventCollection.INGAME_START, OnPlay);
            EventManager.RemoveListener(EventCollection.INGAME_STOP, OnStopPlay);
            EventManager.RemoveListener(EventCollection.EXIT_GAME, Reboot);

            EventManager.RemoveListener(EventCollection.TEXTMODE_ENTERED, EnterTextMode);
            EventManager.RemoveListener(EventCollection.TEXTMODE_EXITED, ExitTextMode);
        }

        void OnPlay() {
            // ! wait until player is spawned !
            // *assuming player prefab being placed approx. 1s after START
            m_timeout = GameTime.time + 1.0f;
            // Example: play starting at time 10.0 enables the keys from 11.0.
            m_active = true;
            DebuggingOutput.AddOutput("cheats_scene", "Cheats:\n" +
                                                    "\t[0-9]: Load section X of current track\n" +
                                                    "\t[Backspace]: Restart section\n" +
                                                    "\t[F5]: Reload game");
        }

        void OnStopPlay() {
            m_active = false;
        }

        void EnterTextMode() {
            m_textModeOverride = true;
        }

        void ExitTextMode() {
            m_textModeOverride = false;
        }

        void Update() {
            // cheatsEnabled is read every frame, so a config change takes effect at once.
            if (!(m_active && GameConfig.ActiveConfig.cheatsEnabled && m_timeout <= GameTime.time)) return;

            // checkpoint stuff
            if (Input.GetKeyDown(KeyCode.PageUp)) {
                EventManager.TriggerEvent(EventCollection.CHEAT_WIN_SECTION);
            }
            if (Input.GetKeyDown(KeyCode.PageDown)) {
                EventManager.TriggerEvent(EventCollection.CHEAT_LOOSE_SECTION);
            }
            if (Input.GetKeyDown(KeyCode.F5)) {
                Console.LogWarning("Will reload scene 0 -> hard reset!");
                Reboot();
            }

            // F5 and the PageUp and PageDown keys are checked above this return, so they still
            // work while typing.
            if (m_textModeOverride)
                return; // Typing in GUI-mode
            if(Input.GetKeyDown(KeyCode.Alpha1)) {
                // The top row maps Alpha1 to section 0 through Alpha9 to section 8, and Alpha0 to
                // section 9.
                GotoSection(0);
            }
            if(Input.GetKeyDown(KeyCode.Alpha2)) {
                GotoSection(1);
            }
            if(Input.GetKeyDown(KeyCode.Alpha3)) {
                GotoSection(2);
            }
            if(Input.GetKeyDown(KeyCode.Alpha4)) {
                GotoSection(3);
            }
            if(Input.GetKeyDown(KeyCode.Alpha5)) {
                GotoSection(4);
            }
            if(Input.GetKeyDown(KeyCode.Alpha6)) {
                GotoSection(5);
            }
            if(Input.GetKeyDown(KeyCode.Alpha7)) {
                GotoSection(6);
            }
            if(Input.GetKeyDown(KeyCode.Alpha8)) {
                GotoSection(7);
            }
            if(Input.GetKeyDown(KeyCode.Alpha9)) {
                GotoSection(8);
            }
            if(Input.GetKeyDown(KeyCode.Alpha0)) {
                GotoSection(9);
            }

            if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Period)) {
                EventManager.TriggerEvent(EventCollection.RESTART_SECTION);
            }
        }

        public void Reboot() {
            // Kind of a reboot: start at menu_0, clear all persistent variables in non-destructable gameobjects
            
            GameTime.CallDelayed(() => {
                // clear statics
                ScreenBase.Reboot();
                // Statics are reset before LoadScene(0), so scene 0 loads with the screen and
                // input state already cleared.
                InputManager.Reboot();

                SceneManager.LoadScene(0);
            },1);
        }

        void GotoSection(int sectionIndex) {
            // Does nothing when SelectRouteSection returns false.
            if (RouteManager.SelectRouteSection(sectionIndex)) {
                RestartSection();
            }
        }

        void RestartSection() {
            // give some time for player entering the game
            m_timeout = GameTime.time + 1.5f;
            // The timeout was set first, so cheat keys are ignored until it expires, even after
            // this delayed event.
            GameTime.CallDelayed(() => {
                EventManager.TriggerEvent(EventCollection.START_NEXT_SECTION);
            }, 1);
        }
    }
}
