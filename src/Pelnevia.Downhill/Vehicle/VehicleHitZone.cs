/*
 * Serialized per-collider scale that Impact multiplies by speed magnitude to get a force.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle
{
    public class VehicleHitZone : MonoBehaviour
    {
        [SerializeField]
        float m_impactScale;

        public float ImpactScale
        {
            get { return m_impactScale; }
        }
    }
}
