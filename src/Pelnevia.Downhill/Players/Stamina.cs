/*
 * Keeps a stamina pool that drains while effort or boost is requested and recovers otherwise,
 * advanced by an external OnUpdate call each frame. RequestStamina and RequestBoost only set flags
 * for the current frame. OnUpdate uses those flags and then clears them, so a request counts only
 * if it comes before OnUpdate in that frame. A boost lasts until m_minBoostDuration after the last
 * successful request, or ends earlier once stamina falls below 0.1.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Players
{
    public class Stamina : MonoBehaviour, IStaminaProvider, IStaminaInfo
    {
        [SerializeField]
        float m_maxStamina = 100;
        [SerializeField]
        float m_defaultStamina = 100;
        [SerializeField]
        float m_minRequiredStamina = 2;
        [SerializeField]
        float m_minRequiredBoostStamina = 10;
        [SerializeField]
        float m_staminaUsageRegular = 2;
        [SerializeField]
        float m_staminaUsageWithBoost = 5;
        [SerializeField]
        float m_recoveryRate = 8;
        [SerializeField]
        float m_recoveryRateSlow = 2;
        [SerializeField]
        float m_minBoostDuration = 2;

        float m_stamina;

        float m_boostTimeout;
        bool m_usedThisFrameRegular = false;
        bool m_usedThisFrameBoost = false;

        public float CurrentStamina
        {
            get; private set;
        }

        public bool IsBoostActive
        {
            get; private set;
        }

        public bool IsBoostPossible
        {
            get { return m_stamina > m_minRequiredBoostStamina; }
        }

        #region IStaminaProvider Members

        /// <summary>
        /// Reading this property has a side effect: it marks regular usage for this frame even when
        /// it returns false.
        /// </summary>
        public bool RequestStamina
        {
            get
            {
                m_usedThisFrameRegular = true;
                return m_stamina > m_minRequiredStamina;
            }
        }

        public void RequestBoost()
        {
            TryToActivateBoost();
            m_usedThisFrameRegular = true;
        }

        public void AddStamina(float staminaValueToAdd)
        {
            m_stamina = Mathf.Clamp(m_stamina + staminaValueToAdd, 0, m_maxStamina);
        }

        public void RemoveStamina(float staminaValueToRemove)
        {
            m_stamina = Mathf.Clamp(m_stamina - staminaValueToRemove, 0, m_maxStamina);
        }
        #endregion

        void TryToActivateBoost()
        {
            // Starting a boost needs more than the boost threshold, but extending an active one
            // needs only the regular threshold. With the defaults, stamina 5 cannot start a boost
            // but can keep one going.
            if (m_stamina > m_minRequiredBoostStamina || (IsBoostActive && m_stamina > m_minRequiredStamina))
            {
                IsBoostActive = true;
                m_boostTimeout = GameTime.time + m_minBoostDuration;
            }
        }

        void UpdateBoost()
        {
            if (IsBoostActive)
            {
                if (m_boostTimeout < GameTime.time || m_stamina < 0.1f)
                {
                    IsBoostActive = false;
                }
            }
        }

        public void OnUpdate(float deltaTime)
        {
            UpdateBoost();

            // Example with deltaTime 0.5 and the defaults: boosting drains 2.5 with no recovery.
            // Regular use drains 1 and recovers 1, so the net change is zero. Idling recovers 4.
            m_stamina -= deltaTime * (IsBoostActive ? m_staminaUsageWithBoost : m_usedThisFrameRegular ? m_staminaUsageRegular : 0.0f);
            m_stamina += deltaTime * (!IsBoostActive ? m_usedThisFrameRegular ? m_recoveryRateSlow : m_recoveryRate : 0);
            m_stamina = Mathf.Clamp(m_stamina, 0, m_maxStamina);
            m_usedThisFrameRegular = false;
            m_usedThisFrameBoost = false;

            // This is a fraction from 0 to 1; for example, stamina 50 of 100 gives 0.5.
            CurrentStamina = m_stamina / m_maxStamina;
        }

        public void Reset()
        {
            m_stamina = m_defaultStamina;
            m_usedThisFrameRegular = false;
            m_usedThisFrameBoost = false;
            IsBoostActive = false;
            m_boostTimeout = 0;
        }
    }
}
