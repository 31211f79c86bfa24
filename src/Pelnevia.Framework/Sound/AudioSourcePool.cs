using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Sound
{
    /// <summary>
    /// Hidden object holding the AudioSources that one-shot sounds play on (see Audio.SoundFXPlayer), each on a
    /// child object of its own so that it can be placed in the world. Created on first use (and again if it was destroyed);
    /// a source is reused once its sound has ended, and a new one is added when all of them are playing.
    /// </summary>
    public sealed class AudioSourcePool : MonoBehaviour
    {
        private static AudioSourcePool s_instance;

        private readonly List<AudioSource> m_sources = new List<AudioSource>();

        /// <summary>
        /// An AudioSource that plays nothing at the moment.
        /// </summary>
        internal static AudioSource GetFreeSource()
        {
            if (s_instance == null)
            {
                GameObject obj = new GameObject("SoundFXPlayer");
                obj.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(obj);
                s_instance = obj.AddComponent<AudioSourcePool>();
            }
            return s_instance.GetFree();
        }

        private AudioSource GetFree()
        {
            for (int i = 0; i < m_sources.Count; i++)
            {
                if (!m_sources[i].isPlaying)
                {
                    return m_sources[i];
                }
            }

            GameObject obj = new GameObject("AudioSource " + m_sources.Count);
            obj.transform.SetParent(transform, false);
            AudioSource source = obj.AddComponent<AudioSource>();
            source.playOnAwake = false;
            m_sources.Add(source);
            return source;
        }
    }
}
