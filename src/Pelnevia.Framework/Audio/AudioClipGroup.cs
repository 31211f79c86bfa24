using UnityEngine;
using UnityEngine.Audio;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// An asset holding variations of one sound, ordered from the softest to the strongest, and how they are played:
    /// in 3D at the sounding object, or flat (2D); through which mixer group.
    /// A clip is picked at random, or by an intensity (0 = the first clip, 1 = the last).
    /// </summary>
    [CreateAssetMenu(fileName = "newAudioClipGroup", menuName = "Pelnevia Industries/Audio Clip Group")]
    public class AudioClipGroup : ScriptableObject
    {
        [SerializeField]
        private AudioClip[] m_clips = new AudioClip[0];

        [SerializeField]
        private bool m_is3DSound = false;

        [SerializeField]
        private AudioMixerGroup m_mixerGroup = null;

        /// <summary>
        /// True if the sound is placed in the world (played at its object), false if it is played flat.
        /// </summary>
        public bool Is3DSound
        {
            get { return m_is3DSound; }
        }

        internal int clipCount
        {
            get { return m_clips.Length; }
        }

        internal AudioMixerGroup mixerGroup
        {
            get { return m_mixerGroup; }
        }

        internal AudioClip GetClip(int index)
        {
            return m_clips[index];
        }

        /// <summary>
        /// A clip picked at random; null if the group has none.
        /// </summary>
        internal AudioClip GetRandomClip()
        {
            return m_clips.Length > 0 ? m_clips[Random.Range(0, m_clips.Length)] : null;
        }

        /// <summary>
        /// The clip that fits the intensity (0 = the first, softest clip; 1 = the last, strongest); null if the group has none.
        /// </summary>
        internal AudioClip GetClip(float intensity)
        {
            return m_clips.Length > 0 ? m_clips[Mathf.RoundToInt(Mathf.Clamp01(intensity) * (m_clips.Length - 1))] : null;
        }
    }
}
