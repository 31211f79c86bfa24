using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelnevia.Framework.UI
{
    /// <summary>
    /// Raises its event through <see cref="EventManager"/> when its UI object is clicked or submitted.
    /// The event key is set in the asset (a key of EventCollection). <see cref="SetActive"/> gates it,
    /// so a screen can keep its buttons quiet while it animates in or out; it starts active.
    /// </summary>
    public class InputUIEventDispatcher : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [SerializeField]
        private string m_eventKey;

        private bool m_active = true;

        /// <summary>
        /// Lets the dispatcher raise its event (true) or keeps it quiet (false).
        /// </summary>
        public void SetActive(bool active)
        {
            m_active = active;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Dispatch();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            Dispatch();
        }

        private void Dispatch()
        {
            if (m_active)
            {
                EventManager.TriggerEvent(m_eventKey);
            }
        }
    }
}
