/*
 * Pushes particles with the global wind as a random force over their lifetime. Awake turns on
 * force over lifetime with zero-range curves on all three axes. Each UpdateWind call replaces the
 * x and z forces with the current wind times m_windScale and leaves y at zero.
 */
using Pelnevia.Downhill.Environment.Weather;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Wind affects this particle system while alive
    /// </summary>
    public class ParticleWind : MonoBehaviour
    {
        private ParticleSystem m_particleSystem;
        private ParticleSystem.ForceOverLifetimeModule m_forceOverLifetime;

        [SerializeField]
        private float m_windScale = 10f;

        private void Awake()
        {
            m_particleSystem = GetComponent<ParticleSystem>();
            // The module struct refers back to the particle system, so values assigned through
            // this cached copy take effect on the system.
            m_forceOverLifetime = m_particleSystem.forceOverLifetime;
            m_forceOverLifetime.x = GetDefaultMinMaxCurve();
            m_forceOverLifetime.y = GetDefaultMinMaxCurve();
            m_forceOverLifetime.z = GetDefaultMinMaxCurve();

            m_forceOverLifetime.enabled = true;
        }

        private ParticleSystem.MinMaxCurve GetDefaultMinMaxCurve()
        {
            return new ParticleSystem.MinMaxCurve(0f, 0f)
            {
                mode = ParticleSystemCurveMode.TwoConstants
            };
        }

        public void UpdateWind()
        {
            Vector4 globalWind = GlobalWind.CurrentWind;
            // Each axis gets a random force between 0.9 and 1.1 times wind × scale. For example,
            // wind x 0.5 with scale 10 gives 4.5 to 5.5. Only the x and z parts of the Vector4 are
            // used.
            m_forceOverLifetime.x = new ParticleSystem.MinMaxCurve(globalWind.x * 0.9f * m_windScale, globalWind.x * 1.1f * m_windScale);
            m_forceOverLifetime.z = new ParticleSystem.MinMaxCurve(globalWind.z * 0.9f * m_windScale, globalWind.z * 1.1f * m_windScale);
        }
    }
}
