namespace Pelnevia.Framework.EventSystem
{
    /// <summary>
    /// Keys of the framework's own run-time events, for <see cref="EventManager"/>. The values carry the "RuntimeEvent."
    /// prefix so that they never meet a game event key by chance.
    /// </summary>
    public static class RuntimeEvent
    {
        /// <summary>The player's run is set up and the cameras may follow it.</summary>
        public const string ReadyToRun = "RuntimeEvent.ReadyToRun";
        /// <summary>A menu was opened over the running game.</summary>
        public const string MenuOpened = "RuntimeEvent.MenuOpened";
        /// <summary>The canvas changed between portrait and landscape.</summary>
        public const string CanvasOrientationChange = "RuntimeEvent.CanvasOrientationChange";
        /// <summary>The menu camera has finished its move from the splash screen.</summary>
        public const string MenuSplashFinished = "RuntimeEvent.MenuSplashFinished";
    }
}
