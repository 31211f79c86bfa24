/*
 * Supplies camera modifier parameters from a trigger sphere, with a strength that rises as a
 * camera position nears the sphere's centre. Awake caches the transform, puts the object on the
 * camera-modifier layer, makes its collider a trigger and stores the inverse sphere radius.
 * UpdateInfluence depends on those cached values, so it must run after Awake. It writes the
 * computed influence into the parameters it exposes. In edit mode, OnEnable upgrades older
 * serialized data once, using a stored version number.
 */
using Pelnevia.Downhill.Cameras.Modifier;
using Pelnevia.Downhill.Cameras.Splines;
using Pelnevia.Framework.Constants;
using Pelnevia.Framework.Unity;
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
    [ExecuteInEditMode, RequireComponent(typeof(SphereCollider))]
    public class TrackCameraModifier : MonoBehaviour, ICameraModifierSource
    {
        [SerializeField]
        private CameraModifierParameters m_parameters = default;

        private static AnimationCurve s_distanceInfluenceMap;
        private Transform m_transform;
        private float m_invRadius;

        // Version ID
        [HideInInspector, SerializeField]
        private int m_API_version = 0;

        [SerializeField]
        private bool m_cinematicMode = false;

        #region Properties
        private AnimationCurve InfluenceCurve
        {
            // Animation curve should be slightly smoothened to hide the switches and transitions and thus improve comfort.
            get
            {
                // The curve is static, so all instances share it. It is rebuilt when it is missing
                // or has fewer than two keys. It maps 0 to 0 with a shallow start and 1 to 1 with
                // a steeper end.
                if (s_distanceInfluenceMap == null || s_distanceInfluenceMap.keys.Length < 2)
                {
                    s_distanceInfluenceMap = new AnimationCurve(
                        new Keyframe(0.0f, 0.0f, 0.09f, 0.09f),
                        new Keyframe(1.0f, 1.0f, 1.26f, 1.26f)
                    );
                }
                return s_distanceInfluenceMap;
            }
        }

        /// <summary>
        /// Get the view modifying parameters set through the inspector.
        /// </summary>
        public CameraModifierParameters Parameter => m_parameters;
        #endregion

        /// <summary>
        /// Update influence value before camera modification happens.
        /// </summary>
        /// <param name="position">World position of the camera.</param>
        /// <returns>New influence value.</returns>
        public float UpdateInfluence(Vector3 position)
        {
            // The ratio is squared distance over squared radius, so it grows as (d/r)². For
            // example, radius 10 and distance 5 give 25 × 0.01 = 0.25, so the influence is
            // curve(0.75). Any distance of 10 or more clamps to 1.
            float distRatio = Mathf.Min(1.0f, Vector3.SqrMagnitude(position - m_transform.position) * m_invRadius * m_invRadius);
            if (distRatio >= 1.0f)
            {
                m_parameters.influence = 0.0f;
            }
            else
            {
                // A camera at the centre gives a ratio of 0, so it gets curve(1), which is 1.
                m_parameters.influence = InfluenceCurve.Evaluate(1.0f - distRatio);
            }

            return m_parameters.influence;
        }

        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                APIUpdate();
            }
        }

        #region Mono Messages
        private void Awake()
        {
            m_transform = transform;

            // Ensure that it is on the proper layer.
            gameObject.layer = LayerCollection.CameraModifierLayer;

            // Ensure that it is a trigger.
            Collider collider = GetComponent<Collider>();
            collider.isTrigger = true; 
            // RequireComponent keeps a SphereCollider on the object, which the cast relies on.
            m_invRadius = 1.0f / (collider as SphereCollider).radius;
        }
        #endregion

        #region Editor specific
        private void OnDrawGizmos()
        {
            Color newColor = ColorConstant.blue;
            newColor.a = 0.25f;
            Gizmos.color = newColor;
            Gizmos.DrawSphere(m_transform.position, 1.0f / m_invRadius);
        }

        private void OnDrawGizmosSelected()
        {
            Collider collider = GetComponent<Collider>();
            // Recomputing this here lets radius edits in the inspector show in the gizmo and reach
            // UpdateInfluence.
            m_invRadius = 1.0f / (collider as SphereCollider).radius;

            Color newColor = ColorConstant.blue;
            newColor.a = 0.5f;
            Gizmos.color = newColor;
            Gizmos.DrawSphere(m_transform.position, 1.0f / m_invRadius);
        }
        #endregion

        #region Custom Functions
        private void APIUpdate()
        {
            // Generic Update
            if (m_API_version < 1)
            {
                // Data below version 1 that is not absolute gets its vertical shift range reset to
                // ±0.15. The version then becomes 1, so this runs once.
                if (!m_parameters.absolute)
                {
                    m_parameters.verticalShiftMin = -0.15f;
                    m_parameters.verticalShiftMax = 0.15f;
                }

                m_API_version = 1;
            }
        }
        #endregion
    }
}
