/*
 * Window behaviour holding a CanvasGroup and visibility flags; Start calls HideWindow so every
 * window begins hidden.
 */
using UnityEngine;

using Pelnevia.Framework.UI.Animation;


namespace Pelnevia.Downhill.UI
{
    public partial class Window : MonoBehaviour
    {
        [SerializeField] protected CanvasGroup m_windowGroup = null;
        protected bool m_windowVisible = false;

        bool m_playModeBeforeOpen = false;

        void Start()
        {
            HideWindow();
        }
    }
}
