/*
 * Sets the fill by moving the bar's right anchor; a value of 0.25 puts its edge a quarter of the
 * way across the parent.
 */
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_bar;

        public void SetValue(float value)
        {
            m_bar.anchorMax = new Vector2(value, 1);
        }
    }
}
