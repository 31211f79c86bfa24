// Stand-in for Unity's UnityEngine.EventSystems event data classes (the real engine cannot be had here).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        None = 4
    }

    /// <summary>What a UI event carries; selectedObject goes through the event system.</summary>
    public class BaseEventData
    {
        private readonly EventSystem m_eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_eventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }

        public void Reset()
        {
            used = false;
        }

        /// <summary>
        /// Without an event system, the getter here gives null and the setter does nothing. Unity's
        /// BaseEventData reads the system with no check and would throw.
        /// </summary>
        public GameObject selectedObject
        {
            get { return m_eventSystem != null ? m_eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (m_eventSystem != null)
                {
                    m_eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    /// <summary>A navigation move (stick or arrow keys).</summary>
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveVector = Vector2.zero;
            moveDir = MoveDirection.None;
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }

    /// <summary>A pointer (mouse or touch) event.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        /// <summary>
        /// Unity's constructor sets pointerId to -1; here it stays 0.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            button = InputButton.Left;
            eligibleForClick = false;
        }

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public bool eligibleForClick { get; set; }

        public int clickCount { get; set; }
    }
}
