/*
 * Marks a point in the track that the play camera can aim at. When the TrackIntroduction event
 * fires, the point adds itself as a target of CameraManager.playCamera, and on disable it removes
 * both that target and the listener. The camera reads its aim point from the transform plus an
 * offset, and its look-at and depth-of-field points from the bare transform. It also reads a fixed
 * Medium priority and zero forward and velocity. Awake caches the transform that these getters
 * use, and the gizmo method fills that cache itself for edit mode.
 */
using System;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
    public class TrackCameraPOI : MonoBehaviour, ICameraTarget
    {
        [SerializeField]
        private Vector3 m_triggerCenterOffset;
        [SerializeField, Range(0.01f, 1f)]
        private float m_maxStrength = 1;
        [SerializeField, Range(1, 200)]
        private float m_ignoreDistance;
        [SerializeField, Range(0, 100)]
        private float m_lockOnDistance;
        private Transform m_transform;

        public float cameraIgnoreDistance
        {
            get
            {
                return m_ignoreDistance;
            }
        }

        public float cameraLockOnDistance
        {
            get
            {
                // At full strength (above 0.999) this returns the serialized lock-on distance.
                // Below that it returns a negative value that scales with the missing strength:
                // with ignore 50 and strength 0.6 it is 50 * (0.6 - 1) = -20.
                return (m_maxStrength > 0.999f) ? m_lockOnDistance : (m_ignoreDistance * (m_maxStrength - 1));
            }
        }

        public CameraTargetPriority cameraTargetPriority
        {
            get
            {
                return CameraTargetPriority.Medium;
            }
        }

        public Vector3 position
        {
            get
            {
                return m_transform.position + m_triggerCenterOffset;
            }
        }

        public Vector3 lookAt
        {
            get
            {
                return m_transform.position;
            }
        }

        public Vector3 dofPosition
        {
            get
            {
                return m_transform.position;
            }
        }

        public Vector3 forward
        {
            get
            {
                return Vector3Constant.zero;
            }
        }

        public float velocity
        {
            get
            {
                return 0;
            }
        }

        private void Awake()
        {
            m_transform = transform;
        }

        private void OnEnable()
        {
            EventManager.AddListener(EventCollection.TrackIntroduction, OnReadyToRun);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.TrackIntroduction, OnReadyToRun);
            // The target is removed whether or not OnReadyToRun ever added it.
            CameraManager.playCamera.RemoveTarget(this);
        }

        private void OnReadyToRun()
        {
            CameraManager.playCamera.AddTarget(this);
        }

        private void OnDrawGizmosSelected()
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }

            Vector3 lookAtPos = lookAt;
            Vector3 camPos = position;
            // This writes back to the serialized field while the object is selected in the editor,
            // keeping lock-on at no more than 90% of the ignore distance: with ignore 40 and
            // lock-on 50 it stores 36.
            m_lockOnDistance = Mathf.Min(m_ignoreDistance*0.9f, m_lockOnDistance);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(lookAtPos, 1);

            // The ignore sphere is green below full strength and yellow at full strength, and only
            // full strength draws the solid lock-on sphere.
            Gizmos.color = (m_maxStrength < 0.999f) ? Color.green : Color.yellow;
            Gizmos.DrawWireSphere(camPos, cameraIgnoreDistance);

            if (m_maxStrength > 0.999f)
            {
                Gizmos.DrawSphere(camPos, cameraLockOnDistance);
            }
        }
    }
}
