using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelnevia.Framework.UI
{
    /// <summary>
    /// An on-screen button that is read while it is held: as a digital state (held or not) and as an analog value
    /// that rises to 1 while it is held and falls back to 0 once it is released, like a spring.
    /// </summary>
    public class InputUIHoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>Seconds the analog value takes from 0 to 1 (and from 1 back to 0).</summary>
        [SerializeField]
        private float m_analogResponseTime = 0.2f;

        private int m_pressCount;
        private float m_analogPress;

        /// <summary>
        /// True while at least one pointer holds the button.
        /// </summary>
        public bool GetDigitalPress()
        {
            return m_pressCount > 0;
        }

        /// <summary>
        /// 0 (released) to 1 (held for at least the response time).
        /// </summary>
        public float GetAnalogPress()
        {
            return m_analogPress;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_pressCount++;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_pressCount = Mathf.Max(0, m_pressCount - 1);
        }

        private void Update()
        {
            float step = m_analogResponseTime > 0f ? Time.deltaTime / m_analogResponseTime : 1f;
            m_analogPress = Mathf.Clamp01(m_analogPress + (GetDigitalPress() ? step : -step));
        }

        private void OnDisable()
        {
            m_pressCount = 0;
            m_analogPress = 0f;
        }
    }
}
