/*
 * Once Initialize supplies an ImpactEffects, this subscribes to the collision enter events of the
 * CollisionDetector on each child rigidbody. It turns the relative collision speed into an impact
 * strength and duration. If m_decreaseOverLifeTime is set, each impact weakens later ones by a
 * fixed factor; the factor resets to 1 when the component is enabled again.
 */
using Pelnevia.Framework.Helper;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Forwards collision impacts of the attached rigidbodies to the impact effects
    /// </summary>
    public class PhysicsImpact : MonoBehaviour
    {
        [SerializeField]
        private bool m_decreaseOverLifeTime = false;
        private ImpactEffects m_impactEffects;
        private bool m_initialized = false;

        [SerializeField]
        private float m_impactScale = 1f;
        [SerializeField, Range(0f, 1f)]
        private float m_decreasePerImpact = 0.9f;
        /// <summary>
        /// A multiplier on strength that starts at 1 and is multiplied by m_decreasePerImpact after
        /// each impact while decreasing is on. For example, 0.9 gives 1, 0.9, 0.81 and so on.
        /// </summary>
        private float m_overLifetimeDecrease = 1f;

        public void Initialize(ImpactEffects impactEffects)
        {
            m_impactEffects = impactEffects;
            m_initialized = true;

            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            foreach(var rb in rigidbodies)
            {
                CollisionDetector cd = rb.gameObject.GetComponent<CollisionDetector>(true);
                cd.CollisionEnter += OnCollision;
            }
        }

        private void OnEnable()
        {
            m_overLifetimeDecrease = 1f;
        }

        private void OnCollision(Collision c)
        {
            if (m_initialized)
            {
                float impactForce = c.relativeVelocity.magnitude * m_impactScale;
                // A scaled speed of 1 or less is ignored.
                if(impactForce > 1)
                {
                    // Strength = min(1, multiplier × force × 0.05) and duration = clamp(force ×
                    // 0.02, 0.1, 0.5). For example, speed 10 at scale 1 gives strength 0.5 and
                    // duration 0.2. ImpactEffects then drops strengths of 0.15 or less, which
                    // means forces of 3 or less when the multiplier is 1.
                    m_impactEffects.Impact(Mathf.Min(1f, m_overLifetimeDecrease * impactForce * 0.05f), Mathf.Clamp(impactForce * 0.02f, 0.1f, 0.5f));
                    if(m_decreaseOverLifeTime)
                    {
                        m_overLifetimeDecrease = Mathf.Max(0f, m_overLifetimeDecrease * m_decreasePerImpact);
                    }
                }
            }
        }
    }
}
