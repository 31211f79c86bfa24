/*
 * Plays ragdoll collision sounds: Start subscribes OnCollision to the CollisionDetector of every
 * child Rigidbody, and any hit fast enough plays a one-shot at m_audioPosition. A shared timeout
 * limits all body parts together to one sound per m_minTimeBetweenSounds.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.Audio;
using Pelnevia.Framework.Helper;

namespace Pelnevia.Downhill.Audio
{
    public class RagdollSounds : MonoBehaviour
    {
        [SerializeField]
        private AudioClipGroup m_ragdollSounds;

        [SerializeField]
        private Transform m_audioPosition;
        private float m_newSoundTimeOut;

        [SerializeField]
        private float m_minTimeBetweenSounds = 1;
        [SerializeField]
        private float m_minVelocity = 1;
        [SerializeField]
        private float m_volume = 1;

        void OnEnable()
        {
            // Holds back sounds for 0.2 s after enabling.
            m_newSoundTimeOut = GameTime.time + 0.2f;
        }

        void Start()
        {
            var bodyParts = GetComponentsInChildren<Rigidbody>();
            CollisionDetector detector;

            for (int i = 0; i < bodyParts.Length; i++)
            {
                detector = bodyParts[i].gameObject.GetComponent<CollisionDetector>(true);
                detector.CollisionEnter += OnCollision;
            }
        }

        void OnCollision(Collision c)            
        {
            if (m_newSoundTimeOut < GameTime.time)
            {
                // Only the speed above m_minVelocity counts, scaled by 0.1. Example: a relative
                // speed of 6 with the default minimum of 1 gives 0.5, which is half volume, and a
                // speed of 11 or more gives full volume.
                var impact = (c.relativeVelocity.magnitude - m_minVelocity) * 0.1f;

                if (impact > 0)
                {
                    //Play sound
                    m_newSoundTimeOut = GameTime.time + m_minTimeBetweenSounds;
                    SoundFXPlayer.PlayOnce(m_ragdollSounds, m_volume * Mathf.Clamp01(impact), m_audioPosition);
                }
            }
        }
    }
}
