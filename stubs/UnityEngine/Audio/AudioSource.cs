// Stand-in for Unity's UnityEngine.AudioSource (the real engine cannot be had here): no sound is made;
// the source knows its clip, volume and whether it plays, and a clip that does not loop ends after its length.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private AudioMixerGroup m_outputAudioMixerGroup;
        [SerializeField] private float m_volume = 1f;
        [SerializeField] private float m_pitch = 1f;
        [SerializeField] private bool m_loop;
        [SerializeField] private bool m_mute;
        [SerializeField] private bool m_playOnAwake = true;
        [SerializeField] private float m_spatialBlend;
        [SerializeField] private float m_minDistance = 1f;
        [SerializeField] private float m_maxDistance = 500f;

        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_time;
        [NonSerialized] private List<float> m_oneShotsLeft = new List<float>();
        [NonSerialized] private int m_lastUpdateFrame;
        [NonSerialized] private bool m_clipSetByScript;

        #region settings

        public AudioClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                m_clipSetByScript = true;
            }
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

        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public bool mute
        {
            get { return m_mute; }
            set { m_mute = value; }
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

        public float minDistance
        {
            get { return m_minDistance; }
            set { m_minDistance = Mathf.Max(0f, value); }
        }

        public float maxDistance
        {
            get { return m_maxDistance; }
            set { m_maxDistance = Mathf.Max(m_minDistance, value); }
        }

        #endregion

        #region playing

        /// <summary>True while the clip (or a one-shot) plays; false when stopped, paused, ended, disabled or inactive.</summary>
        public bool isPlaying
        {
            get { return !m_paused && (m_playing || m_oneShotsLeft.Count > 0) && isActiveAndEnabled; }
        }

        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get { return m_time; }
            set { m_time = m_clip != null ? Mathf.Clamp(value, 0f, m_clip.length) : 0f; }
        }

        /// <summary>Plays the clip from the start, or resumes it when paused.</summary>
        public void Play()
        {
            if (m_paused && m_playing)
            {
                m_paused = false;
                return;
            }
            m_paused = false;
            m_time = 0f;
            m_playing = m_clip != null;
        }

        /// <summary>Plays a clip once beside the source's own clip; the volume scale only changes loudness.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            m_oneShotsLeft.Add(clip.length / Mathf.Max(Mathf.Abs(m_pitch), 0.01f));
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            m_oneShotsLeft.Clear();
        }

        public void Pause()
        {
            m_paused = true;
        }

        #endregion

        #region engine

        /// <summary>
        /// The engine's components get no OnEnable/OnDisable here, so a gap in the frames updated stands for them:
        /// a source that was disabled or inactive has stopped; with playOnAwake it starts again when it comes back.
        /// A source first seen without a clip (the clip was set by a script after it was made) does not start by itself.
        /// </summary>
        private void CheckActivation()
        {
            bool first = m_lastUpdateFrame == 0;
            bool wasOff = !first && Time.frameCount - m_lastUpdateFrame > 1;
            m_lastUpdateFrame = Time.frameCount;
            if (wasOff)
            {
                Stop();
            }
            if (((first && !m_clipSetByScript) || wasOff) && m_playOnAwake && !m_playing)
            {
                Play();
            }
        }

        internal override void EngineUpdate()
        {
            CheckActivation();
            if (m_paused)
            {
                return;
            }
            float dt = Time.deltaTime;
            if (m_playing)
            {
                m_time += dt * Mathf.Abs(m_pitch);
                float length = m_clip != null ? m_clip.length : 0f;
                if (m_time >= length)
                {
                    if (m_loop && length > 0f)
                    {
                        m_time %= length;
                    }
                    else
                    {
                        m_playing = false;
                        m_time = 0f;
                    }
                }
            }
            for (int i = m_oneShotsLeft.Count - 1; i >= 0; i--)
            {
                m_oneShotsLeft[i] -= dt;
                if (m_oneShotsLeft[i] <= 0f)
                {
                    m_oneShotsLeft.RemoveAt(i);
                }
            }
        }

        #endregion
    }
}
