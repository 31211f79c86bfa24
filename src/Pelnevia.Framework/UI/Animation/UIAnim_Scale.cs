using Pelnevia.Framework.Tween;
using UnityEngine;

namespace Pelnevia.Framework.UI.Animation
{
    /// <summary>
    /// Pops a UI element in and out by its scale: in from its current scale to full size with a slight overshoot,
    /// out from its current scale to zero. A new pop replaces one that still runs.
    /// </summary>
    public class UIAnim_Scale : UIAnim
    {
        private TweenID m_tween;

        public override void Initialize()
        {
            SetScale(0f);
        }

        public override void PopIn(float duration)
        {
            m_tween = TweenController.StartTween(m_tween, transform.localScale.x, 1f, duration, SetScale, TweenTransition.Overshoot);
        }

        public override void PopOut(float duration)
        {
            m_tween = TweenController.StartTween(m_tween, transform.localScale.x, 0f, duration, SetScale, TweenTransition.EaseBoth);
        }

        private void SetScale(float scale)
        {
            // The element may be destroyed while its pop still runs.
            if (this != null)
            {
                transform.localScale = new Vector3(scale, scale, scale);
            }
        }
    }
}
