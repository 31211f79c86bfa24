// Stand-in for the input hardware under Unity (the real engine cannot be had here): keyboard, mouse, one gamepad and a
// touch screen whose state the host program and the tests set. UnityEngine.Input and the Rewired stand-in read them.
//
// The host changes the devices between frames; at the start of each frame (EngineLoop.BeginInputFrame) the state is
// latched, so a key pressed since the last frame is "down" for exactly one frame, then held while pressed, then "up"
// for one frame after its release. A press and release between two frames still gives one frame down, then one frame up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>The stand-in input devices.</summary>
    public static class Devices
    {
        public static KeyboardState Keyboard { get; } = new KeyboardState();
        public static MouseState Mouse { get; } = new MouseState();
        public static GamepadState Gamepad { get; } = new GamepadState();
        public static TouchscreenState Touchscreen { get; } = new TouchscreenState();

        /// <summary>Releases everything and disconnects the gamepad (for a fresh start, e.g. between tests).</summary>
        public static void Reset()
        {
            Keyboard.Reset();
            Mouse.Reset();
            Gamepad.Reset();
            Touchscreen.Reset();
        }

        internal static void BeginFrame()
        {
            Keyboard.BeginFrame();
            Mouse.BeginFrame();
            Gamepad.BeginFrame();
            Touchscreen.BeginFrame();
        }

        internal static void EndFrame()
        {
            Mouse.EndFrame();
            Touchscreen.EndFrame();
        }
    }

    public static partial class EngineLoop
    {
        static partial void BeginInputFrame()
        {
            Devices.BeginFrame();
            Rewired.ReInput.UpdateInput();
        }

        static partial void EndInputFrame()
        {
            Devices.EndFrame();
        }
    }

    /// <summary>Buttons with per-frame edges: physical state set at any time, latched once a frame.</summary>
    internal sealed class ButtonEdges<T>
    {
        private readonly HashSet<T> m_physical = new HashSet<T>();
        private readonly HashSet<T> m_pressedSinceFrame = new HashSet<T>();
        private HashSet<T> m_held = new HashSet<T>();
        private HashSet<T> m_heldLastFrame = new HashSet<T>();

        public void Press(T button)
        {
            m_physical.Add(button);
            m_pressedSinceFrame.Add(button);
        }

        public void Release(T button)
        {
            m_physical.Remove(button);
        }

        public bool Held(T button)
        {
            return m_held.Contains(button);
        }

        public bool Down(T button)
        {
            return m_held.Contains(button) && !m_heldLastFrame.Contains(button);
        }

        public bool AnyHeld
        {
            get { return m_held.Count > 0; }
        }

        public bool AnyDown
        {
            get { return m_held.Any(b => !m_heldLastFrame.Contains(b)); }
        }

        public void Latch()
        {
            m_heldLastFrame = m_held;
            m_held = new HashSet<T>(m_physical);
            m_held.UnionWith(m_pressedSinceFrame);
            m_pressedSinceFrame.Clear();
        }

        public void Clear()
        {
            m_physical.Clear();
            m_pressedSinceFrame.Clear();
            m_held.Clear();
            m_heldLastFrame.Clear();
        }
    }

    #region Keyboard

    /// <summary>The keyboard: keys by KeyCode (the mouse buttons Mouse0..Mouse6 belong to the mouse).</summary>
    public sealed class KeyboardState
    {
        private readonly ButtonEdges<KeyCode> m_keys = new ButtonEdges<KeyCode>();

        public void Press(KeyCode key)
        {
            m_keys.Press(key);
        }

        public void Release(KeyCode key)
        {
            m_keys.Release(key);
        }

        public bool GetKey(KeyCode key)
        {
            return m_keys.Held(key);
        }

        public bool GetKeyDown(KeyCode key)
        {
            return m_keys.Down(key);
        }

        public bool anyKey
        {
            get { return m_keys.AnyHeld; }
        }

        public bool anyKeyDown
        {
            get { return m_keys.AnyDown; }
        }

        internal void BeginFrame()
        {
            m_keys.Latch();
        }

        internal void Reset()
        {
            m_keys.Clear();
        }
    }

    #endregion

    #region Mouse

    /// <summary>The mouse: screen position in pixels (origin bottom left), buttons 0 (left), 1 (right), 2 (middle)...</summary>
    public sealed class MouseState
    {
        private readonly ButtonEdges<int> m_buttons = new ButtonEdges<int>();
        private Vector2 m_position;
        private Vector2 m_framePosition;
        private Vector2 m_lastFramePosition;

        /// <summary>Where the pointer is now; setting it moves the mouse.</summary>
        public Vector2 position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        /// <summary>The position latched for this frame.</summary>
        public Vector2 framePosition
        {
            get { return m_framePosition; }
        }

        /// <summary>How far the mouse moved since the last frame.</summary>
        public Vector2 delta
        {
            get { return m_framePosition - m_lastFramePosition; }
        }

        public void Press(int button)
        {
            m_buttons.Press(button);
        }

        public void Release(int button)
        {
            m_buttons.Release(button);
        }

        public bool GetButton(int button)
        {
            return m_buttons.Held(button);
        }

        public bool GetButtonDown(int button)
        {
            return m_buttons.Down(button);
        }

        public bool anyButton
        {
            get { return m_buttons.AnyHeld; }
        }

        public bool anyButtonDown
        {
            get { return m_buttons.AnyDown; }
        }

        internal void BeginFrame()
        {
            m_buttons.Latch();
            m_framePosition = m_position;
        }

        internal void EndFrame()
        {
            m_lastFramePosition = m_framePosition;
        }

        internal void Reset()
        {
            m_buttons.Clear();
            m_position = Vector2.zero;
            m_framePosition = Vector2.zero;
            m_lastFramePosition = Vector2.zero;
        }
    }

    #endregion

    #region Gamepad

    /// <summary>The elements of the gamepad, named as the host's command <c>pad ELEMENT VALUE</c> names them.</summary>
    public enum GamepadElement
    {
        LeftStickX,
        LeftStickY,
        RightStickX,
        RightStickY,
        LeftTrigger,
        RightTrigger,
        ButtonA,
        ButtonB,
        ButtonX,
        ButtonY,
        Start,
        Back,
        LeftShoulder,
        RightShoulder,
        LeftStickButton,
        RightStickButton,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight
    }

    /// <summary>One rumble command the game sent to the gamepad.</summary>
    public struct GamepadVibration
    {
        public float time;
        public float leftMotor;
        public float rightMotor;
    }

    /// <summary>
    /// The one gamepad. Sticks are -1..1 (Y up positive), triggers 0..1, buttons 0 or 1. Setting an element connects the pad.
    /// </summary>
    public sealed class GamepadState
    {
        public const float ButtonThreshold = 0.5f;

        private static readonly int s_count = Enum.GetValues(typeof(GamepadElement)).Length;
        private readonly float[] m_values = new float[s_count];
        private readonly float[] m_peakSinceFrame = new float[s_count];
        private float[] m_frameValues = new float[s_count];
        private float[] m_lastFrameValues = new float[s_count];
        private readonly List<GamepadVibration> m_vibrationLog = new List<GamepadVibration>();

        public bool connected { get; private set; }

        /// <summary>The motor levels the game set last (0 when stopped).</summary>
        public float leftMotor { get; private set; }
        public float rightMotor { get; private set; }

        public void Connect()
        {
            connected = true;
        }

        public void Disconnect()
        {
            connected = false;
            Array.Clear(m_values, 0, s_count);
            Array.Clear(m_peakSinceFrame, 0, s_count);
        }

        public void Set(GamepadElement element, float value)
        {
            connected = true;
            int i = (int)element;
            m_values[i] = value;
            if (Mathf.Abs(value) > Mathf.Abs(m_peakSinceFrame[i]))
            {
                m_peakSinceFrame[i] = value;
            }
        }

        /// <summary>Sets an element by its name (case ignored); throws ArgumentException for an unknown name.</summary>
        public void Set(string element, float value)
        {
            Set(ParseElement(element), value);
        }

        public static GamepadElement ParseElement(string element)
        {
            if (!Enum.TryParse(element, true, out GamepadElement result) || !Enum.IsDefined(typeof(GamepadElement), result))
            {
                throw new ArgumentException("Unknown gamepad element '" + element + "'; known: " + string.Join(", ", Enum.GetNames(typeof(GamepadElement))));
            }
            return result;
        }

        public static bool IsButton(GamepadElement element)
        {
            return element >= GamepadElement.ButtonA;
        }

        /// <summary>The value latched for this frame.</summary>
        public float GetValue(GamepadElement element)
        {
            return connected ? m_frameValues[(int)element] : 0f;
        }

        public bool GetButton(GamepadElement element)
        {
            return GetValue(element) >= ButtonThreshold;
        }

        public bool GetButtonDown(GamepadElement element)
        {
            return GetButton(element) && m_lastFrameValues[(int)element] < ButtonThreshold;
        }

        public bool anyButton
        {
            get { return Enumerable.Range(0, s_count).Any(i => IsButton((GamepadElement)i) && GetButton((GamepadElement)i)); }
        }

        public bool anyButtonDown
        {
            get { return Enumerable.Range(0, s_count).Any(i => IsButton((GamepadElement)i) && GetButtonDown((GamepadElement)i)); }
        }

        /// <summary>Whether any element is away from rest this frame (for "last active controller").</summary>
        internal bool AnyActive(float threshold)
        {
            return connected && m_frameValues.Any(v => Mathf.Abs(v) > threshold);
        }

        internal void SetVibration(float left, float right)
        {
            leftMotor = left;
            rightMotor = right;
            m_vibrationLog.Add(new GamepadVibration { time = Time.time, leftMotor = left, rightMotor = right });
        }

        internal void BeginFrame()
        {
            float[] swap = m_lastFrameValues;
            m_lastFrameValues = m_frameValues;
            m_frameValues = swap;
            for (int i = 0; i < s_count; i++)
            {
                // a value set and cleared again between two frames still shows for one frame
                m_frameValues[i] = m_values[i] != 0f ? m_values[i] : m_peakSinceFrame[i];
                m_peakSinceFrame[i] = m_values[i];
            }
        }

        internal void Reset()
        {
            Disconnect();
            Array.Clear(m_frameValues, 0, s_count);
            Array.Clear(m_lastFrameValues, 0, s_count);
            m_vibrationLog.Clear();
            leftMotor = 0f;
            rightMotor = 0f;
        }
    }

    #endregion

    #region Touchscreen

    /// <summary>
    /// The touch screen: touch points by finger id, positions in pixels. Each frame a point is Began (first frame),
    /// then Moved or Stationary, then Ended for one frame after its release; then it is gone.
    /// </summary>
    public sealed class TouchscreenState
    {
        private sealed class Point
        {
            public int fingerId;
            public Vector2 position;
            public bool down;
            public bool reported;
            public Vector2 framePosition;
            public TouchPhase phase;
        }

        private readonly List<Point> m_points = new List<Point>();
        private Touch[] m_frameTouches = new Touch[0];

        public void Begin(int fingerId, Vector2 position)
        {
            Point point = m_points.FirstOrDefault(p => p.fingerId == fingerId && p.phase != TouchPhase.Ended);
            if (point == null)
            {
                point = new Point { fingerId = fingerId };
                m_points.Add(point);
            }
            point.position = position;
            point.down = true;
        }

        public void End(int fingerId)
        {
            Point point = Find(fingerId);
            if (point != null)
            {
                point.down = false;
            }
        }

        /// <summary>The touches latched for this frame.</summary>
        public Touch[] touches
        {
            get { return m_frameTouches; }
        }

        private Point Find(int fingerId)
        {
            return m_points.FirstOrDefault(p => p.fingerId == fingerId && p.down);
        }

        internal void BeginFrame()
        {
            List<Touch> touches = new List<Touch>();
            foreach (Point point in m_points)
            {
                Vector2 last = point.framePosition;
                if (!point.reported)
                {
                    point.reported = true;
                    point.phase = TouchPhase.Began;
                    last = point.position;
                }
                else if (!point.down)
                {
                    point.phase = TouchPhase.Ended;
                }
                else
                {
                    point.phase = point.position == point.framePosition ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                point.framePosition = point.position;
                touches.Add(new Touch
                {
                    fingerId = point.fingerId,
                    position = point.framePosition,
                    deltaPosition = point.framePosition - last,
                    phase = point.phase
                });
            }
            m_frameTouches = touches.ToArray();
        }

        internal void EndFrame()
        {
            m_points.RemoveAll(p => p.reported && p.phase == TouchPhase.Ended);
        }

        internal void Reset()
        {
            m_points.Clear();
            m_frameTouches = new Touch[0];
        }
    }

    #endregion
}
