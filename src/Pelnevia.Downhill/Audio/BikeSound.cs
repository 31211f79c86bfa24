/*
 * Drives the rider's bike audio from vehicle state: looping wind, rolling and sliding sounds
 * blended by smoothed speed, sliding and ground contact, plus one-shot impact, crash, freefall and
 * freewheel-click sounds. OnEnable finds the movement, input and ground-contact interfaces on this
 * object or a parent and builds the blended sources, but nothing plays until the playing-starts
 * event calls StartSound. StartSound and EndSound swap their listeners, so each play session
 * starts once and the pause event ends it. While enabled, Update normalizes and smooths the
 * vehicle values and feeds them to the wind and ground loops. The click coroutine reads m_speed3D
 * and m_acceleration as Update leaves them.
 */
using UnityEngine;
using Pelnevia.Downhill.Vehicle;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using System.Collections;
using Pelnevia.Framework.Audio;

namespace Pelnevia.Downhill.Audio
{
    public class BikeSound : MonoBehaviour
    {
        //Audio References
        [SerializeField]
        private AudioClipGroup m_windAudioClipGroup;
        private BlendedAudioSource m_windAudio;

        [SerializeField]
        private AudioClipGroup m_freewheelClickAudioGroup;

        [SerializeField]
        private float m_clickFrequency = 1.5f;
        [SerializeField]
        private float m_clickVolume = 0.5f;

        [SerializeField]
        private AudioClipGroup m_bikerFreefallSounds;
        [SerializeField]
        private AudioClipGroup m_bikerHitSounds;
        [SerializeField]
        private AudioClipGroup m_bikerGroan;

        /// <summary>
        /// Minimum game time between two ground impact one-shots; m_groundImpactTimeout holds the
        /// game time after which the next one may play.
        /// </summary>
        [SerializeField]
        private float m_mindGroundImpactTimeout;

        private DualBlendedAudioSource m_rollAudio;
        private DualBlendedAudioSource m_slideAudio;

        private IVehicleMovement m_vehicleMovement;
        private IVehicleInput m_vehicleInput;
        private IVehicleGroundContact m_vehicleGroundContact;

        private bool m_enabled;

        private float m_speed3D;
        private float m_speed2D;
        private float m_acceleration;
        private float m_smoothContact;
        private float m_smoothSpeed;
        /// <summary>
        /// Starts at 1 and is pulled toward the measured sliding by the lerp in Update over the
        /// first frames.
        /// </summary>
        private float m_smoothSliding = 1;

        private float m_groundImpactTimeout;

        private Transform m_transform;

        /// <summary>
        /// Starts at 0, so the first Update starts the loops for the current surface unless that
        /// group's hash is also 0.
        /// </summary>
        private int m_lastGroundAudioGroupHashCode = 0;
        #region Initialization

        void OnEnable()
        {
            // Sound stays off after enabling until the playing-starts event arrives.
            m_enabled = false;

            EventManager.AddListener(EventCollection.EVENT_PLAYING_STARTS, StartSound);

            EventManager.AddListener(EventCollection.CRASH, OnCrash);
            EventManager.AddListener(EventCollection.EVENT_LOST_CONTROL, OnLoseControl);

            m_transform = transform;

            // Update uses all three without null checks, so they must exist on this object or a
            // parent once StartSound has run.
            m_vehicleMovement = GetComponentInParent<IVehicleMovement>();
            m_vehicleInput = GetComponentInParent<IVehicleInput>();
            m_vehicleGroundContact = GetComponentInParent<IVehicleGroundContact>();

            m_windAudio = new BlendedAudioSource(m_transform);
            m_rollAudio = new DualBlendedAudioSource(m_transform);
            m_slideAudio = new DualBlendedAudioSource(m_transform);
        }

        void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.EVENT_PLAYING_STARTS, StartSound);
            // The pause listener is only added by StartSound; it is removed here in case a session
            // was still running.
            EventManager.RemoveListener(EventCollection.GAME_STATE_PAUSED, EndSound);
            EventManager.RemoveListener(EventCollection.CRASH, OnCrash);
            EventManager.RemoveListener(EventCollection.EVENT_LOST_CONTROL, OnLoseControl);
        }

        public void StartSound()
        {
            m_enabled = true;

            m_windAudio.Play(m_windAudioClipGroup);

            // Started by name so that EndSound can stop it with the same string.
            StartCoroutine("FreewheelClicks");

            // Setting the timeout to the current time lets the first impact play as soon as game
            // time moves on.
            m_groundImpactTimeout = GameTime.time;
            EventManager.RemoveListener(EventCollection.EVENT_PLAYING_STARTS, StartSound);
            EventManager.AddListener(EventCollection.GAME_STATE_PAUSED, EndSound);
        }

        public void EndSound()
        {
            m_enabled = false;

            m_windAudio.Stop();

            StopCoroutine("FreewheelClicks");

            EventManager.AddListener(EventCollection.EVENT_PLAYING_STARTS, StartSound);
            EventManager.RemoveListener(EventCollection.GAME_STATE_PAUSED, EndSound);
        }

        #endregion

        #region Update

        public void Update()
        {
            if (!m_enabled)
            {
                return;
            }

            // Both speeds are divided by the maximum 2D speed, so 1 means top speed and the 3D
            // value can go above 1.
            m_speed3D = m_vehicleMovement.CurrentSpeedMagnitude3D / m_vehicleMovement.MaxSpeedMagnitude2D;
            m_speed2D = m_vehicleMovement.CurrentSpeedMagnitude2D / m_vehicleMovement.MaxSpeedMagnitude2D;
            m_acceleration = m_vehicleInput.InputAccelerate;

            // Each smoothing lerp uses a factor of deltaTime * 10, about 0.17 per frame at 60 fps.
            // Mathf.Lerp clamps it, so frames longer than 0.1 s jump straight to the target.
            m_smoothSliding = Mathf.Lerp(m_smoothSliding, (m_vehicleMovement.CurrentRearSliding + m_vehicleMovement.CurrentFrontSliding) * 0.5f, Time.deltaTime * 10.0f);
            // The contact target is 1 when either wheel is within 0.1 of the ground and 0
            // otherwise, so the ground loops fade out while airborne.
            m_smoothContact = Mathf.Lerp(m_smoothContact, (m_vehicleGroundContact.WheelDistFront < 0.1f || m_vehicleGroundContact.WheelDistRear < 0.1f) ? 1.0f : 0.0f, Time.deltaTime * 10.0f);
            m_smoothSpeed = Mathf.Lerp(m_smoothSpeed, m_speed3D, Time.deltaTime * 10.0f);

            UpdateWindSound();

            UpdateGroundAudio();
        }

        #endregion

        #region Audio Sources

        void UpdateWindSound()
        {
            m_windAudio.SetVolume(m_smoothSpeed);
            m_windAudio.SetIntensity(m_smoothSpeed);

            m_windAudio.Update();
        }

        void UpdateGroundAudio()
        {
            //Ground Audio
            var soundGroup = m_vehicleGroundContact.GroundInfo.GroundAudioGroup;
            // A change of hash counts as a new surface and restarts both loops with that surface's
            // clips.
            int hashCode = soundGroup.GetHashCode();

            //When surface changes, play new sounds
            if (hashCode != m_lastGroundAudioGroupHashCode)
            {
                m_rollAudio.Play(soundGroup.rollAudio);
                m_slideAudio.Play(soundGroup.slideAudio);

                m_lastGroundAudioGroupHashCode = hashCode;   
            }

            //Impact sounds
            if (m_vehicleGroundContact.ImpactFront > 0.1f || m_vehicleGroundContact.ImpactRear > 0.1f)
            {
                // Impacts over 0.1 on either wheel play at most once per
                // m_mindGroundImpactTimeout.
                if (m_groundImpactTimeout < GameTime.time)
                {
                    m_groundImpactTimeout = GameTime.time + m_mindGroundImpactTimeout;
                    // The summed front and rear impact is passed both as the volume and as the
                    // last argument.
                    SoundFXPlayer.PlayOnce(soundGroup.impactAudio, m_vehicleGroundContact.ImpactRear + m_vehicleGroundContact.ImpactFront, m_transform, m_vehicleGroundContact.ImpactRear + m_vehicleGroundContact.ImpactFront);
                }
            }

            //Skidding sound
            m_slideAudio.SetIntensity(m_smoothSpeed);
            // Example: sliding 0.35, speed 0.5 and full contact give (0.25 * 2) * min(1, 50) * 1 =
            // 0.5. The speed factor only reduces the volume below a smoothed speed of 0.01.
            m_slideAudio.SetVolume(((m_smoothSliding - 0.1f) * 2.0f) * Mathf.Min(1.0f, 100.0f * m_smoothSpeed) * m_smoothContact);

            m_rollAudio.SetIntensity(m_smoothSpeed);
            // Sliding takes volume away from rolling. Example: speed 0.5 and sliding 0.3 give 0.5
            // - 0.09 = 0.41 at full contact.
            m_rollAudio.SetVolume((m_smoothSpeed - (m_smoothSliding * m_smoothSliding)) * m_smoothContact);

            m_rollAudio.Update();
            m_slideAudio.Update();
        }

        void OnCrash()
        {
            SoundFXPlayer.PlayOnce(m_bikerGroan, 1.0f, m_transform);
            SoundFXPlayer.PlayOnce(m_bikerHitSounds, 1.0f, m_transform);
        }

        void OnLoseControl()
        {
            SoundFXPlayer.PlayOnce(m_bikerFreefallSounds, 1.0f, m_transform);
        }

        /// <summary>
        /// Clicks only play above a speed of 0.2, and only while acceleration input is under 0.8,
        /// because the volume must exceed 20% of m_clickVolume.
        /// </summary>
        IEnumerator FreewheelClicks()
        {
            float volume = 0.0f;

            while (true)
            {
                if (m_speed3D > 0.2f)
                {
                    volume = Mathf.Clamp01(1 - m_acceleration) * m_clickVolume;

                    if (volume > 0.2f * m_clickVolume)
                    {
                        SoundFXPlayer.PlayOnce(m_freewheelClickAudioGroup, volume, m_transform);
                    }
                }

                // Example: frequency 1.5 at speed 2 with no input gives 1 / 3 ≈ 0.33 s. At speed
                // 0, or with input of at least 2/3, the divisor is 0 and the infinite result
                // clamps to 1 s.
                var clickTimeout = Mathf.Clamp(1 / (m_clickFrequency * m_speed3D * (1 - Mathf.Clamp01(m_acceleration * 1.5f))), 0.02f, 1.0f);
                yield return new WaitForSeconds(clickTimeout);
            }
        }

        #endregion
    }
}
