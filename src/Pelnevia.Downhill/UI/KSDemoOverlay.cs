using System.Collections;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pelnevia.Downhill.Analytics;

namespace Pelnevia.Downhill.UI
{
    /// <summary>
    /// Modal overlay that starts hidden and fades in on show: background first, then content.
    /// </summary>
    public class KSDemoOverlay : MonoBehaviour, IOverlay
    {
        [SerializeField]
        [Range(0, 3)]
        private int m_priority = 3;

        [SerializeField]
        private Image m_background;

        [SerializeField]
        private float m_showDelay = 2f;

        [SerializeField]
        private float m_fadeInDuration = 2f;

        [SerializeField]
        private CanvasGroup m_group;

        [SerializeField]
        private GameObject m_defaultSelection;

        public bool IsModal
        {
            get
            {
                return true;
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

        public void OnHide()
        {
            
        }

        public void OnShow()
        {
            // With the default 2 s delay, input is enabled and the background fades in at 2 s, and
            // the content follows at 2.5 s (1.25 × delay).
            GameTime.CallDelayed(() =>
            {
                m_group.interactable = true;
                m_group.blocksRaycasts = true;
                // Selection runs through a coroutine, so the default button is highlighted two
                // frames after this.
                SelectDefaultSelection();
                TweenController.StartTween(0f, 1f, m_fadeInDuration, OnBackgroundAlphaChange, TweenTransition.EaseBoth);
            }, m_showDelay);

            GameTime.CallDelayed(() =>
            {
                m_group.interactable = true;
                m_group.blocksRaycasts = true;
                TweenController.StartTween(0f, 1f, m_fadeInDuration, OnContentAlphaChange, TweenTransition.EaseBoth);
            }, m_showDelay * 1.25f);
        }

        public void OnRestartDemo()
        {
            TweenController.StartTween(1f, 0f, 0.25f, OnContentAlphaChange, TweenTransition.EaseBoth);
            // Wait for resizing to be complete, or otherwise the restart will happen at the wrong resolution scaling
            GameTime.CallDelayed(() =>
            {
                EventManager.TriggerEvent(EventCollection.RESTART_SESSION);
            }, 0.27f);
        }

        public void OnKSLink()
        {
            AnalyticsReporter.OnScreenVisit("Kickstarter Link");

            // Open an URL specific for the 4k OneMinute Demo kickstarter promotion
            string platformString = null;
            switch(Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                    platformString = "win";
                    break;
                case RuntimePlatform.OSXPlayer:
                    platformString = "mac";
                    break;
                case RuntimePlatform.LinuxPlayer:
                    platformString = "linux";
                    break;
            }

            if (platformString != null)
            {
                // Platform specific "referal" of the visiting user. This site redirects to the respective platform store page
                Application.OpenURL("http://game-landing.example/oneminutedemo_landingpage?platform=" + platformString + "&button=overscreen");
            }
            else
            {
                // Unspecific "referal". This site reroutes the player to all known stores
                Application.OpenURL("http://game-landing.example/oneminutedemo_landingpage");
            }

            // The application quits whether or not a platform-specific URL was used.
            Application.Quit();
        }

        /// <summary>
        /// Input stays blocked and everything stays invisible until OnShow's first delayed
        /// callback.
        /// </summary>
        private void Start()
        {
            Color color = m_background.color;
            color.a = 0f;
            m_background.color = color;
            m_group.alpha = 0f;
            m_group.interactable = false;
            m_group.blocksRaycasts = false;
        }

        private void OnBackgroundAlphaChange(float alpha)
        {
            Color color = m_background.color;
            color.a = alpha;
            m_background.color = color;
        }

        private void OnContentAlphaChange(float alpha)
        {
            m_group.alpha = alpha;
        }

        protected void SelectDefaultSelection()
        {
            StartCoroutine(SetSelectionWithHighlightWorkaround());
        }

        private IEnumerator SetSelectionWithHighlightWorkaround()
        {
            // Assigning a selected object does not cause the highlight, wait until we can assign a null object ....
            EventSystem.current.SetSelectedGameObject(null);
            // wait two frames, highlight assigment happens one frame later because of SetButtonState
            yield return null;
            yield return null;
            // ... now assign the object again. Highlight appears
            EventSystem.current.SetSelectedGameObject(m_defaultSelection);
        }
    }
}
