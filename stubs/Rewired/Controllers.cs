// Stand-in for Rewired's controllers (the plug-in cannot be had here): Controller, Keyboard, Mouse and Joystick over the stand-in devices.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    /// <summary>A controller: reads its elements from a stand-in device and remembers when it was last used.</summary>
    public abstract class Controller
    {
        private readonly ControllerType m_type;
        private float m_lastTimeActive = float.NegativeInfinity;

        internal Controller(ControllerType type)
        {
            m_type = type;
        }

        public ControllerType type
        {
            get { return m_type; }
        }

        /// <summary>The unscaled time of the last frame in which an element of this controller was in use.</summary>
        public float GetLastTimeActive()
        {
            return m_lastTimeActive;
        }

        /// <summary>Whether the controller is plugged in.</summary>
        internal virtual bool isConnected
        {
            get { return true; }
        }

        /// <summary>Whether an element is in use this frame.</summary>
        internal abstract bool IsActiveThisFrame();

        /// <summary>Whether the element name exists on this controller (checked when a map is loaded).</summary>
        internal abstract bool HasElement(string element);

        /// <summary>The value of an element this frame: buttons 0 or 1, axes -1..1.</summary>
        internal abstract float GetElementValue(string element);

        internal void UpdateActivity(float time)
        {
            if (isConnected && IsActiveThisFrame())
            {
                m_lastTimeActive = time;
            }
        }
    }

    /// <summary>The keyboard; its elements are named by UnityEngine.KeyCode ("LeftArrow", "Space", "A"...).</summary>
    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard)
        {
        }

        internal override bool IsActiveThisFrame()
        {
            return Devices.Keyboard.anyKey;
        }

        internal override bool HasElement(string element)
        {
            return ParseKey(element) != KeyCode.None;
        }

        internal override float GetElementValue(string element)
        {
            KeyCode key = ParseKey(element);
            return key != KeyCode.None && Devices.Keyboard.GetKey(key) ? 1f : 0f;
        }

        private static KeyCode ParseKey(string element)
        {
            return Enum.TryParse(element, true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key) ? key : KeyCode.None;
        }
    }

    /// <summary>
    /// The mouse. Elements, by id: 0 "AxisX", 1 "AxisY" (movement since the last frame, in pixels),
    /// 2 "LeftButton", 3 "RightButton", 4 "MiddleButton", 5 "Button4", 6 "Button5".
    /// </summary>
    public sealed class Mouse : Controller
    {
        private static readonly string[] s_elements = { "AxisX", "AxisY", "LeftButton", "RightButton", "MiddleButton", "Button4", "Button5" };
        private const int FirstButtonId = 2;

        internal Mouse() : base(ControllerType.Mouse)
        {
        }

        /// <summary>The pointer position in screen pixels.</summary>
        public Vector2 screenPosition
        {
            get { return UnityEngine.Input.mousePosition; }
        }

        /// <summary>Whether the button element with this id went down this frame (false for ids that are no button).</summary>
        public bool GetButtonDownById(int elementIdentifierId)
        {
            if (elementIdentifierId < FirstButtonId || elementIdentifierId >= s_elements.Length)
            {
                return false;
            }
            return UnityEngine.Input.GetMouseButtonDown(elementIdentifierId - FirstButtonId);
        }

        internal override bool IsActiveThisFrame()
        {
            return Devices.Mouse.delta != Vector2.zero || Devices.Mouse.anyButton || UnityEngine.Input.touchCount > 0;
        }

        internal override bool HasElement(string element)
        {
            return Array.IndexOf(s_elements, element) >= 0;
        }

        internal override float GetElementValue(string element)
        {
            int id = Array.IndexOf(s_elements, element);
            if (id == 0)
            {
                return Devices.Mouse.delta.x;
            }
            if (id == 1)
            {
                return Devices.Mouse.delta.y;
            }
            return id >= FirstButtonId && UnityEngine.Input.GetMouseButton(id - FirstButtonId) ? 1f : 0f;
        }
    }

    /// <summary>The gamepad; its elements are named as UnityEngine.StandIn.GamepadElement ("LeftStickX", "ButtonA"...).</summary>
    public sealed class Joystick : Controller
    {
        private const float ActiveThreshold = 0.2f;

        internal Joystick() : base(ControllerType.Joystick)
        {
        }

        public bool supportsVibration
        {
            get { return true; }
        }

        public int vibrationMotorCount
        {
            get { return 2; }
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel)
        {
            Devices.Gamepad.SetVibration(Mathf.Clamp01(leftMotorLevel), Mathf.Clamp01(rightMotorLevel));
        }

        public void StopVibration()
        {
            Devices.Gamepad.SetVibration(0f, 0f);
        }

        internal override bool isConnected
        {
            get { return Devices.Gamepad.connected; }
        }

        internal override bool IsActiveThisFrame()
        {
            return Devices.Gamepad.AnyActive(ActiveThreshold);
        }

        internal override bool HasElement(string element)
        {
            return Enum.TryParse(element, true, out GamepadElement e) && Enum.IsDefined(typeof(GamepadElement), e);
        }

        internal override float GetElementValue(string element)
        {
            return HasElement(element) ? Devices.Gamepad.GetValue(GamepadState.ParseElement(element)) : 0f;
        }
    }
}
