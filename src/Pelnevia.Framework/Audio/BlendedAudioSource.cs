using UnityEngine;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// Loops the clips of an <see cref="AudioClipGroup"/> and blends between them by intensity: the group's clips
    /// are spread evenly over the intensity 0..1, and the two clips beside the intensity play together, cross-faded.
    /// Clips alternate between two AudioSources (even indices on one, odd on the other), so that a clip keeps
    /// playing on its source while the intensity moves past it. Its AudioSources sit on a child of the given Transform.
    /// Set volume and intensity, then call <see cref="Update"/> each frame to apply them.
    /// </summary>
    public class BlendedAudioSource
    {
        private readonly AudioSource[] m_sources = new AudioSource[2];

        private AudioClipGroup m_group;
        private bool m_playing;
        private float m_volume;
        private float m_intensity;

        public BlendedAudioSource(Transform parent)
        {
            GameObject obj = new GameObject("BlendedAudioSource");
            obj.transform.SetParent(parent, false);
            for (int i = 0; i < m_sources.Length; i++)
            {
                m_sources[i] = obj.AddComponent<AudioSource>();
                m_sources[i].playOnAwake = false;
                m_sources[i].loop = true;
            }
        }

        /// <summary>
        /// Starts looping the group (from the start of its clips); a null group plays nothing.
        /// </summary>
        public void Play(AudioClipGroup group)
        {
            Stop();
            m_group = group;
            m_playing = group != null;
            if (m_playing)
            {
                for (int i = 0; i < m_sources.Length; i++)
                {
                    m_sources[i].spatialBlend = group.Is3DSound ? 1f : 0f;
                    m_sources[i].outputAudioMixerGroup = group.mixerGroup;
                }
                Update();
            }
        }

        public void Stop()
        {
            m_playing = false;
            for (int i = 0; i < m_sources.Length; i++)
            {
                m_sources[i].Stop();
            }
        }

        /// <summary>
        /// Overall volume, 0..1.
        /// </summary>
        public void SetVolume(float volume)
        {
            m_volume = volume;
        }

        /// <summary>
        /// Where to blend, 0 (the group's first clip) .. 1 (its last clip).
        /// </summary>
        public void SetIntensity(float intensity)
        {
            m_intensity = intensity;
        }

        /// <summary>
        /// Applies volume and intensity: picks the two clips beside the intensity and sets their volumes.
        /// </summary>
        public void Update()
        {
            if (!m_playing || m_group.clipCount == 0)
            {
                return;
            }

            float position = Mathf.Clamp01(m_intensity) * (m_group.clipCount - 1);
            int lower = Mathf.FloorToInt(position);
            int upper = Mathf.Min(lower + 1, m_group.clipCount - 1);
            float blend = position - lower;

            AudioSource lowerSource = m_sources[lower % 2];
            AudioSource upperSource = m_sources[upper % 2];
            if (lower == upper)
            {
                upperSource = m_sources[(lower + 1) % 2];
                upperSource.volume = 0f;
            }
            else
            {
                PlayClip(upperSource, m_group.GetClip(upper));
                upperSource.volume = m_volume * blend;
            }
            PlayClip(lowerSource, m_group.GetClip(lower));
            lowerSource.volume = m_volume * (1f - blend);
        }

        private static void PlayClip(AudioSource source, AudioClip clip)
        {
            if (source.clip != clip || !source.isPlaying)
            {
                source.clip = clip;
                source.Play();
            }
        }
    }
}
