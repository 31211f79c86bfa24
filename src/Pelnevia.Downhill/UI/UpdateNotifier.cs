/*
 * Shows a non-modal update notice for a fixed time when a newer version is available. Start hides
 * the notice and waits m_checkDelay seconds. It then shows the notice at once if an update is
 * known. If the version status is still unknown, it waits for VERSION_CHECK_FINISHED instead.
 * OnShow fades the notice in, and after m_visibleDuration a coroutine fades it out and deactivates
 * it.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using System.Collections;
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    public class UpdateNotifier : MonoBehaviour, IOverlay
    {
        [Range(0, 3)]
        [SerializeField]
        private int m_priority = 3;

        [SerializeField]
        private float m_checkDelay = 5f;

        [SerializeField]
        private float m_visibleDuration = 10f;

        private Animator m_animator;
        private CanvasGroup m_canvasGroup;
        private bool m_hasBeenVisible;

        public bool IsModal
        {
            get
            {
                return false;
            }
        }

        public bool IsActive { get; private set; }

        public int Priority
        {
            get
            {
                return m_priority;
            }
        }

        private IEnumerator Start()
        {
            m_canvasGroup = GetComponentInChildren<CanvasGroup>(true);
            m_animator = GetComponent<Animator>();
            OnHide();

            yield return new WaitForSeconds(m_checkDelay);

            // An unknown status means the check is still running, so the decision waits for its
            // finished event.
            if (Version.VersionStatus == VersionDifference.Unknown)
            {
                EventManager.AddListener(EventCollection.VERSION_CHECK_FINISHED, OnVersionCheckFinished);
            }
            else if (Version.UpdateAvailable)
            {
                OnShow();
            }
        }

        private void OnVersionCheckFinished()
        {
            if (Version.UpdateAvailable)
            {
                OnShow();
            }
        }

        public void OnShow()
        {
            IsActive = true;
            m_hasBeenVisible = true;
            // Removing the listener keeps a late VERSION_CHECK_FINISHED from showing the notice a
            // second time.
            EventManager.RemoveListener(EventCollection.VERSION_CHECK_FINISHED, OnVersionCheckFinished);

            m_canvasGroup.gameObject.SetActive(true);
            // Clearing the opposite trigger stops a pending fade-out from firing after this
            // fade-in.
            m_animator.ResetTrigger("FadeOut");
            m_animator.SetTrigger("FadeIn");

            StartCoroutine(NotificationRoutine());
        }

        private IEnumerator NotificationRoutine()
        {
            yield return new WaitForSeconds(m_visibleDuration);

            m_animator.ResetTrigger("FadeIn");
            m_animator.SetTrigger("FadeOut");

            // One second is left for the fade-out animation before the canvas object is
            // deactivated.
            yield return new WaitForSeconds(1f);

            OnHide();
        }

        public void OnHide()
        {
            IsActive = false;
            m_canvasGroup.gameObject.SetActive(false);
        }

        public void OpenURL()
        {
            Application.OpenURL(Version.UpdateURL);
            OnHide();
        }
    }
}
