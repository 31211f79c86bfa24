/*
 * Base class for game cameras. Initialize finds the Camera on this object or a child, caches its
 * transform and its IDepthOfField, then lets the subclass set up in OnInitialize. Setting
 * FocusDistance pushes the value to depth of field, and center is the point that far ahead of the
 * camera. Initialize must run before center or FocusDistance is used, because both read the cached
 * references.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Cameras
{
    public abstract class CameraBase : MonoBehaviour, ICamera
    {
        [SerializeField]
        private MonoBehaviour[] m_postFX;

        private Transform m_cameraTransform;

        private float m_focusDistance = 0;

        public Camera camera { get; protected set; }

        private IDepthOfField m_dof;

        protected float FocusDistance
        {
            get { return m_focusDistance; }
            set
            {
                m_focusDistance = value;
                ApplyDOF();
            }
        }

        public Vector3 center
        {
            get
            {
                // Example: a camera at the origin facing +z with a focus distance of 10 gives (0,
                // 0, 10).
                return m_cameraTransform.position + m_cameraTransform.forward * m_focusDistance;
            }
        }

        public void Initialize()
        {
            camera = GetComponent<Camera>();

            if (camera == null)
            {
                camera = GetComponentInChildren<Camera>();
            }

            m_cameraTransform = camera.transform;
            m_dof = m_cameraTransform.GetComponentInChildren<IDepthOfField>();

            if (m_dof == null)
            {
                Console.LogError("Cannot set DepthOfField, component with IDepthOfField interface missing!", ConsoleCategory.Graphics, m_cameraTransform);
            }

            OnInitialize();
        }

        /// <summary>
        /// Turns every listed post effect on or off together.
        /// </summary>
        public void SetPostFX(bool enable)
        {
            for (int i = 0; i < m_postFX.Length; i++)
            {
                m_postFX[i].enabled = enable;
            }
        }

        private void ApplyDOF()
        {
            m_dof.SetDOFFocalDistance(m_focusDistance);
        }

        /// <summary>
        /// Returns this component's transform, which differs from the camera's own transform when
        /// the Camera sits on a child.
        /// </summary>
        Transform ICamera.transform
        {
            get { return this.transform; }
        }

        protected abstract void OnInitialize();
    }
}
