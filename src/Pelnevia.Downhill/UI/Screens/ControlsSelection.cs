/*
 * Controls sub-screen that switches the gamepad mode between Absolute and Relative and the
 * keyboard/mouse mode between Combined and Individual. It writes each choice straight into the
 * player's InputMethod_AdaptiveSwitch. Initialize resolves that input method once; OnShow
 * subscribes to the gamepad next/previous events and redraws, and OnHide unsubscribes. Every
 * change calls UpdateUI, which clears the missing-device notices and, when configuration is
 * supported, shows the panels GameConfig enables, flags missing devices and activates the text and
 * explanations for the current modes. If the player's input is any other type, the handlers return
 * early and UpdateUI stops after clearing the notices.
 */
using TMPro;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.Input;
using UnityEngine;

namespace Pelnevia.Downhill.UI.Screens
{
    public class ControlsSelection : MonoBehaviour, ISubScreen
    {
        // input
        InputMethod_AdaptiveSwitch m_adaptiveInput = null;
        /// <summary>
        /// True only when the player's input is InputMethod_AdaptiveSwitch and GameConfig enables
        /// at least one panel. UpdateUI returns early when it is false, so it never reads
        /// m_adaptiveInput while that is null.
        /// </summary>
        bool m_controllerConfigSupported = false;

        // ui elements        
        [SerializeField] private TextMeshProUGUI m_gamepadModeSelectionDisplay = null;
        [SerializeField] private TextMeshProUGUI m_mouseKeyboardModeSelectionDisplay = null;

        /// <summary>
        /// Each panel is shown or hidden by its own GameConfig flag on every UpdateUI.
        /// </summary>
        [SerializeField] private GameObject m_gamepadControlSelectionPanel = null;
        [SerializeField] private GameObject m_keyboardMouseControlSelectionPanel = null;

        [SerializeField] private GameObject m_invertRelativeControlsDisplay = null;
        [SerializeField] private GameObject m_invertKeyboardControlsDisplay = null;

        /// <summary>
        /// UpdateUI turns both off, then turns on at most one to match the gamepad mode.
        /// </summary>
        [SerializeField] private GameObject m_absoluteGamepadExplanation = null;
        [SerializeField] private GameObject m_relativeGamepadExplanation = null;

        [SerializeField] private GameObject m_keyboardOnlyExplanation = null;
        [SerializeField] private GameObject m_mouseOnlyExplanation = null;
        [SerializeField] private GameObject m_mouseAndKeyboardExplanation = null;

        /// <summary>
        /// UpdateUI switches these three off first, even when configuration is unsupported, so they
        /// must be assigned in the Inspector.
        /// </summary>
        [SerializeField] private GameObject m_noControllerInfoDisplay = null;
        [SerializeField] private GameObject m_noMouseInfoDisplay = null;
        [SerializeField] private GameObject m_noKeyboardInfoDisplay = null;

        #region ISubScreen implementation
        /// call once before it is shown for the first time
        public void Initialize()
        {
            // GetInputMethod recomputes this flag and clears it when the player's input is not the
            // adaptive type.
            m_controllerConfigSupported = GameConfig.ActiveConfig.showGamepadConfig || GameConfig.ActiveConfig.showKeyboardMouseConfig;
            GetInputMethod();
        }

        /// called when screen is displayed
        public float OnShow()
        {
            // Only the gamepad next/previous events are subscribed here; the keyboard/mouse
            // handlers are public methods with no subscription in this class.
            EventManager.AddListener(EventCollection.UI_NEXT_GAMEPADCONTROLS, OnNextGamepadControls);
            EventManager.AddListener(EventCollection.UI_PREVIOUS_GAMEPADCONTROLS, OnPreviousGamepadControls);
            gameObject.SetActive(true);
            // Redrawing on each show picks up device availability as it is at that moment.
            UpdateUI();
            return 0.5f;
        }

        // called when screen is hidden
        public float OnHide()
        {
            EventManager.RemoveListener(EventCollection.UI_NEXT_GAMEPADCONTROLS, OnNextGamepadControls);
            EventManager.RemoveListener(EventCollection.UI_PREVIOUS_GAMEPADCONTROLS, OnPreviousGamepadControls);
            gameObject.SetActive(false);
            return 0.5f;
        }
        #endregion

        /// <summary>
        /// With only two choices, next and previous make the same toggle: Absolute becomes
        /// Relative, and any other value, RelativeInverted included, becomes Absolute.
        /// </summary>
        public void OnNextGamepadControls()
        {
            if (m_adaptiveInput == null)
            {
                return;
            }

            if (m_adaptiveInput.GamepadConfig == GamepadConfigurations.Absolute)
            {
                m_adaptiveInput.GamepadConfig = GamepadConfigurations.Relative;
            }
            else
            {
                m_adaptiveInput.GamepadConfig = GamepadConfigurations.Absolute;
            }
            UpdateUI();
        }

        /// <summary>
        /// Same toggle as OnNextGamepadControls; for example, Relative becomes Absolute whichever
        /// direction is pressed.
        /// </summary>
        public void OnPreviousGamepadControls()
        {
            if (m_adaptiveInput == null)
            {
                return;
            }

            if (m_adaptiveInput.GamepadConfig == GamepadConfigurations.Absolute)
            {
                m_adaptiveInput.GamepadConfig = GamepadConfigurations.Relative;
            }
            else
            {
                m_adaptiveInput.GamepadConfig = GamepadConfigurations.Absolute;
            }
            UpdateUI();
        }

        /// <summary>
        /// Combined becomes Individual, and any other value becomes Combined; the previous handler
        /// below does the same.
        /// </summary>
        public void OnNextKeyboardMouseControls()
        {
            if (m_adaptiveInput == null)
            {
                return;
            }

            if (m_adaptiveInput.KeyboardMouseConfig == MouseKeyboardMode.Combined)
            {
                m_adaptiveInput.KeyboardMouseConfig = MouseKeyboardMode.Individual;
            }
            else
            {
                m_adaptiveInput.KeyboardMouseConfig = MouseKeyboardMode.Combined;
            }
            UpdateUI();
        }

        public void OnPreviousKeyboardMouseControls()
        {
            if (m_adaptiveInput == null)
            {
                return;
            }

            if (m_adaptiveInput.KeyboardMouseConfig == MouseKeyboardMode.Combined)
            {
                m_adaptiveInput.KeyboardMouseConfig = MouseKeyboardMode.Individual;
            }
            else
            {
                m_adaptiveInput.KeyboardMouseConfig = MouseKeyboardMode.Combined;
            }
            UpdateUI();
        }


        #region Helper Functions
        /// <summary>
        /// Example: gamepad config on, keyboard/mouse config off, no gamepad present, mode
        /// Relative. The notices are cleared, the gamepad panel is shown and the keyboard panel
        /// hidden, the no-controller notice comes on, and the text reads "Left/Right Controls" with
        /// the relative explanation. The keyboard text is still set from its mode, although its
        /// panel is hidden.
        /// </summary>
        private void UpdateUI()
        {
            m_noKeyboardInfoDisplay.SetActive(false);
            m_noMouseInfoDisplay.SetActive(false);
            m_noControllerInfoDisplay.SetActive(false);

            if (!m_controllerConfigSupported)
            {
                return;
            }

            m_gamepadControlSelectionPanel.SetActive(GameConfig.ActiveConfig.showGamepadConfig);
            m_keyboardMouseControlSelectionPanel.SetActive(GameConfig.ActiveConfig.showKeyboardMouseConfig);

            // A notice appears only if its panel is enabled and the device is missing; mouse and
            // keyboard are checked separately, so both notices can appear together.
            if (GameConfig.ActiveConfig.showGamepadConfig && !m_adaptiveInput.GamepadAvailable)
            {
                m_noControllerInfoDisplay.SetActive(true);
            }

            if (GameConfig.ActiveConfig.showKeyboardMouseConfig && !m_adaptiveInput.MouseAvailable)
            {
                m_noMouseInfoDisplay.SetActive(true);
            }

            if (GameConfig.ActiveConfig.showKeyboardMouseConfig && !m_adaptiveInput.KeyboardAvailable)
            {
                m_noKeyboardInfoDisplay.SetActive(true);
            }

            GamepadConfigurations gamepadConfig = m_adaptiveInput.GamepadConfig;
            MouseKeyboardMode keyboardMouseConfig = m_adaptiveInput.KeyboardMouseConfig;

            // Every explanation is reset before the current one is enabled, so a toggle never
            // leaves the previous mode's explanation visible.
            m_absoluteGamepadExplanation.SetActive(false);
            m_relativeGamepadExplanation.SetActive(false);

            m_keyboardOnlyExplanation.SetActive(false);
            m_mouseOnlyExplanation.SetActive(false);
            m_mouseAndKeyboardExplanation.SetActive(false);

            m_invertKeyboardControlsDisplay.SetActive(false);
            m_invertRelativeControlsDisplay.SetActive(false);

            // For a gamepad value other than these three, the text keeps its last value and no
            // gamepad explanation is shown.
            if (gamepadConfig == GamepadConfigurations.Absolute)
            {
                m_gamepadModeSelectionDisplay.text = "Screen-based Controls";
                m_absoluteGamepadExplanation.SetActive(true);
            }
            else if (gamepadConfig == GamepadConfigurations.Relative || gamepadConfig == GamepadConfigurations.RelativeInverted)
            {
                m_gamepadModeSelectionDisplay.text = "Left/Right Controls";
                m_relativeGamepadExplanation.SetActive(true);
            }

            // Individual shows both the mouse-only and the keyboard-only explanation at once.
            if (keyboardMouseConfig == MouseKeyboardMode.Individual)
            {
                m_mouseKeyboardModeSelectionDisplay.text = "Keyboard or Mouse Controls";
                m_mouseOnlyExplanation.SetActive(true);
                m_keyboardOnlyExplanation.SetActive(true);
            }

            if (keyboardMouseConfig == MouseKeyboardMode.Combined)
            {
                m_mouseKeyboardModeSelectionDisplay.text = "Keyboard and Mouse Controls";
                m_mouseAndKeyboardExplanation.SetActive(true);
            }
        }

        void GetInputMethod()
        {
            InputMethod currentControls = InputManager.GetInput(PlayerManager.player.ID);

            // An exact type match: a subclass of InputMethod_AdaptiveSwitch fails this test and is
            // treated as unsupported.
            if (currentControls.GetType().Equals(typeof(InputMethod_AdaptiveSwitch)))
            {
                m_adaptiveInput = (InputMethod_AdaptiveSwitch)currentControls;
                m_controllerConfigSupported = GameConfig.ActiveConfig.showGamepadConfig || GameConfig.ActiveConfig.showKeyboardMouseConfig;
            }
            else
            {
                Console.LogWarning(ConsoleCategory.UI, "ControlsSelection currently only works with new InputMethod_AdaptiveSwitch");
                m_adaptiveInput = null;
                m_controllerConfigSupported = false;
            }

            // Draws once during Initialize; OnShow draws again with current device state.
            UpdateUI();
        }
        #endregion
    }
}
