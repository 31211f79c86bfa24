// Stand-in for Rewired's Rewired.Integration.UnityUI.RewiredStandaloneInputModule (the plug-in cannot be had here):
// turns player 0's UI actions into navigation events (move, submit, cancel) for the selected UI object, and touches into
// pointer events (enter, down, up, click, exit) on the UI object under each finger.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Rewired.Integration.UnityUI
{
    /// <summary>
    /// Each Process call, once ReInput is ready, sends an update-selected event to the selected
    /// object, then turns touches into pointer events, then sends player 0's navigation unless
    /// navigation events are off or the update was used: a move that waits out the repeat delay
    /// before it repeats, or else submit and cancel. In this stub pointer events come only from
    /// touches and are only enter, down, up, click and exit. Rewired's module also sends pointer
    /// events for the mouse, plus drag and scroll events, which this stub never sends.
    /// </summary>
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        private const float MoveDeadZone = 0.6f;

        [SerializeField] private string m_submitButton = "UISubmit";
        [SerializeField] private string m_cancelButton = "UICancel";
        [SerializeField] private string m_horizontalAxis = "UIHorizontal";
        [SerializeField] private string m_verticalAxis = "UIVertical";
        [SerializeField] private float m_repeatDelay = 0.5f;
        [SerializeField] private float m_inputActionsPerSecond = 10f;

        [System.NonSerialized] private MoveDirection m_lastMoveDir = MoveDirection.None;
        [System.NonSerialized] private int m_consecutiveMoves;
        [System.NonSerialized] private float m_nextMoveTime;
        [System.NonSerialized] private readonly Dictionary<int, PointerEventData> m_touchPointers = new Dictionary<int, PointerEventData>();

        /// <summary>Action name that submits the selected object.</summary>
        public string submitButton
        {
            get { return m_submitButton; }
            set { m_submitButton = value; }
        }

        /// <summary>Action name that cancels.</summary>
        public string cancelButton
        {
            get { return m_cancelButton; }
            set { m_cancelButton = value; }
        }

        /// <summary>Action name of the horizontal navigation axis.</summary>
        public string horizontalAxis
        {
            get { return m_horizontalAxis; }
            set { m_horizontalAxis = value; }
        }

        /// <summary>Action name of the vertical navigation axis.</summary>
        public string verticalAxis
        {
            get { return m_verticalAxis; }
            set { m_verticalAxis = value; }
        }

        /// <summary>Seconds a held direction waits before it repeats.</summary>
        public float repeatDelay
        {
            get { return m_repeatDelay; }
            set { m_repeatDelay = value; }
        }

        public override void Process()
        {
            EventSystem system = EventSystem.current;
            if (!ReInput.isReady || system == null)
            {
                return;
            }
            GameObject selected = system.currentSelectedGameObject;
            bool used = false;
            if (selected != null)
            {
                BaseEventData update = GetBaseEventData();
                ExecuteEvents.Execute(selected, update, ExecuteEvents.updateSelectedHandler);
                used = update.used;
            }
            ProcessTouches(system);
            if (!system.sendNavigationEvents || used)
            {
                return;
            }
            Player player = ReInput.players.GetPlayer(0);
            if (!SendMove(player, system))
            {
                SendSubmitOrCancel(player, system);
            }
        }

        /// <summary>Sends a move on a fresh push, then again after the repeat delay, then at the repeat rate.</summary>
        private bool SendMove(Player player, EventSystem system)
        {
            float x = player.GetAxis(m_horizontalAxis);
            float y = player.GetAxis(m_verticalAxis);
            AxisEventData data = GetAxisEventData(x, y, MoveDeadZone);
            if (data.moveDir == MoveDirection.None)
            {
                m_consecutiveMoves = 0;
                m_lastMoveDir = MoveDirection.None;
                return false;
            }
            float now = Time.realtimeSinceStartup;
            bool freshPush = data.moveDir != m_lastMoveDir || player.GetButtonDown(m_horizontalAxis) || player.GetButtonDown(m_verticalAxis);
            if (freshPush)
            {
                m_consecutiveMoves = 0;
            }
            else if (now < m_nextMoveTime)
            {
                return false;
            }
            m_nextMoveTime = now + (m_consecutiveMoves == 0 ? m_repeatDelay : 1f / Mathf.Max(0.01f, m_inputActionsPerSecond));
            m_consecutiveMoves++;
            m_lastMoveDir = data.moveDir;
            GameObject selected = system.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }
            ExecuteEvents.Execute(selected, data, ExecuteEvents.moveHandler);
            return data.used;
        }

        /// <summary>A finger that touches down presses the UI object under it; when it lifts, that object gets up (and a click if still under it).</summary>
        private void ProcessTouches(EventSystem system)
        {
            for (int i = 0; i < UnityEngine.Input.touchCount; i++)
            {
                Touch touch = UnityEngine.Input.GetTouch(i);
                PointerEventData data;
                if (!m_touchPointers.TryGetValue(touch.fingerId, out data))
                {
                    data = new PointerEventData(system);
                    data.pointerId = touch.fingerId;
                    m_touchPointers[touch.fingerId] = data;
                }
                data.position = touch.position;
                if (touch.phase == TouchPhase.Began)
                {
                    TouchPress(system, data);
                }
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    TouchRelease(data);
                    m_touchPointers.Remove(touch.fingerId);
                }
            }
        }

        private static void TouchPress(EventSystem system, PointerEventData data)
        {
            GameObject target = UIStandIn.Raycast(data.position);
            data.pressPosition = data.position;
            data.eligibleForClick = true;
            data.pointerEnter = target;
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
            }
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.clickCount = 1;
        }

        private static void TouchRelease(PointerEventData data)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(UIStandIn.Raycast(data.position));
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            }
            data.pointerPress = null;
            data.pointerEnter = null;
            data.eligibleForClick = false;
        }

        private void SendSubmitOrCancel(Player player, EventSystem system)
        {
            GameObject selected = system.currentSelectedGameObject;
            if (selected == null)
            {
                return;
            }
            BaseEventData data = GetBaseEventData();
            if (player.GetButtonDown(m_submitButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }
            if (player.GetButtonDown(m_cancelButton) && !data.used)
            {
                ExecuteEvents.Execute(system.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
        }
    }
}
