using UnityEngine;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// Two <see cref="BlendedAudioSource"/>s that cross-fade when another group is played: the new group fades in
    /// on the idle one while the old group fades out (over <see cref="CROSSFADE_TIME"/> seconds) and then stops.
    /// Volume and intensity apply to both. Call <see cref="Update"/> each frame.
    /// </summary>
    public class DualBlendedAudioSource
    {
        private const float CROSSFADE_TIME = 0.5f;

        private readonly BlendedAudioSource[] m_sources = new BlendedAudioSource[2];
        private readonly float[] m_fade = new float[2];

        /// <summary>
        /// This starts at 1 so that the first Play uses source 0.
        /// </summary>
        private int m_current = 1;
        private float m_volume;
        private float m_intensity;

        public DualBlendedAudioSource(Transform parent)
        {
            for (int i = 0; i < m_sources.Length; i++)
            {
                m_sources[i] = new BlendedAudioSource(parent);
            }
        }

        /// <summary>
        /// Fades over to the group (a null group fades to silence).
        /// </summary>
        public void Play(AudioClipGroup group)
        {
            // A source still at zero fade is never stopped by Update, which stops a source only as
            // it drops to zero. So it is stopped here before it becomes the idle one.
            if (m_fade[m_current] <= 0f)
            {
                m_sources[m_current].Stop();
            }
            m_current = 1 - m_current;
            // This source may still be fading out. The new group then fades in from that level,
            // not from zero.
            m_sources[m_current].Play(group);
        }

        /// <summary>
        /// Overall volume, 0..1.
        /// </summary>
        public void SetVolume(float volume)
        {
            m_volume = volume;
        }

        /// <summary>
        /// Where to blend within the groups, 0 (first clip) .. 1 (last clip).
        /// </summary>
        public void SetIntensity(float intensity)
        {
            m_intensity = intensity;
        }

        /// <summary>
        /// Advances the cross-fade and applies volume and intensity.
        /// </summary>
        public void Update()
        {
            // At 60 fps the step is 1/30, so a full fade takes 30 frames.
            float step = Time.deltaTime / CROSSFADE_TIME;
            for (int i = 0; i < m_sources.Length; i++)
            {
                bool current = i == m_current;
                float before = m_fade[i];
                m_fade[i] = Mathf.Clamp01(m_fade[i] + (current ? step : -step));

                // An idle, silent source gets no volume, intensity or update.
                if (!current && m_fade[i] <= 0f)
                {
                    if (before > 0f)
                    {
                        m_sources[i].Stop();
                    }
                    continue;
                }

                m_sources[i].SetIntensity(m_intensity);
                m_sources[i].SetVolume(m_volume * m_fade[i]);
                m_sources[i].Update();
            }
        }
    }
}
