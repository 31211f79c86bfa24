// Stand-in for Unity's UnityEngine.AudioSource (the real engine cannot be had here): no sound is made;
// the source knows its clip, volume and whether it plays, and a clip that does not loop ends after its length.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private AudioMixerGroup m_outputAudioMixerGroup;
        [SerializeField] private float m_volume = 1f;
        [SerializeField] private bool m_loop;
        [SerializeField] private bool m_playOnAwake = true;
        [SerializeField] private float m_spatialBlend;

        [NonSerialized] private bool m_playing;
        [NonSerialized] private float m_time;

        #region settings

        public AudioClip clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_outputAudioMixerGroup; }
            set { m_outputAudioMixerGroup = value; }
        }

        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_playOnAwake; }
            set { m_playOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return m_spatialBlend; }
            set { m_spatialBlend = Mathf.Clamp01(value); }
        }

        #endregion

        #region playing

        /// <summary>True while the clip plays; false when stopped, ended, disabled or inactive.</summary>
        public bool isPlaying
        {
            get { return m_playing && isActiveAndEnabled; }
        }

        /// <summary>Plays the clip from the start.</summary>
        public void Play()
        {
            m_time = 0f;
            m_playing = m_clip != null;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }

        #endregion

        #region engine

        /// <summary>With playOnAwake the clip starts as the source is enabled (a clip set later by a script does not).</summary>
        internal override void EngineEnable()
        {
            if (m_playOnAwake)
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            Stop();
        }

        internal override void EngineUpdate()
        {
            if (!m_playing)
            {
                return;
            }
            // Time.deltaTime is scaled by Time.timeScale, so at a time scale of 0 a clip here
            // never advances or ends, unlike Unity, where audio plays on in real time.
            m_time += Time.deltaTime;
            float length = m_clip != null ? m_clip.length : 0f;
            if (m_time >= length)
            {
                m_playing = m_loop && length > 0f;
                m_time = m_playing ? m_time % length : 0f;
            }
        }

        #endregion
    }
}
