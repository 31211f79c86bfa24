using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelnevia.Framework.UI
{
    /// <summary>
    /// An on-screen field that follows one pointer (a finger or the mouse) from the moment it presses the field
    /// until it is released: where the drag started, where the pointer is now, and whether a drag is going on.
    /// Positions are in screen pixels. The field is assumed to start at the left end of the screen.
    /// </summary>
    public class InputUIDragField : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private int m_pointerId;
        private Vector2 m_startPosition;
        private Vector2 m_currentPosition;

        /// <summary>
        /// True while a pointer that pressed the field is held down.
        /// </summary>
        public bool isDragging
        {
            get;
            private set;
        }

        /// <summary>
        /// Screen position where the current (or last) drag started.
        /// </summary>
        public Vector2 GetDragStartPosition()
        {
            return m_startPosition;
        }

        /// <summary>
        /// Screen position of the dragging pointer (its last position once released).
        /// </summary>
        public Vector2 GetCurrentPosition()
        {
            return m_currentPosition;
        }

        /// <summary>
        /// Horizontal position of the dragging pointer across the field: -1 at its left edge, 0 in its middle,
        /// 1 at its right edge (clamped); 0 while nothing drags. The field's left edge is taken to be the left end of the screen.
        /// </summary>
        public float GetCurrentDragX()
        {
            if (!isDragging)
            {
                return 0f;
            }

            float width = ((RectTransform)transform).rect.width * GetComponentInParent<Canvas>().scaleFactor;
            return Mathf.Clamp(m_currentPosition.x / width * 2f - 1f, -1f, 1f);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isDragging)
            {
                return;
            }

            m_pointerId = eventData.pointerId;
            m_startPosition = eventData.position;
            m_currentPosition = eventData.position;
            isDragging = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isDragging && eventData.pointerId == m_pointerId)
            {
                m_currentPosition = eventData.position;
                isDragging = false;
            }
        }

        private void Update()
        {
            if (isDragging)
            {
                m_currentPosition = PointerPosition(m_pointerId, m_currentPosition);
            }
        }

        private void OnDisable()
        {
            isDragging = false;
        }

        /// <summary>
        /// Where the pointer is now: the touch with that finger id, or the mouse (negative ids); the last known position if neither.
        /// </summary>
        private static Vector2 PointerPosition(int pointerId, Vector2 lastPosition)
        {
            if (pointerId < 0)
            {
                return UnityEngine.Input.mousePosition;
            }

            for (int i = 0; i < UnityEngine.Input.touchCount; i++)
            {
                Touch touch = UnityEngine.Input.GetTouch(i);
                if (touch.fingerId == pointerId)
                {
                    return touch.position;
                }
            }
            return lastPosition;
        }
    }
}
