/*
 * Scales this quad so it covers the parent camera's view at the quad's local z distance. The size
 * is recomputed at Start and whenever the resolution-changed event fires. SetActive fetches the
 * renderer itself, so it also works before Start has run.
 */
using UnityEngine;

using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.UI;

namespace Pelnevia.Downhill.Cameras
{
    public class FullscreenEffectQuad : MonoBehaviour
    {
        Camera m_camera;
        Transform m_camTransform;
        Renderer m_renderer;

        public void SetActive(bool active)
        {
            if (m_renderer == null)
            {
                m_renderer = GetComponent<Renderer>();
            }

            m_renderer.enabled = active;
        }

        // Use this for initialization
        void Start()
        {
            m_camera = transform.parent.GetComponent<Camera>();
            m_camTransform = m_camera.transform;

            EventManager.AddListener(EventCollection.APP_RESOLUTION_CHANGED, UpdateQuad);

            UpdateQuad();
        }

        //Update quad to match the camera frustum
        void UpdateQuad()
        {
            var verticalFOV = m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
            // Half the visible height at distance z is tan(half FOV) * z. Example: a 60° FOV at z
            // = 1 gives tan 30° ≈ 0.577.
            var camHeight = Mathf.Tan(verticalFOV) * transform.localPosition.z;
            var camWidth = camHeight;

            float width, height;

            // width always ends up as the longer screen side, whatever the current orientation.
            if (Screen.width > Screen.height)
            {
                width = Screen.width;
                height = Screen.height;
            }
            else 
            {
                width = Screen.height;
                height = Screen.width;
            }
                

            // Landscape widens by long/short and portrait narrows by short/long. Example:
            // 1920x1080 in landscape gives 0.577 * 1.778 ≈ 1.03.
            if (DeviceOrientationInfo.isLandscape)
            {
                camWidth = camWidth * (width / height);
            }
            else
            {
                camWidth = camWidth * (height / width);
            }

            // 2.1 turns the half extents into full extents with a 5% margin.
            transform.localScale = new Vector3(camWidth * 2.1f, camHeight * 2.1f, 1);
        }
    }
}
