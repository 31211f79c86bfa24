using UnityEngine;
using UnityEngine.Audio;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// An asset naming the game's audio mixer and its snapshots: the sound-effects mixer, with the snapshot
    /// in which effects are heard (<see cref="SFX_On"/>) and the one in which they are muted (<see cref="SFX_Off"/>).
    /// </summary>
    [CreateAssetMenu(fileName = "AudioMixerGroups", menuName = "Pelnevia Industries/Mixer Groups")]
    public class MixerGroups : ScriptableObject
    {
        [SerializeField]
        private AudioMixer m_sfx = null;

        [SerializeField]
        private AudioMixerSnapshot m_sfxOn = null;

        [SerializeField]
        private AudioMixerSnapshot m_sfxOff = null;

        public AudioMixer SFX
        {
            get { return m_sfx; }
        }

        public AudioMixerSnapshot SFX_On
        {
            get { return m_sfxOn; }
        }

        public AudioMixerSnapshot SFX_Off
        {
            get { return m_sfxOff; }
        }
    }
}
