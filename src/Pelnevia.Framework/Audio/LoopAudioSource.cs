using UnityEngine;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// Loops one clip at a time on the AudioSource of its object; playing another clip replaces the current one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class LoopAudioSource : MonoBehaviour
    {
        private AudioSource m_source;

        private void Awake()
        {
            m_source = GetComponent<AudioSource>();
        }

        public void PlayLoop(AudioClip clip)
        {
            m_source.clip = clip;
            m_source.loop = true;
            m_source.Play();
        }
    }
}
