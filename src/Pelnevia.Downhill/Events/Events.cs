// PlayManager (namespace Pelnevia.Downhill) names its keys Events.X.Y, and InputMethod_Peripheral and InputMethod_Touch
// import the namespace Pelnevia.Downhill.Events. Inside Pelnevia.Downhill the name Events finds that namespace before any
// class, so Events is the namespace and X its static classes.

using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.Events
{
    /// <summary>
    /// Keys of the play session, for <see cref="EventManager"/>. The game state raises them as
    /// <see cref="EventCollection.START_PLAYMODE"/> and hears the end as <see cref="EventCollection.DRIVING_START"/>.
    /// </summary>
    public static class PlaySession
    {
        /// <summary>Play mode was entered: PlayManager loads the route's sections and the run begins.</summary>
        public const string Start = "Events.PlaySession.Start";
        /// <summary>The session is over (route finished, or left from the pause menu): PlayManager unloads it, the game state returns to the menu.</summary>
        public const string End = "Events.PlaySession.End";
    }

    /// <summary>
    /// Requests to the running game: quit, the pause menu, the highscore and the feedback overlay.
    /// </summary>
    public static class Application
    {
        /// <summary>Quit the program.</summary>
        public const string Quit = "Events.Application.Quit";
        /// <summary>Pause the run and show the pause menu.</summary>
        public const string OpenMainMenu = "Events.Application.OpenMainMenu";
        /// <summary>Leave the pause menu (or the highscore) and resume the run.</summary>
        public const string CloseMainMenu = "Events.Application.CloseMainMenu";
        /// <summary>Pause the run and show the highscore.</summary>
        public const string OpenMainMenuAndHighscore = "Events.Application.OpenMainMenuAndHighscore";
        /// <summary>The feedback overlay opened: the game time holds.</summary>
        public const string OpenFeedbackUI = "Events.Application.OpenFeedbackUI";
        /// <summary>The feedback overlay closed: the game time goes on as before.</summary>
        public const string CloseFeedbackUI = "Events.Application.CloseFeedbackUI";
    }

    /// <summary>
    /// The run of a section: ready, started, stopped, crashed.
    /// </summary>
    public static class Play
    {
        /// <summary>The section is loaded and the player set at its start; the cameras follow from now on.</summary>
        public const string Ready = RuntimeEvent.ReadyToRun;
        /// <summary>The player has started riding: the section clock runs.</summary>
        public const string Start = "Events.Play.Start";
        /// <summary>The run stopped (crash, or the route's last section finished): the section clock stops.</summary>
        public const string Stop = "Events.Play.Stop";
        /// <summary>The player's vehicle crashed.</summary>
        public const string Crash = "Events.Play.Crash";
        /// <summary>PlayManager has counted a crash.</summary>
        public const string CrashDebug = "Events.Play.CrashDebug";
        /// <summary>Asks whether a crash ends the game.</summary>
        public const string CheckForGameOver = "Events.Play.CheckForGameOver";
    }

    /// <summary>
    /// The race over the route's sections.
    /// </summary>
    public static class Race
    {
        /// <summary>The player crossed the section's finish line.</summary>
        public const string FinishSection = "Events.Race.FinishSection";
    }

    /// <summary>
    /// The player's requests to restart.
    /// </summary>
    public static class Input
    {
        /// <summary>Restart the section now (manual restart).</summary>
        public const string RestartSection = "Events.Input.RestartSection";
        /// <summary>Go on after a crash or the route's end (the tap on the play screen's panel).</summary>
        public const string RestartLevel = "Events.Input.RestartLevel";
    }

    /// <summary>
    /// The score counter of a run.
    /// </summary>
    public static class Score
    {
        /// <summary>A new run begins: its counter starts.</summary>
        public const string StartCounter = "Events.Score.StartCounter";
        /// <summary>A section is loaded and set at its start.</summary>
        public const string CounterFinish = "Events.Score.CounterFinish";
    }

    /// <summary>
    /// The route's tracks.
    /// </summary>
    public static class Track
    {
        /// <summary>A new section's timing begins (not raised on a restart).</summary>
        public const string StartSectionTimingProgress = "Events.Track.StartSectionTimingProgress";
        /// <summary>The route's last section is finished; PlayManager waits for <see cref="Input.RestartLevel"/> to end the session.</summary>
        public const string EndLastSection = "Events.Track.EndLastSection";
    }

    /// <summary>
    /// The highscore screen.
    /// </summary>
    public static class HighscoreUI
    {
        /// <summary>The highscore is shown over the paused run.</summary>
        public const string Show = "Events.HighscoreUI.Show";
    }

    /// <summary>
    /// The play screen.
    /// </summary>
    public static class UI
    {
        /// <summary>The run resumed from the pause menu: the play screen's bottom content on mobile is hidden.</summary>
        public const string HideMobilePlayScreenBottomContent = "Events.UI.HideMobilePlayScreenBottomContent";
    }

    /// <summary>
    /// Rewired action ids of the menu, read by InputMethod_Peripheral. This project's Rewired input (RewiredConsts) has
    /// none of these menu actions, so each is -1, an id no action has.
    /// </summary>
    public enum MenuActions
    {
        /// <summary>
        /// All members share the value -1, so they compare equal to each other. ToString on any of
        /// them may return any one of these names.
        /// </summary>
        PauseLeaveDown = -1,
        PauseLeaveUp = -1,
        NextCard = -1,
        PrevCard = -1,
        CardPage1 = -1,
        CardPage2 = -1,
        CardPage3 = -1,
        MM_MainMenu = -1,
        MM_CreatorButton = -1,
        MM_OptionsButton = -1,
        MM_ExitButton = -1,
        MM_PlayMenu = -1
    }

    /// <summary>
    /// Rewired action ids of the ride, read by InputMethod_Peripheral: the ids of the matching RewiredConsts actions,
    /// or -1 (an id no action has) where this project's Rewired input has no such action.
    /// </summary>
    public enum Actions
    {
        /// <summary>
        /// Members take their values from RewiredConsts, so these must stay compile-time constants
        /// and follow that file's ids.
        /// </summary>
        Steer_x = RewiredConsts.Action.STEER_ABSOLUTE_HORIZONTAL_AXIS,
        Steer_y = RewiredConsts.Action.STEER_ABSOLUTE_VERTICAL_AXIS,
        Accelerate = RewiredConsts.Action.ACCELERATION_AXIS,
        Joystick_Steer = RewiredConsts.Action.STEER_RELATIVE_AXIS,
        Jump = RewiredConsts.Action.JUMP,
        /// <summary>
        /// These -1 members equal each other and every MenuActions value numerically, so a cast
        /// from int cannot tell them apart.
        /// </summary>
        ToggleCamera = -1,
        Lotus = -1,
        NextCard = -1,
        Menu = RewiredConsts.Action.PAUSE,
        Boost = RewiredConsts.Action.BOOST,
        Screenshot = RewiredConsts.Action.SCREENSHOT
    }
}
