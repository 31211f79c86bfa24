// Stand-in for Unity's UnityEngine.UI Selectable and Button (the real engine cannot be had here).
//
// A Selectable is selected by a pointer press and moved from by navigation events: the next one is the
// nearest interactable selectable in that direction, by the world positions of the rects' centres.
// A Button invokes onClick on a left click or on submit.
// JSON: {"type": "UnityEngine.UI.Button", "m_interactable": true, "m_onClick": [{"target": "#Screen", "method": "OnPlay"}]}
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Selectable also handles pointer up, enter and exit, and select and deselect, and it
    /// tints or swaps its graphic by state. This stub only selects on press and navigates on move.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IMoveHandler
    {
        [SerializeField]
        private bool m_interactable = true;

        public bool interactable
        {
            get { return m_interactable; }
            set
            {
                m_interactable = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting)
                {
                    es.SetSelectedGameObject(null);
                }
            }
        }

        /// <summary>Interactable itself and not locked by a CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            // Unity stops walking up at a CanvasGroup with ignoreParentGroups. This stub's groups
            // have no such flag, so every enabled group above counts.
            return m_interactable && CanvasGroup.GroupsAllow(gameObject, false);
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting)
            {
                return;
            }
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                Select();
            }
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    next = FindSelectableOnLeft();
                    break;
                case MoveDirection.Right:
                    next = FindSelectableOnRight();
                    break;
                case MoveDirection.Up:
                    next = FindSelectableOnUp();
                    break;
                case MoveDirection.Down:
                    next = FindSelectableOnDown();
                    break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
                eventData.Use();
            }
        }

        #region navigation

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindSelectable(transform.rotation * Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindSelectable(transform.rotation * Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindSelectable(transform.rotation * Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindSelectable(transform.rotation * Vector3.down);
        }

        /// <summary>The interactable selectable whose centre lies most nearly in that world direction and nearest (highest cos/distance).</summary>
        private Selectable FindSelectable(Vector3 direction)
        {
            // Unity measures from the point on this rect's edge in the move direction and honours
            // each Selectable's navigation mode. This stub always starts at the centre and has no
            // navigation settings.
            Vector3 from = Centre(this);
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable s in FindObjectsOfType<Selectable>())
            {
                if (s == this || !s.IsActive() || !s.IsInteractable())
                {
                    continue;
                }
                Vector3 offset = Centre(s) - from;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0f)
                {
                    continue;
                }
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = s;
                }
            }
            return best;
        }

        private static Vector3 Centre(Selectable s)
        {
            RectTransform rt = s.transform as RectTransform;
            return rt != null ? rt.TransformPoint(rt.rect.center) : s.transform.position;
        }

        #endregion
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_onClick.Invoke();
            }
        }
    }
}
