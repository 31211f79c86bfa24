/*
 * Turns one player's Rewired input into smoothed steering and acceleration, following whichever
 * controller type Rewired reports as last active. OnInitialize must run first: it fetches the
 * Rewired player, builds the gamepad, mouse and keyboard device wrappers and loads their
 * configurations from SaveManager.Settings.Current. Configuration setters, text-mode events and
 * play mode changes push new state to all three devices through UpdateDeviceConfigurations. Each
 * OnUpdate turns button presses into EventManager events and, while a run is in progress, polls
 * the current device and damps its values into fields that GetInput clamps and returns. Cursor
 * visibility and rumble also follow the current device.
 */
using System;
using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Rewired;
using UnityEngine;
using Helper = Pelnevia.Framework.Helper;

namespace Pelnevia.Downhill.Input
{
    /// <summary>
    /// Implements a control scheme that switches between different input schemes between gamepad, mouse and keyboard
    /// depending on which has most recently been used by the player.
    /// Before switching any configuration can be set independently for all three devices.
    /// </summary>
    public class InputMethod_AdaptiveSwitch : InputMethod
    {
        // Configurations for different input modes
        private GamepadConfigurations m_gamepadConfiguration;
        private KeyboardConfigurations m_keyboardConfiguration;
        private MouseConfigurations m_mouseConfiguration;

        /// <summary>
        /// Passed as the smoothing argument to Helper.Math.Damp on every running frame, together
        /// with GameTime.deltaTime; its exact effect depends on that helper.
        /// </summary>
        [SerializeField] private float m_accelerationSmoothing = 0.95f;
        [SerializeField] private float m_steerSmoothing = 0.95f;

        // Input Devices
        private GamepadDevice m_gamepadInput;
        private MouseDevice m_mouseInput;
        private KeyboardDevice m_keyboardInput;

        // references
        private Player m_rewiredPlayer;

        // smoothed input
        private float m_filteredSteer;
        private float m_filteredAcceleration;
        /// <summary>
        /// True only when the device's boost button is held and the raw acceleration is not
        /// negative; cleared on every active play mode change.
        /// </summary>
        private bool m_boostActive;
        // currently active device
        private InputDevice m_currentInputDevice = InputDevice.Gamepad;
        private bool m_hapticFeedbackEnabled = true;
        /// <summary>
        /// Derived at initialization from the mouse configuration alone, and otherwise changed only
        /// through KeyboardMouseConfig.
        /// </summary>
        private MouseKeyboardMode m_mouseKeyboardMode;
        /// <summary>
        /// Set by OnActivePlayModeChange so that the next OnUpdate reads no input and only clears
        /// the flag.
        /// </summary>
        private bool m_modeChanged;
        /// <summary>
        /// While true, IsUserActive reports true and GameIsReadyAndRunning reports false, so no
        /// driving input is polled.
        /// </summary>
        private bool m_textInputMode;


        #region interface
        public override string ModeDescription
        {
            get
            {
                // Enum values print by name, so in combined mode this reads "MouseAndKeyboard
                // WithKeyboard MouseSteering".
                switch (m_currentInputDevice)
                {
                    case InputDevice.Gamepad:
                        return "Gamepad " + m_gamepadConfiguration.ToString();
                    case InputDevice.Mouse:
                        return "Mouse " + m_mouseConfiguration;
                    case InputDevice.Keyboard:
                        return "Keyboard " + m_keyboardConfiguration;
                    case InputDevice.MouseAndKeyboard:
                        return "MouseAndKeyboard " + m_mouseConfiguration.ToString() + " " + m_keyboardConfiguration.ToString();
                    default:
                        return "unknown";
                }
            }
        }

        public GamepadConfigurations GamepadConfig
        {
            get
            {
                return m_gamepadConfiguration;
            }
            set
            {
                // Acts only on a real change: the value is saved to settings and pushed to all
                // three devices.
                if (m_gamepadConfiguration != value)
                {
                    m_gamepadConfiguration = value;
                    SaveManager.Settings.Current.input_adaptiveGamepad = value;
                    UpdateDeviceConfigurations();
                }
            }
        }

        public MouseKeyboardMode KeyboardMouseConfig
        {
            get
            {
                return m_mouseKeyboardMode;
            }
            set
            {
                if (m_mouseKeyboardMode != value)
                {
                    m_mouseKeyboardMode = value;
                    // Combined pairs mouse WithKeyboard with keyboard MouseSteering; any other
                    // mode pairs DistanceBased with Default. UpdateActiveDevice checks exactly
                    // these values when mapping mouse or keyboard activity to MouseAndKeyboard.
                    // The current device itself is not switched here; that happens on the next
                    // controller activity.
                    if (m_mouseKeyboardMode == MouseKeyboardMode.Combined)
                    {
                        m_mouseConfiguration = MouseConfigurations.WithKeyboard;
                        m_keyboardConfiguration = KeyboardConfigurations.MouseSteering;
                    }
                    else
                    {
                        m_mouseConfiguration = MouseConfigurations.DistanceBased;
                        m_keyboardConfiguration = KeyboardConfigurations.Default;
                    }
                    SaveManager.Settings.Current.input_adaptiveKeyboard = m_keyboardConfiguration;
                    SaveManager.Settings.Current.input_adaptiveMouse = m_mouseConfiguration;
                    UpdateDeviceConfigurations();
                }
            }
        }

        /// <summary>
        /// Reports false until OnInitialize has fetched the Rewired player; after that it is true
        /// when at least one joystick is assigned.
        /// </summary>
        public bool GamepadAvailable
        {
            get
            {
                if (m_rewiredPlayer != null)
                    return m_rewiredPlayer.controllers.joystickCount > 0;
                else
                    return false;
            }
        }

        public bool MouseAvailable
        {
            get
            {
                if (m_rewiredPlayer != null)
                    return m_rewiredPlayer.controllers.hasMouse;
                else
                    return false;
            }
        }

        public bool KeyboardAvailable
        {
            get
            {
                if (m_rewiredPlayer != null)
                    return m_rewiredPlayer.controllers.hasKeyboard;
                else
                    return false;
            }
        }

        public override bool BoostActive
        {
            get
            {
                return m_boostActive;
            }
        }

        // Check if the current input device's IsActive flag is set
        public override bool IsUserActive
        {
            get
            {
                // Text entry counts as activity on any device and is checked first, because
                // GameIsReadyAndRunning returns false in text mode.
                if (m_textInputMode)
                    return true;

                if (!GameIsReadyAndRunning())
                    return false;
                switch (m_currentInputDevice)
                {
                    case InputDevice.Gamepad:
                        return m_gamepadInput.IsActive;
                    case InputDevice.Keyboard:
                        return m_keyboardInput.IsActive;
                    case InputDevice.Mouse:
                        return m_mouseInput.IsActive;
                    // In combined mode, activity on either the mouse or the keyboard is enough.
                    case InputDevice.MouseAndKeyboard:
                        return m_mouseInput.IsActive || m_keyboardInput.IsActive;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The Rewired player must be fetched before the devices are initialized, because they
        /// receive it. The saved haptic flag is applied through the setter. The three handlers
        /// registered here are removed in OnDisable.
        /// </summary>
        protected override void OnInitialize(int playerID)
        {
            m_rewiredPlayer = ReInput.players.GetPlayer(playerID);
            InitializeInputDevices();
            SetHapticFeedbackActive(SaveManager.Settings.Current.input_haptic);

            ReInput.controllers.AddLastActiveControllerChangedDelegate(OnActiveControllerChanged);
            EventManager.AddListener(EventCollection.ENTER_TEXT_INPUT_MODE, EnterTextMode);
            EventManager.AddListener(EventCollection.EXIT_TEXT_INPUT_MODE, ExitTextMode);
        }

        void OnDisable()
        {
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(OnActiveControllerChanged);
            EventManager.RemoveListener(EventCollection.ENTER_TEXT_INPUT_MODE, EnterTextMode);
            EventManager.RemoveListener(EventCollection.EXIT_TEXT_INPUT_MODE, ExitTextMode);
        }

        protected override void OnUpdate()
        {
            // Outside menus, input is ignored while the player is inactive; inside menus it is
            // always read.
            if (!ReInput.isReady)
                return;
            if ((!IsInAnyMenu) && (!m_player.Active))
                return;
            // Generic buttons are handled in menus and in play, but devices are polled only when
            // GameIsReadyAndRunning. The frame after a play mode change skips both.
            if (!m_modeChanged)
            {
                UpdateGenericInputs();
                if (GameIsReadyAndRunning())
                    UpdateInputsForRunningGame();
            }
            else
                m_modeChanged = false;
            // An asterisk marks each device in the current mode; in MouseAndKeyboard both keyboard
            // and mouse are starred.
            DebuggingOutput.AddOutput("input_active", string.Format("Input Active:\n\tGamepad: {0}{1}\n\tKeyboard: {2}{3}\n\tMouse: {4}{5}", m_gamepadInput.IsActive, m_currentInputDevice == InputDevice.Gamepad ? "*" : string.Empty, m_keyboardInput.IsActive,
                (m_currentInputDevice == InputDevice.MouseAndKeyboard || m_currentInputDevice == InputDevice.Keyboard) ? "*" : string.Empty, m_mouseInput.IsActive, (m_currentInputDevice == InputDevice.MouseAndKeyboard || m_currentInputDevice == InputDevice.Mouse) ? "*" : string.Empty));
        }

        // Checks if game is running
        private bool GameIsReadyAndRunning()
        {
            // Play counts as running only outside menus and text entry, and only once both the
            // main camera and the player transforms exist.
            if ((IsInAnyMenu) || (m_textInputMode))
                return false;
            if (GetMainCameraTransform() == null)
                return false;
            if (GetPlayerTransform() == null)
                return false;
            return true;
        }

        /// <summary>
        /// Polls nothing itself: it returns the values filtered by the last running update, clamped
        /// to [-1, 1]. For example, a filtered steer of 1.03 is returned as 1.
        /// </summary>
        public override void GetInput(out float steering, out float acceleration)
        {
            // Receive filtered input for steering and acceleration
            steering = Mathf.Clamp(m_filteredSteer, -1, 1);
            acceleration = Mathf.Clamp(m_filteredAcceleration, -1, 1);
        }

        public override void OnDestroy()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }

        public override void RegisterJumpEventReceiver(Action callback)
        {
        }

        /// <summary>
        /// Leaves text mode, re-applies the menu state to the devices, clears boost and suppresses
        /// input on the next frame. Filtered steering and acceleration keep their values.
        /// </summary>
        protected override void OnActivePlayModeChange()
        {
            m_textInputMode = false;
            UpdateDeviceConfigurations();
            m_boostActive = false;
            m_modeChanged = true;
        }

        /// <summary>
        /// Must run after any change to a configuration, the menu state or text mode, since devices
        /// read all of these only from here.
        /// </summary>
        private void UpdateDeviceConfigurations()
        {
            m_gamepadInput.CurrentConfiguration = m_gamepadConfiguration;
            m_mouseInput.CurrentConfiguration = m_mouseConfiguration;
            m_keyboardInput.CurrentConfiguration = m_keyboardConfiguration;
            m_gamepadInput.SetMode(IsInAnyMenu, m_textInputMode);
            m_mouseInput.SetMode(IsInAnyMenu, m_textInputMode);
            m_keyboardInput.SetMode(IsInAnyMenu, m_textInputMode);
        }

        /// <summary>
        /// Builds a readable label by reflection. Any public static field of RewiredConsts.Category
        /// whose int value equals categoryId appends its name. Then, in the nested
        /// RewiredConsts.Layout type named after the controller type, any field equal to layoutId
        /// appends its name. With no match, nothing is appended after "Cat:" or "Layout:". The
        /// casts require those fields to be ints.
        /// </summary>
        string ControllerMap2String(ControllerMap map)
        {
            string res = map.controllerType.ToString() + " Cat:";
            System.Reflection.FieldInfo[] fieldInfos;
            fieldInfos = typeof(RewiredConsts.Category).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var field in fieldInfos)
            {
                // Check if category id
                if ((int)field.GetValue(null) == map.categoryId)
                    res += field.Name;
            }
            res += " Layout:";
            System.Type[] nestedtypes;
            nestedtypes = typeof(RewiredConsts.Layout).GetNestedTypes(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (System.Type nestedType in nestedtypes)
            {
                if (nestedType.Name.Equals(map.controllerType.ToString()))
                {
                    fieldInfos = nestedType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                    foreach (var field in fieldInfos)
                    {
                        if ((int)field.GetValue(null) == map.layoutId)
                            res += field.Name;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Updates the cursor at once and again after a delay of 2 through GameTime.CallDelayed.
        /// </summary>
        protected override void OnGlobalPlayModeChange()
        {
            UpdateCursor();
            GameTime.CallDelayed(UpdateCursor, 2f);
        }

        private void UpdateCursor()
        {
            // The cursor shows in any menu, or in play while the current device is Mouse or
            // MouseAndKeyboard.
            Cursor.visible = ((IsInAnyMenu) || (m_currentInputDevice == InputDevice.Mouse || m_currentInputDevice == InputDevice.MouseAndKeyboard));
        }

        /// <summary>
        /// Registered with Rewired in OnInitialize and called whenever the last active controller
        /// changes.
        /// </summary>
        private void OnActiveControllerChanged(Controller controller)
        {
            Pelnevia.Framework.Console.LogDebug(ConsoleCategory.INPUT, "Active controller changed to {0} for unknown player.", controller.type.ToString());
            UpdateActiveDevice(controller);

            // FIX for rewired bug:
            UpdateCursor();
            GameTime.CallDelayed(UpdateCursor, 2f);
        }

        #endregion

        #region initialization
        /// <summary>
        /// Devices receive transform getter delegates rather than transforms, so they can look up
        /// the player and camera each time they need them.
        /// </summary>
        private void InitializeInputDevices()
        {
            // Rewired input devices to use
            m_gamepadInput = new GamepadDevice();
            m_mouseInput = new MouseDevice();
            m_keyboardInput = new KeyboardDevice();

            // Parameters that only affects respective device
            m_gamepadInput.Initialize(m_rewiredPlayer, GetPlayerTransform, GetMainCameraTransform);
            m_mouseInput.Initialize(m_rewiredPlayer, GetPlayerTransform, GetMainCameraTransform);
            m_keyboardInput.Initialize(m_rewiredPlayer, GetPlayerTransform, GetMainCameraTransform);

            // Parameters that affects all devices
            m_gamepadConfiguration = SaveManager.Settings.Current.input_adaptiveGamepad;
            m_mouseConfiguration = SaveManager.Settings.Current.input_adaptiveMouse;
            m_keyboardConfiguration = SaveManager.Settings.Current.input_adaptiveKeyboard;
            // Combined mode is inferred only from the mouse setting, so a saved WithKeyboard mouse
            // configuration always loads as Combined.
            m_mouseKeyboardMode = m_mouseConfiguration == MouseConfigurations.WithKeyboard ? MouseKeyboardMode.Combined : MouseKeyboardMode.Individual;
            UpdateDeviceConfigurations();
        }
        #endregion

        #region updateMethods
        // Update current method and update devices configuration
        // Also triggers event so external objects knows of change
        void UpdateActiveDevice(Controller activeController)
        {
            // Only switching between device families counts as a change. For example, current
            // Keyboard plus mouse movement with DistanceBased becomes Mouse and counts as a
            // change. Current MouseAndKeyboard plus a key press stays MouseAndKeyboard and does
            // not.
            bool changes = false;
            switch (activeController.type)
            {
                case ControllerType.Joystick:
                    if (m_currentInputDevice != InputDevice.Gamepad)
                        changes = true;
                    m_currentInputDevice = InputDevice.Gamepad;
                    break;
                case ControllerType.Mouse:
                    if (m_currentInputDevice != InputDevice.Mouse && m_currentInputDevice != InputDevice.MouseAndKeyboard)
                        changes = true;
                    if (m_mouseConfiguration == MouseConfigurations.WithKeyboard)
                        m_currentInputDevice = InputDevice.MouseAndKeyboard;
                    else
                        m_currentInputDevice = InputDevice.Mouse;
                    break;
                case ControllerType.Keyboard:
                    if (m_currentInputDevice != InputDevice.Keyboard && m_currentInputDevice != InputDevice.MouseAndKeyboard)
                        changes = true;
                    if (m_keyboardConfiguration == KeyboardConfigurations.MouseSteering)
                        m_currentInputDevice = InputDevice.MouseAndKeyboard;
                    else
                        m_currentInputDevice = InputDevice.Keyboard;
                    break;
                // Controllers of any other type are logged and leave the current device unchanged.
                case ControllerType.Custom:
                default:
                    // Not implemented
                    Pelnevia.Framework.Console.LogError(ConsoleCategory.INPUT, "Custom Rewired controller not implemented!");
                    break;
            }

            // A real change reconfigures the devices and fires INTERACTION_ICONS_CHANGED so that
            // listeners can refresh button icons.
            if (changes)
            {
                UpdateDeviceConfigurations();
                EventManager.TriggerEvent(EventCollection.INTERACTION_ICONS_CHANGED);
            }
        }

        // Some buttons to do the same thing for all controllers
        private void UpdateGenericInputs()
        {
            // When paused or not running, always enable
            if (IsInAnyMenu)
            {
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_CANCEL))
                    EventManager.TriggerEvent(EventCollection.CLICK_BACK);
                // In menus, PAUSE both fires CLICK_RESUME and reactivates this player through
                // PlayManager.
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.PAUSE))
                {
                    EventManager.TriggerEvent(EventCollection.CLICK_RESUME);
                    PlayManager.PlayerActivate(m_player.ID);
                }
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_ACTION_1))
                    EventManager.TriggerEvent(EventCollection.MAP_ZOOM_IN);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_ACTION_2))
                    EventManager.TriggerEvent(EventCollection.MAP_ZOOM_OUT);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_DOWN))
                    EventManager.TriggerEvent(EventCollection.CLICK_DOWN);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_RIGHT))
                    EventManager.TriggerEvent(EventCollection.RIGHT);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_LEFT))
                    EventManager.TriggerEvent(EventCollection.LEFT);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_UP))
                    EventManager.TriggerEvent(EventCollection.CLICK_UP);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.POPUP_NO))
                    EventManager.TriggerEvent(EventCollection.POPUP_NO);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.POPUP_YES))
                    EventManager.TriggerEvent(EventCollection.POPUP_YES);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.POPUP_CANCEL))
                    EventManager.TriggerEvent(EventCollection.POPUP_CANCEL);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.OPEN_CROSS_SETTINGS))
                    EventManager.TriggerEvent(EventCollection.OPEN_CROSS_SETTINGS);
            }
            else
            {
                // Outside menus, UI_CANCEL and PAUSE both pause, and UI_ACTION_2 fires
                // DEBUG_RANK_IN instead of zooming out.
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_CANCEL))
                    EventManager.TriggerEvent(EventCollection.PAUSE);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.PAUSE))
                    EventManager.TriggerEvent(EventCollection.PAUSE);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_ACTION_1))
                    EventManager.TriggerEvent(EventCollection.MAP_ZOOM_IN);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_ACTION_2))
                    EventManager.TriggerEvent(EventCollection.DEBUG_RANK_IN);
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.RESET_GAME))
                {
                    // The main menu opens only after a delay of 1 through GameTime.CallDelayed.
                    GameTime.CallDelayed(() =>
                    {
                        EventManager.TriggerEvent(EventCollection.OPEN_MAIN_MENU);
                    }, 1);
                }
                // Saves into Application.dataPath at twice the screen resolution. The name stamps
                // month, day, hour, minute and second, so two shots in the same second share a
                // name.
                if (m_rewiredPlayer.GetButtonDown(RewiredConsts.Action.SCREENSHOT))
                    Application.CaptureScreenshot(Application.dataPath + "/Screenshot_" + System.DateTime.Now.ToString("MM_dd-HH_mm_ss") + ".png", 2);
                // Uses Unity's built-in input state, not Rewired, so any key or button triggers
                // this event.
                if (UnityEngine.Input.anyKeyDown)
                    EventManager.TriggerEvent(EventCollection.Input_AnyButton);
            }
        }

        // Updates and forwards input
        private void UpdateInputsForRunningGame()
        {
            // Each device defaults to zero steering and acceleration with no boost. In
            // MouseAndKeyboard, the keyboard supplies acceleration and boost, and the mouse is
            // updated separately and supplies only steering.
            float steeringInput = 0;
            float accelerationInput = 0;
            bool boost = false;

            // Get input
            switch (m_currentInputDevice)
            {
                case InputDevice.Gamepad:
                    UpdateAndGetInput(m_gamepadInput, out accelerationInput, out boost);
                    steeringInput = m_gamepadInput.Steering;
                    break;
                case InputDevice.Keyboard:
                    UpdateAndGetInput(m_keyboardInput, out accelerationInput, out boost);
                    steeringInput = m_keyboardInput.Steering;
                    break;
                case InputDevice.Mouse:
                    UpdateAndGetInput(m_mouseInput, out accelerationInput, out boost);
                    steeringInput = m_mouseInput.Steering;
                    break;
                case InputDevice.MouseAndKeyboard:
                    UpdateAndGetInput(m_keyboardInput, out accelerationInput, out boost);
                    m_mouseInput.UpdateInput();
                    steeringInput = m_mouseInput.Steering;
                    break;
            }

            // Smooth acceleration for lower than max speed (Note not always 1)
            m_boostActive = (boost) && (accelerationInput >= 0);
            // Both raw values are damped toward their targets each frame using GameTime.deltaTime;
            // clamping is left to GetInput.
            m_filteredAcceleration = Helper.Math.Damp(m_filteredAcceleration, accelerationInput, m_accelerationSmoothing, GameTime.deltaTime);
            m_filteredSteer = Helper.Math.Damp(m_filteredSteer, steeringInput, m_steerSmoothing, GameTime.deltaTime);
        }

        // Updates an input device and get/smooths input
        private void UpdateAndGetInput(IInputDevice device, out float acceleration, out bool boost)
        {
            // The device must be updated before its values are read; callers read Steering after
            // this returns, so it is current too.
            device.UpdateInput();
            acceleration = device.Acceleration;
            boost = device.GetButton(RewiredConsts.Action.BOOST);
        }
        #endregion

        #region recoil

        // Enables or disables haptic feedback
        public override void SetHapticFeedbackActive(bool enable)
        {
            // Also persists the flag to settings; the call from OnInitialize writes back the saved
            // value unchanged.
            m_hapticFeedbackEnabled = enable;
            DebuggingOutput.AddOutput("rumble", enable ? "Input [R]: Haptic feedback enabled" : "Input [R]: Haptic feedback disabled");
            SaveManager.Settings.Current.input_haptic = enable;
        }

        // Rumbles the device of input if requested player id corresponds to player
        public override void SetRumble(int playerID, float strength, float duration)
        {
            // Rumble is sent only when haptics are enabled, a gamepad is the current device and
            // the requested id matches this player.
            if (!m_hapticFeedbackEnabled)
                return;
            if (m_currentInputDevice != InputDevice.Gamepad)
                return;
            // This if check is probably unnecessary
            if (m_rewiredPlayer.id != playerID)
            {
                Pelnevia.Framework.Console.LogWarning(ConsoleCategory.INPUT, "Rumble for wrong player!?");
                return;
            }
            m_gamepadInput.SetRumble(strength, duration);
        }

        #endregion

        /// <summary>
        /// Acts only on the transition into text mode, so repeated events neither log twice nor
        /// reconfigure the devices again.
        /// </summary>
        private void EnterTextMode()
        {
            if (!m_textInputMode)
            {
                Pelnevia.Framework.Console.LogMessage(ConsoleCategory.INPUT, "Text input mode ENABLED");
                m_textInputMode = true;
                UpdateDeviceConfigurations();
            }
        }

        /// <summary>
        /// Mirrors EnterTextMode, acting only when leaving text mode.
        /// </summary>
        private void ExitTextMode()
        {
            if (m_textInputMode)
            {
                Pelnevia.Framework.Console.LogMessage(ConsoleCategory.INPUT, "Text input mode DISABLED");
                m_textInputMode = false;
                UpdateDeviceConfigurations();
            }
        }
    }
}
