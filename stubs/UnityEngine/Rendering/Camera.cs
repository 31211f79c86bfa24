// Stand-in for Unity's UnityEngine.Camera (the real engine cannot be had here): nothing is drawn;
// the camera keeps its settings and projects points with a real perspective projection onto a Screen.width x Screen.height screen.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_fieldOfView = 60f;
        [SerializeField] private float m_nearClipPlane = 0.3f;
        [SerializeField] private float m_farClipPlane = 1000f;
        [SerializeField] private CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private int m_cullingMask = -1;
        [SerializeField] private float m_depth;

        #region settings

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get { return m_fieldOfView; }
            set { m_fieldOfView = Mathf.Clamp(value, 0.00001f, 179f); }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_clearFlags; }
            set { m_clearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        public int cullingMask
        {
            get { return m_cullingMask; }
            set { m_cullingMask = value; }
        }

        public float depth
        {
            get { return m_depth; }
            set { m_depth = value; }
        }

        /// <summary>Width divided by height of the screen the camera renders to.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        #endregion

        #region cameras

        /// <summary>The first enabled camera tagged "MainCamera" on an active object of a loaded scene.</summary>
        public static Camera main
        {
            get { return Cameras().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        private static IEnumerable<Camera> Cameras()
        {
            foreach (GameObject go in SceneRegistry.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (c is Camera camera && !camera.m_destroyed && camera.enabled)
                    {
                        yield return camera;
                    }
                }
            }
        }

        #endregion

        #region projection

        private float TanHalfFov
        {
            get { return Mathf.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        /// <summary>Viewport (0..1 across the screen, z = distance in front of the camera) of a world point.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * TanHalfFov;
            if (Mathf.Abs(halfHeight) < 1e-8f)
            {
                halfHeight = 1e-8f;
            }
            return new Vector3(local.x / (halfHeight * aspect) * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        /// <summary>World point of a viewport position at distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * TanHalfFov;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        #endregion
    }
}
