/*
 * Fades the loading screen's CanvasGroup alpha through TweenController: showing snaps it to fully
 * visible, and hiding fades it out over m_fadeDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelnevia.Framework.Tween;

namespace Pelnevia.Downhill.UI.Screens
{
    public class LoadingScreen : ScreenBase
    {
        [SerializeField]
        float m_fadeDuration = 1f;

        private CanvasGroup m_canvasGroup;

        private TweenID m_fadeTweenID;

        protected override void OnInitialize()
        {
            m_canvasGroup = GetComponent<CanvasGroup>();
        }

        protected override float OnShow()
        {
            // A tween from 0 to 1 with zero duration makes the screen fully visible at once, which
            // matches the 0 returned.
            m_fadeTweenID = TweenController.StartTween(m_fadeTweenID, 0, 1, 0, SetAlpha, TweenTransition.EaseBoth);
            return 0;
        }

        protected override float OnHide()
        {
            m_fadeTweenID = TweenController.StartTween(m_fadeTweenID, 1, 0, m_fadeDuration, SetAlpha, TweenTransition.EaseBoth);
            // Returns the same duration as the fade tween.
            return m_fadeDuration;
        }

        void SetAlpha(float alpha)
        {
            m_canvasGroup.alpha = alpha;
        }
    }
}
