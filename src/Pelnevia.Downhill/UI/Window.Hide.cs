namespace Pelnevia.Downhill.UI
{
    public partial class Window
    {
        /// <summary>
        /// Hides the window: its group turns invisible and stops taking input.
        /// </summary>
        protected void HideWindow()
        {
            m_windowVisible = false;
            // Alpha 0 alone would leave it clickable, so input and raycasts are switched off too.
            m_windowGroup.alpha = 0f;
            m_windowGroup.interactable = false;
            m_windowGroup.blocksRaycasts = false;
        }
    }
}
