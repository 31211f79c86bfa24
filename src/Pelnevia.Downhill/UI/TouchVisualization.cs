/*
 * Draws touch feedback: a marker where a drag began or where the finger is, and a direction image
 * that sweeps toward the finger in a repeating loop. Callers pass drag positions in screen pixels,
 * and each one is scaled into canvas units. The scale factor and screen centre are recomputed one
 * frame after each orientation change. Showing an overlay, opening the options or toggling the
 * credits hides both images.
 */
using Pelnevia.Framework.Constants;
using Pelnevia.Framework.EventSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI
{
    public class TouchVisualization : MonoBehaviour
    {
        [SerializeField]
        private Image m_touchImage;

        [SerializeField]
        private Image m_touchDirectionImage;

        [SerializeField]
        private float m_dragAnimSpeed = 1f;

        private Vector2 m_touchPosition;

        private bool m_dragActive;

        private Vector2 m_screenCenter;
        private Vector2 m_scaleFactor;

        private RectTransform m_canvasTransform;

        private void OnEnable()
        {
            EventManager.AddListener(EventCollection.ON_OVERLAY_SHOW, Hide);
            EventManager.AddListener(EventCollection.OPTIONS_OPENED, Hide);
            EventManager.AddListener(EventCollection.CREDITS_TOGGLE, Hide);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.ON_OVERLAY_SHOW, Hide);
            EventManager.RemoveListener(EventCollection.OPTIONS_OPENED, Hide);
            EventManager.RemoveListener(EventCollection.CREDITS_TOGGLE, Hide);
        }

        private void Start()
        {
            m_canvasTransform = FindObjectOfType<CanvasScaler>().GetComponent<RectTransform>();

            EventManager.AddListener(EventCollection.ON_ORIENTATION_CHANGE, OnOrientationChange);
            OnOrientationChange();

            // Set to true so the call below, with false, counts as a change and disables both
            // images at start.
            m_dragActive = true;

            UpdateVisualization(false, Vector2Constant.zero, true, true, true);
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener(EventCollection.ON_ORIENTATION_CHANGE, OnOrientationChange);
        }

        private void OnOrientationChange()
        {
            StartCoroutine("UpdateScreenLayoutParameter");
        }

        private IEnumerator UpdateScreenLayoutParameter()
        {
            // wait until the orientation changes are applied
            yield return null;

            // Converts screen pixels to canvas units; a 1920-wide canvas on a 3840-pixel screen
            // gives 0.5.
            m_scaleFactor = new Vector2(m_canvasTransform.rect.width / Screen.width, m_canvasTransform.rect.height / Screen.height);
            m_screenCenter = m_canvasTransform.sizeDelta * 0.5f;
        }

        private void Hide()
        {
            UpdateVisualization(false, Vector2Constant.zero, false, false, false);
        }

        public void UpdateVisualization(bool dragActive, Vector2 dragPos, bool relativeDrag, bool inputX, bool inputY)
        {
            dragPos.Scale(m_scaleFactor);

            // When the drag state changes, the current point becomes the drag origin and both
            // images are shown or hidden together.
            if (m_dragActive != dragActive)
            {
                m_touchPosition = dragPos;
                m_touchImage.enabled = dragActive;
                m_touchDirectionImage.enabled = dragActive;

                m_touchImage.rectTransform.anchoredPosition = m_touchPosition;
            }

            if (dragActive)
            {
                // An axis without input stays pinned to the origin's coordinate.
                if (!inputX)
                {
                    dragPos.x = m_touchPosition.x;
                }
                if (!inputY)
                {
                    dragPos.y = m_touchPosition.y;
                }

                if (!relativeDrag)
                {
                    m_touchImage.rectTransform.anchoredPosition = dragPos;
                    // Loops every m_dragAnimSpeed seconds from halfway between screen centre and
                    // finger out to the finger; with a speed of 1 and Time.time 3.25, t is 0.625.
                    m_touchDirectionImage.rectTransform.anchoredPosition = Vector2.Lerp(m_screenCenter, dragPos, 0.5f + 0.5f * (Time.time % m_dragAnimSpeed) / m_dragAnimSpeed);
                }

                else
                {
                    // In relative mode the loop runs from the drag origin to the finger instead;
                    // the same example gives t 0.25.
                    m_touchDirectionImage.rectTransform.anchoredPosition = Vector2.Lerp(m_touchPosition, dragPos, (Time.time % m_dragAnimSpeed) / m_dragAnimSpeed);
                }
            }

            m_dragActive = dragActive;
        }
    }
}
