/*
 * Reads a player's keyboard through Rewired as acceleration and steering axes, and enables the
 * keyboard maps that fit menu, text entry or gameplay. Initialize stores the Rewired player, which
 * all other members read; it does not use the transform getters. UpdateInput is polled for the
 * axes, and SetMode picks maps from its flags together with CurrentConfiguration.
 */
using Pelnevia.Framework;
using System;
using UnityEngine;
using Rewired;

namespace Pelnevia.Downhill.Input.Devices
{
    public class KeyboardDevice : IInputDevice
    {
        // Rewired ids
        private const int CATEGORY_USER_LAYOUTS = RewiredConsts.Category.DEFAULT;
        private const int CATEGORY_GAMEPLAY = RewiredConsts.Category.GAMEPLAY;
        private const int ACTION_ACCELERATION = RewiredConsts.Action.ACCELERATION_AXIS;
        private const int ACTION_RELATIVE_STEERING = RewiredConsts.Action.STEER_RELATIVE_AXIS;
        private const int LAYOUT_KEYBOARD_DEFAULT = RewiredConsts.Layout.Keyboard.DEFAULT;
        private const int LAYOUT_KEYBOARD_INVERTED = RewiredConsts.Layout.Keyboard.DEFAULTINVERTED;
        private const int LAYOUT_KEYBOARD_MOUSE_STEER = RewiredConsts.Layout.Keyboard.DEFAULTWITHOUTSTEERING;
        private const int LAYOUT_KEYBOARD_TEXT_FIELD = RewiredConsts.Layout.Keyboard.TEXTINPUT;

        // Player as reference to rewired
        Player m_player;

        // properties
        public float Steering { get; private set; }
        public float Acceleration { get; private set; }
        public bool IsActive
        {
            get
            {
                Keyboard kb = m_player.controllers.Keyboard;
                // Active when the keyboard was used within the last 0.1 seconds of unscaled time,
                // so Time.timeScale does not affect it.
                return (ReInput.time.unscaledTime - kb.GetLastTimeActive()) < 0.1f;
            }
        }

        // Current mapping
        private KeyboardConfigurations m_currentConfiguration;
        public KeyboardConfigurations CurrentConfiguration
        {
            get { return m_currentConfiguration; }
            set
            {
                if (m_currentConfiguration != value)
                {
                    // Only stores the value: the enabled maps change on the next SetMode call,
                    // while UpdateInput sees the new value immediately.
                    m_currentConfiguration = value;
                }
            }
        }

        // Get buttons out of the player
        public bool GetButton(int buttonID) { return m_player.GetButton(buttonID); }

        // Interface methods
        public void Initialize(Rewired.Player player, Func<Transform> getPlayerTransform, Func<Transform> getCameraTransform)
        {
            m_player = player;
        }

        public void UpdateInput()
        {
            Acceleration = m_player.GetAxis(ACTION_ACCELERATION);

            // In MouseSteering mode the keyboard reports zero steering, while acceleration is
            // still read from the keyboard.
            if (m_currentConfiguration != KeyboardConfigurations.MouseSteering)
            {
                Steering = m_player.GetAxis(ACTION_RELATIVE_STEERING);
            }
            else
            {
                Steering = 0f;
            }
        }

        public void SetMode(bool menuMode, bool textMode)
        {
            // Text mode wins over menu mode, so at most one of the three flags is true. For
            // example, menuMode and textMode both true give only textMap.
            bool menuMap = menuMode && !textMode;
            bool gameplayMap = !menuMode && !textMode;
            bool textMap = textMode;

            // toggle menu maps
            foreach(ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_USER_LAYOUTS, ControllerType.Keyboard))
            {
                // Menu mode enables every user-layout map except the text-field layout; text mode
                // enables only the text-field layout.
                bool toggle = (menuMap && (map.layoutId != LAYOUT_KEYBOARD_TEXT_FIELD)) || (textMap && (LAYOUT_KEYBOARD_TEXT_FIELD == map.layoutId));
                map.enabled = toggle;
            }

            // toggle gameplay maps
            foreach (ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_GAMEPLAY, ControllerType.Keyboard))
            {
                // Gameplay maps are enabled only when neither menu nor text mode is set, and then
                // only the one whose layout matches CurrentConfiguration.
                bool toggle = gameplayMap && (Config2RewiredLayoutID(m_currentConfiguration) == map.layoutId);
                map.enabled = toggle;
            }
        }

        private int Config2RewiredLayoutID(KeyboardConfigurations config)
        {
            switch (config)
            {
                case KeyboardConfigurations.Default:
                    return LAYOUT_KEYBOARD_DEFAULT;

                case KeyboardConfigurations.Inverted:
                    return LAYOUT_KEYBOARD_INVERTED;

                case KeyboardConfigurations.MouseSteering:
                    return LAYOUT_KEYBOARD_MOUSE_STEER;
            }

            return -1;
        }
    }
}
