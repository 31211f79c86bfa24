/*
 * Drives an Animator from track events. Trigger fires the configured trigger and Reset fires a
 * shared "Reset" trigger. Each first clears the other trigger, so only the latest request stays
 * pending.
 */
using Pelnevia.Downhill.Vehicle;
using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
    public class EventAnimation : MonoBehaviour, IEventReceiver
    {
        private Animator    m_animator;

        [SerializeField]
        private string      m_animatorTriggerName = string.Empty;
        private int         m_triggerHash;

        private static int  m_resetHash = 0;

        private void OnEnable()
        {
            // The hash is static and computed by the first enabled instance, with zero as the
            // not-yet-computed marker.
            if (m_resetHash == 0)
            {
                m_resetHash = Animator.StringToHash("Reset");
            }

            m_animator = GetComponent<Animator>();
            m_triggerHash = Animator.StringToHash(m_animatorTriggerName);
        }

        public void Trigger(Impact impact)
        {
            m_animator.ResetTrigger(m_resetHash);
            m_animator.SetTrigger(m_triggerHash);
        }

        public void Reset()
        {
            // Reset may be called before OnEnable has found the Animator, in which case it does
            // nothing.
            if (m_animator == null)
            {
                return;
            }

            m_animator.ResetTrigger(m_triggerHash);
            m_animator.SetTrigger(m_resetHash);
        }
    }
}
