using Pelnevia.Framework.Tween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Components
{
    /// <summary>
    /// One row of the highscore list: rank, player icon and name, time and crashes.
    /// <see cref="Pelnevia.Downhill.UI.Screens.HighscoreScreen"/> clones it once per row of a page and fills it.
    /// </summary>
    public class HighscoreEntry : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup m_canvasGroup = null;
        [SerializeField]
        private TextMeshProUGUI m_rank = null;
        [SerializeField]
        private Image m_icon = null;
        [SerializeField]
        private TextMeshProUGUI m_playerName = null;
        [SerializeField]
        private TextMeshProUGUI m_time = null;
        [SerializeField]
        private TextMeshProUGUI m_crashes = null;

        /// <summary>
        /// Kept so the next fade call can pass back the running fade's ID.
        /// </summary>
        private TweenID m_fadeTweenID;

        /// <summary>
        /// Shows (true) or hides (false) the row.
        /// </summary>
        public bool Enabled
        {
            // Write-only. A hidden row keeps its texts until they are set again.
            set { gameObject.SetActive(value); }
        }

        public string rank
        {
            set { m_rank.text = value; }
        }

        public Sprite icon
        {
            set { m_icon.sprite = value; }
        }

        public string playerName
        {
            set { m_playerName.text = value; }
        }

        public string time
        {
            set { m_time.text = value; }
        }

        public string crashes
        {
            set { m_crashes.text = value; }
        }

        /// <summary>
        /// Colours the row's texts (the player's own row stands out).
        /// </summary>
        public void SetColor(Color color)
        {
            // The icon is not tinted. Only the texts take the colour.
            m_rank.color = color;
            m_playerName.color = color;
            m_time.color = color;
            m_crashes.color = color;
        }

        /// <summary>
        /// Fades the row in over <paramref name="duration"/> seconds.
        /// </summary>
        public void FadeIn(float duration)
        {
            // Starts from the current alpha, so a fade-in that interrupts a half-finished fade-out
            // continues from where the row is, without a jump.
            m_fadeTweenID = TweenController.StartTween(m_fadeTweenID, m_canvasGroup.alpha, 1f, duration, SetAlpha, TweenTransition.EaseBoth);
        }

        /// <summary>
        /// Fades the row out over <paramref name="duration"/> seconds.
        /// </summary>
        public void FadeOut(float duration)
        {
            m_fadeTweenID = TweenController.StartTween(m_fadeTweenID, m_canvasGroup.alpha, 0f, duration, SetAlpha, TweenTransition.EaseBoth);
        }

        /// <summary>
        /// Callback shared by both fades. It receives each tweened alpha value.
        /// </summary>
        private void SetAlpha(float alpha)
        {
            m_canvasGroup.alpha = alpha;
        }
    }
}
