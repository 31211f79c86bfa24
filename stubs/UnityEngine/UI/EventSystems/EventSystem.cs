// Stand-in for Unity's UnityEngine.EventSystems UIBehaviour, EventSystem and BaseInputModule (the real engine cannot be had here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>True while the component is enabled on an active object.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Keeps the selected UI object and, each frame, lets the active input module (the first enabled
    /// BaseInputModule on the same object) turn the devices into UI events.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();

        [SerializeField]
        private bool m_sendNavigationEvents = true;

        [System.NonSerialized]
        private GameObject m_currentSelected;

        [System.NonSerialized]
        private bool m_selecting;

        /// <summary>The event system that is enabled first.</summary>
        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_currentSelected; }
        }

        /// <summary>Whether the input module sends move, submit and cancel events.</summary>
        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        internal bool alreadySelecting
        {
            get { return m_selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Sends deselect to the old selection and select to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_selecting = true;
            try
            {
                if (selected == m_currentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
                m_currentSelected = selected;
                ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_selecting = false;
            }
        }

        private void OnEnable()
        {
            s_systems.Add(this);
        }

        private void OnDisable()
        {
            s_systems.Remove(this);
        }

        internal override void EngineUpdate()
        {
            if (current != this)
            {
                return;
            }
            foreach (Component c in m_gameObject.m_components.ToArray())
            {
                if (c is BaseInputModule module && module.isActiveAndEnabled)
                {
                    module.Process();
                    return;
                }
            }
        }
    }

    /// <summary>Turns device input into UI events; the EventSystem calls Process each frame on the active module.</summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public virtual void Process()
        {
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            AxisEventData data = new AxisEventData(eventSystem);
            data.moveVector = new Vector2(x, y);
            data.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return data;
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y)
        {
            return DetermineMoveDirection(x, y, 0.6f);
        }

        /// <summary>The main axis of the stick or keys, or None inside the dead zone.</summary>
        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (x * x + y * y < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                return x > 0f ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0f ? MoveDirection.Up : MoveDirection.Down;
        }
    }
}
