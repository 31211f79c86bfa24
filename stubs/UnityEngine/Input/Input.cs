// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase (the real engine cannot be had here): reads the stand-in devices.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The per-frame input state of the stand-in devices. As Unity does by default (simulateMouseWithTouches),
    /// the first touch also acts as mouse button 0 and sets the mouse position.
    /// </summary>
    public static class Input
    {
        #region Keys

        public static bool GetKey(KeyCode key)
        {
            return IsMouseKey(key) ? GetMouseButton(key - KeyCode.Mouse0) : Devices.Keyboard.GetKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return IsMouseKey(key) ? GetMouseButtonDown(key - KeyCode.Mouse0) : Devices.Keyboard.GetKeyDown(key);
        }

        /// <summary>A key, mouse button or gamepad button went down this frame.</summary>
        public static bool anyKeyDown
        {
            get { return Devices.Keyboard.anyKeyDown || Devices.Mouse.anyButtonDown || Devices.Gamepad.anyButtonDown || SimulatedMouseDown; }
        }

        private static bool IsMouseKey(KeyCode key)
        {
            return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
        }

        #endregion

        #region Mouse

        public static bool GetMouseButton(int button)
        {
            return Devices.Mouse.GetButton(button) || (button == 0 && touchCount > 0 && !IsFinished(Devices.Touchscreen.touches[0].phase));
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Devices.Mouse.GetButtonDown(button) || (button == 0 && SimulatedMouseDown);
        }

        /// <summary>The pointer position in pixels (z is 0).</summary>
        public static Vector3 mousePosition
        {
            get
            {
                Vector2 p = touchCount > 0 ? Devices.Touchscreen.touches[0].position : Devices.Mouse.framePosition;
                return new Vector3(p.x, p.y, 0f);
            }
        }

        private static bool SimulatedMouseDown
        {
            get { return touchCount > 0 && Devices.Touchscreen.touches[0].phase == TouchPhase.Began; }
        }

        private static bool IsFinished(TouchPhase phase)
        {
            return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
        }

        #endregion

        #region Touch

        public static int touchCount
        {
            get { return Devices.Touchscreen.touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Devices.Touchscreen.touches[index];
        }

        public static Touch[] touches
        {
            get { return (Touch[])Devices.Touchscreen.touches.Clone(); }
        }

        #endregion
    }
}
