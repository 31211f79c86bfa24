/*
 * Emits bursts of blood particles at the first contact point when a collision reported by any
 * child rigidbody's CollisionDetector, on enter or stay, is faster than a threshold. Nothing is
 * emitted when the active game config turns blood off. The particle system's own rate is set to
 * zero, so only these manual bursts produce particles.
 */
using Pelnevia.Framework.Helper;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Emits blood particle effect when the vehicle with a serialized collision detector collides.
    /// </summary>
    public class BloodParticle : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem m_particleSystem;
        [SerializeField]
        private float m_amount = 2f;
        [SerializeField]
        private float m_mindVelocity = 2f;

        private bool m_enabled = true;

        private void Start()
        {
            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            foreach(var rb in rigidbodies)
            {
                CollisionDetector cd = rb.gameObject.GetComponent<CollisionDetector>(true);
                cd.CollisionStay += OnCollision;
                cd.CollisionEnter += OnCollision;
            }
            var emission = m_particleSystem.emission;
            emission.rateOverTime = 0;


            // Read only once, at Start, so config changes made later do not take effect on this
            // component.
            m_enabled = GameConfig.ActiveConfig.useBlood;
        }

        private void OnCollision(Collision c)
        {
            if (c.contacts.Length > 0 && m_enabled)
            {
                // The particle count is round((relative speed − m_mindVelocity) × m_amount). For
                // example, speed 5 with threshold 2 and amount 2 gives 6 particles. Speeds at or
                // below the threshold emit nothing.
                float resultingColVel = c.relativeVelocity.magnitude - m_mindVelocity;
                if (resultingColVel > 0)
                {
                    m_particleSystem.transform.position = c.contacts[0].point;
                    m_particleSystem.Emit(Mathf.RoundToInt(resultingColVel * m_amount));
                }
            }
        }
    }
}
