/*
 * Plays its clip group once whenever it is triggered. 3D groups play at this transform and others
 * get a null position, and an impact's force is passed as an extra argument when an impact is
 * given.
 */
using UnityEngine;
using Pelnevia.Downhill.Tracks;
using Pelnevia.Framework.Audio;

namespace Pelnevia.Downhill.Audio
{
    public class EventAudio : MonoBehaviour, IEventReceiver
    {
        [SerializeField]
        private AudioClipGroup m_audioClipGroup;

        [SerializeField]
        private float m_volume = 1;

        public void Trigger(Vehicle.Impact impact)
        {

            if (impact != null)
            { 
                SoundFXPlayer.PlayOnce(m_audioClipGroup, m_volume, m_audioClipGroup.Is3DSound ? transform : null, impact.force);
            }
            else
            {
                SoundFXPlayer.PlayOnce(m_audioClipGroup, m_volume, m_audioClipGroup.Is3DSound ? transform : null);
            }
        }

        /// <summary>
        /// There is no state to clear here.
        /// </summary>
        public void Reset()
        {
        }
    }
}
