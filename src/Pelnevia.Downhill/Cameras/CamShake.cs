/*
 * Adds a random per-axis offset to this transform in local space whenever UpdateShake is called,
 * with a strength that falls linearly as the remaining duration runs out. Shake only starts or
 * replaces a shake, so some caller has to call UpdateShake each frame. Translate is relative, so
 * each offset is added to wherever the transform is at that call.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Cameras
{
    [RequireComponent(typeof(ICameraMovement))]
    public class CamShake : MonoBehaviour
    {
        private bool m_shakeActive = false;

        private float m_currentStrength = 0;

        private float m_intensity;
        private float m_duration;

        [SerializeField]
        private float m_shakeIntensityScale = 1.0f;
        [SerializeField]
        private float m_shakeDurationScale = 1.0f;
        [SerializeField]
        private float m_minShakeTime = 0.1f;
        [SerializeField]
        private float m_maxShakeTime = 0.4f;

        public void UpdateShake()
        {
            if (m_shakeActive)
            {
                UpdateStrength();

                transform.Translate(Random.Range(-1.0f, 1.0f) * m_currentStrength, Random.Range(-1.0f, 1.0f) * m_currentStrength, Random.Range(-1.0f, 1.0f) * m_currentStrength, Space.Self);
            }
        }

        public void Shake(float intensity, float duration)
        {
            // A request weaker than the current strength is ignored, so a running stronger shake
            // is not cut short.
            if (intensity < m_currentStrength)
            {
                return;
            }

            m_intensity = intensity * m_shakeIntensityScale;

            // The duration is kept between the min and max times. Example with the defaults and a
            // scale of 1: a duration of 1 gives 0.1 + min(0.3, 1) = 0.4, and 0.05 gives 0.15.
            m_duration = m_minShakeTime + Mathf.Min(m_maxShakeTime - m_minShakeTime, duration * m_shakeDurationScale);

            m_shakeActive = true;
        }

        void UpdateStrength()
        {
            m_duration -= Pelnevia.Framework.GameTime.deltaTime;
            // The strength is intensity times the seconds left. For example, intensity 2 with 0.4
            // s left gives 0.8, which falls to 0 when the time runs out.
            m_currentStrength = m_intensity * m_duration;
        
            if (m_duration <= 0)
            {
                m_currentStrength = 0;
                
                m_shakeActive = false;
            }
        }
    }
}
