using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.UI.Screens
{
    /// <summary>
    /// The first screen of the game, shown by <see cref="Game"/> on start. It sets up the menu camera behind it,
    /// so the main menu can zoom in from the splash, and hides itself when the splash state raises
    /// <c>UI_SPLASHSCREEN_HIDE</c> (any key or click), or when play mode starts without the menu (single-route mode,
    /// the editor's Direct2Play).
    /// </summary>
    public class SplashScreen : ScreenBase
    {
        protected override void OnInitialize()
        {
        }

        protected override float OnShow()
        {
            // These listeners are registered only while the splash is shown. OnHide removes them.
            EventManager.AddListener(EventCollection.UI_SPLASHSCREEN_HIDE, OnSplashHide);
            EventManager.AddListener(EventCollection.START_PLAYMODE, OnSplashHide);
            EventManager.TriggerEvent(EventCollection.Global_SetMenuCameraInputMode);
            return 0f;
        }

        protected override float OnHide()
        {
            EventManager.RemoveListener(EventCollection.UI_SPLASHSCREEN_HIDE, OnSplashHide);
            EventManager.RemoveListener(EventCollection.START_PLAYMODE, OnSplashHide);
            return 0f;
        }

        private void OnSplashHide()
        {
            // Going through the static Hide clears isActive and disables the object after the hide
            // time, which is 0 s here.
            Hide<SplashScreen>();
        }
    }
}
