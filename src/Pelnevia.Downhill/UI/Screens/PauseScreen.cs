/*
 * Shows and hides the pause overlay with animator triggers. On initialization and on every show,
 * it sets the background darkening to fully transparent and sends each button's animator its
 * "Normal" trigger. It toggles the quit buttons from GameConfig.ActiveConfig, and while shown it
 * hides itself when PAUSE, RETRY or EXIT is raised.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Social;
using Pelnevia.Downhill.Scoring;
using TMPro;

namespace Pelnevia.Downhill.UI.Screens
{
    public class PauseScreen : ScreenBase
    {
        [SerializeField]
        Image m_darkenBackground;
        [SerializeField]
        Transform[] m_buttons;
        [SerializeField]
        GameObject m_quitGameButton;
        [SerializeField]
        GameObject m_quitToMenuButton;


        Animator m_animator;
        float m_darkenAlpha;


        protected override void OnInitialize()
        {
            // Records the background's inspector alpha before SetDarkening overwrites the colour.
            m_darkenAlpha = m_darkenBackground.color.a;
            SetDarkening(0);
            SetButtonNormalState();
            m_animator = GetComponent<Animator>();
        }

        protected override float OnShow()
        {
            // Clearing the opposite trigger keeps a pending fade-out from firing after the
            // fade-in.
            m_animator.ResetTrigger("FadeOutPauseScreen");
            m_animator.SetTrigger("FadeInPauseScreen");

            SetDarkening(0);
            SetButtonNormalState();
            m_quitGameButton.SetActive(GameConfig.ActiveConfig.showQuitGameInMenu);
            m_quitToMenuButton.SetActive(GameConfig.ActiveConfig.showQuitToMenuInMenu);


            // Each of these listeners is removed in OnHide, so the screen reacts to them only
            // while shown.
            EventManager.AddListener(EventCollection.PAUSE, HideScreen);
			EventManager.AddListener(EventCollection.RETRY , HideScreen);
			EventManager.AddListener(EventCollection.EXIT  , HideScreen);

			return 0.1f;
        }

        protected override float OnHide()
        {
            m_animator.ResetTrigger("FadeInPauseScreen");
            m_animator.SetTrigger("FadeOutPauseScreen");

            EventManager.RemoveListener(EventCollection.PAUSE, HideScreen);
            EventManager.RemoveListener(EventCollection.RETRY, HideScreen);
            EventManager.RemoveListener(EventCollection.EXIT, HideScreen);

            // Hiding reports 2.0, much longer than the 0.1 reported for showing.
            return 2.0f;
        }

        void SetButtonNormalState()
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].GetComponent<Animator>().SetTrigger("Normal");
            }
        }

        void SetDarkening(float darkness)
        {
            // The colour is always black; only the alpha changes.
            m_darkenBackground.color = new Color(0f, 0f, 0f, darkness);
        }

        void HideScreen()
        {
            // Hides through ScreenBase's generic Hide for this type rather than acting on this
            // instance directly.
            ScreenBase.Hide<PauseScreen>();
        }
}
}
