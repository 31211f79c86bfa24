/*
 * Emits dust from the ground. Its rate, direction, speed, gravity, velocity inheritance, size and
 * color come from the GroundInfo passed to Emit and the vehicle's motion. OnEnable caches the
 * particle modules, sets the base emission rate to zero and subscribes Pause and Play to the
 * game's pause and resume events; OnDisable removes those listeners. Each Emit call moves this
 * object to the contact pose and sets the rate. It returns early when the rate is near zero, so
 * the other settings keep their values from the last call that got past that check.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Particle effect for dust, emitted from the ground
    /// </summary>
    public class DustGroundParticles : MonoBehaviour, IGroundParticles
    {
        [SerializeField]
        private ParticleSystem m_particleSystem;

        /// <summary>
        /// These curves are read in Emit as follows: m_size by ParticleSize, m_amount by
        /// DustParticleCount, m_startSpeedByVelocity by speed, and the mass, gravity and
        /// inheritance curves by ParticleWeight.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_size;

        [SerializeField]
        private AnimationCurve m_amount;

        [SerializeField]
        private AnimationCurve m_startSpeedByVelocity;

        [SerializeField]
        private AnimationCurve m_startSpeedByMass;

        [SerializeField]
        private AnimationCurve m_gravity;

        [SerializeField]
        private AnimationCurve m_velocityInheritanceByMass;

        private Transform m_particleTransform;
        private ParticleSystem.InheritVelocityModule m_inheritVelocityModule;
        /// <summary>
        /// A copy of the inherit-velocity curve, set to TwoConstants in OnEnable. MinMaxCurve is a
        /// struct, so Emit changes this copy and then assigns it back to the module.
        /// </summary>
        private ParticleSystem.MinMaxCurve m_inheritVelocityMinMaxCurve;

        /// <summary>
        /// Half-widths of the random HSV jitter added to the ground color by GetColor.
        /// </summary>
        [SerializeField]
        private float m_colorVarianceH = 0.1f;
        [SerializeField]
        private float m_colorVarianceS = 0.1f;
        [SerializeField]
        private float m_colorVarianceV = 0.1f;

        private void OnEnable()
        {
            m_particleTransform = m_particleSystem.transform;
            m_inheritVelocityModule = m_particleSystem.inheritVelocity;
            m_inheritVelocityMinMaxCurve = m_inheritVelocityModule.curve;
            m_inheritVelocityMinMaxCurve.mode = ParticleSystemCurveMode.TwoConstants;

            var emissionModule = m_particleSystem.emission;
            emissionModule.rateOverTime = 0;

            // Added in OnEnable and removed in OnDisable, so a disabled object does not keep
            // reacting to pause and resume.
            EventManager.AddListener(EventCollection.GamePause, Pause);
            EventManager.AddListener(EventCollection.GameResume, Play);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.GamePause, Pause);
            EventManager.RemoveListener(EventCollection.GameResume, Play);
        }

        private void Pause()
        {
            m_particleSystem.Pause();
        }

        private void Play()
        {
            m_particleSystem.Play();
        }

        /// <summary>
        /// Emits Particle according to a GroundInfo and relevant information about ground contact such as velocity and impact.
        /// </summary>
        /// <param name="groundInfo"></param>
        /// <param name="position"></param>
        /// <param name="velocityMagnitude"></param>
        /// <param name="velocity2D"></param>
        /// <param name="impact"></param>
        public void Emit(GroundInfo groundInfo, Vector3 position, Quaternion rotation, float emissionAmount, float velocityMagnitude, Vector2D velocity2D, float impact)
        {
            transform.position = position;
            transform.rotation = rotation;

            float velocityDirection = 0f;
            // Dot product of the normalized 2D velocity with this transform's right axis, in the
            // range −1 to 1. It stays 0 below a speed of 0.1, so a near-zero vector is not
            // normalized.
            if(velocityMagnitude > 0.1f)
            {
                velocityDirection = Vector2D.Dot(velocity2D.normalized, new Vector2D(transform.right));
            }

            var emissionModule = m_particleSystem.emission;
            // Rate = (emissionAmount + direction) × speed × m_amount(DustParticleCount). For
            // example, amount 1, direction 0.5, speed 10 and curve value 2 give 30 particles per
            // second. Moving against the right axis lowers the rate.
            emissionModule.rateOverTime = (emissionAmount + velocityDirection) * velocityMagnitude * m_amount.Evaluate(groundInfo.DustParticleCount);
            m_particleSystem.startColor = GetColor(groundInfo);

            // A rate under 0.01 returns here, after the color is set, and leaves speed, gravity,
            // inheritance and size as they were.
            if (emissionModule.rateOverTime.constant < 0.01f)
            {
                return;
            }

            // Turns the emitter by up to ±80 degrees around Y, following the direction value.
            m_particleTransform.localRotation = Quaternion.Euler(0, 80f * velocityDirection, 0);

            // Start speed is the product of the two curves, times (1 + |direction|), times 0.3.
            // Moving straight along the right axis doubles it compared with moving across it.
            m_particleSystem.startSpeed = m_startSpeedByVelocity.Evaluate(velocityMagnitude) * m_startSpeedByMass.Evaluate(groundInfo.ParticleWeight) * (1.0f + Mathf.Abs(velocityDirection)) * 0.3f;
            m_particleSystem.gravityModifier = m_gravity.Evaluate(groundInfo.ParticleWeight);
            // Particles inherit velocity between min = 0.8 × curve(weight) and max = 1.5 × min +
            // direction. For example, a curve value of 0.5 gives a min of 0.4 and a max of 0.6
            // plus the direction value.
            m_inheritVelocityMinMaxCurve.constantMin = m_velocityInheritanceByMass.Evaluate(groundInfo.ParticleWeight) * 0.8f;
            m_inheritVelocityMinMaxCurve.constantMax = m_inheritVelocityMinMaxCurve.constantMin * 1.5f + velocityDirection;
            m_inheritVelocityModule.curve = m_inheritVelocityMinMaxCurve;

            m_particleSystem.startSize = m_size.Evaluate(groundInfo.ParticleSize);
        }

        private Color GetColor(GroundInfo groundInfo)
        {
            // Without an active track, this returns Color.clear, a fully transparent start color.
            if (PlayManager.track != null)
            {
                Color color = groundInfo.GroundColor;
                float h, s, v;
                Color.RGBToHSV(color, out h, out s, out v);
                h += Random.Range(-m_colorVarianceH, m_colorVarianceH);
                s += Random.Range(-m_colorVarianceS, m_colorVarianceS);
                v += Random.Range(-m_colorVarianceV, m_colorVarianceV);

                color = Color.HSVToRGB(h, s, v);

                return color;
            }
            return Color.clear;
        }
    }
}
