using Events = Pelnevia.Downhill.Events;

namespace Pelnevia.Framework.EventSystem
{
    /// <summary>
    /// The game's event keys, for <see cref="EventManager"/>. The files name one event in several ways; each event has one
    /// key, and its other names are aliases of it (a constant set to the key), so what one file raises reaches the file
    /// that listens under another name. Events of the play session and the run share PlayManager's keys (<c>Pelnevia.Downhill.Events</c>),
    /// the cameras' events the framework's (<see cref="RuntimeEvent"/>). Keys marked "button" are raised by an
    /// <c>InputUIEventDispatcher</c> on a screen's button, with the key's value as its event key.
    /// </summary>
    public static class EventCollection
    {
        #region menu and game states

        /// <summary>The menu was entered (game start, or back from play mode): the menu camera is set up, input goes to menu mode, the play camera stops following.</summary>
        public const string ENTER_MENU_STATE = RuntimeEvent.MenuOpened;
        /// <summary>Alias of <see cref="ENTER_MENU_STATE"/> (InputMethod).</summary>
        public const string MENU_MAIN_ENTER = ENTER_MENU_STATE;
        /// <summary>Alias of <see cref="ENTER_MENU_STATE"/> (CameraManager; also raised by SplashScreen).</summary>
        public const string Global_SetMenuCameraInputMode = ENTER_MENU_STATE;

        /// <summary>The menu was left for play mode.</summary>
        public const string EXIT_MENU_STATE = "EXIT_MENU_STATE";
        /// <summary>Alias of <see cref="EXIT_MENU_STATE"/> (InputMethod, IdleTimeout).</summary>
        public const string MENU_MAIN_EXIT = EXIT_MENU_STATE;

        /// <summary>The splash screen is done (any key, or its end).</summary>
        public const string UI_SPLASHSCREEN_HIDE = "UI_SPLASHSCREEN_HIDE";
        /// <summary>Alias of <see cref="UI_SPLASHSCREEN_HIDE"/> (UIManager).</summary>
        public const string SplashHidden = UI_SPLASHSCREEN_HIDE;

        /// <summary>Button (MainMenuScreen): open the route overview.</summary>
        public const string UI_ROUTE_OPEN = "UI_ROUTE_OPEN";
        /// <summary>Button (MainMenuScreen): open the settings.</summary>
        public const string UI_SETTINGS_OPEN = "UI_SETTINGS_OPEN";
        /// <summary>Button (MainMenuScreen): open the workshop.</summary>
        public const string UI_WORKSHOP_OPEN = "UI_WORKSHOP_OPEN";
        /// <summary>Button (RouteScreen, WorkshopScreen, SettingsScreen): back to the main menu.</summary>
        public const string UI_MENU_BACK = "UI_MENU_BACK";

        /// <summary>The input's "back" in a menu: back to the main menu.</summary>
        public const string INPUT_MENU_BACK = "INPUT_MENU_BACK";
        /// <summary>Alias of <see cref="INPUT_MENU_BACK"/> (raised by InputMethod_AdaptiveSwitch).</summary>
        public const string CLICK_BACK = INPUT_MENU_BACK;

        /// <summary>A section of the route was chosen on the route screen: play it.</summary>
        public const string Meta_RouteSelected = "Meta_RouteSelected";
        /// <summary>Alias of <see cref="Meta_RouteSelected"/> (State_Menu_RouteOverview).</summary>
        public const string UI_PLAYSECTION_OPEN = Meta_RouteSelected;

        /// <summary>Another route became the current one.</summary>
        public const string RouteSelected = "RouteSelected";
        /// <summary>Alias of <see cref="RouteSelected"/> (MainMenuScreen).</summary>
        public const string ROUTE_CHANGED = RouteSelected;

        /// <summary>A player's vehicle was (re)made (PlayerInstance).</summary>
        public const string OnPlayerSpawned = "OnPlayerSpawned";

        /// <summary>The settings screen was shown.</summary>
        public const string OPTIONS_OPENED = "OPTIONS_OPENED";
        /// <summary>Alias of <see cref="OnPlayerSpawned"/> (WorkshopScreen: puts the remade bike back on its workshop spot).</summary>
        public const string WORKSHOP_OPENED = OnPlayerSpawned;
        /// <summary>The credits were shown or hidden (nothing raises it).</summary>
        public const string CREDITS_TOGGLE = "CREDITS_TOGGLE";
        /// <summary>An overlay was shown (nothing raises it).</summary>
        public const string ON_OVERLAY_SHOW = "ON_OVERLAY_SHOW";

        #endregion

        #region play session

        /// <summary>Play mode was entered (State_PlayMode): alias of <see cref="Events.PlaySession.Start"/>.</summary>
        public const string START_PLAYMODE = Events.PlaySession.Start;
        /// <summary>Alias of <see cref="Events.PlaySession.Start"/> (Cheats).</summary>
        public const string INGAME_START = Events.PlaySession.Start;
        /// <summary>Alias of <see cref="Events.PlaySession.Start"/> (AnalyticsReporter).</summary>
        public const string EnteredPlayMode = Events.PlaySession.Start;
        /// <summary>Alias of <see cref="Events.PlaySession.Start"/> (AudioManager: sound effects on).</summary>
        public const string Game_OnPlay = Events.PlaySession.Start;
        /// <summary>Alias of <see cref="Events.PlaySession.Start"/> (CameraManager: the play camera is set up).</summary>
        public const string Global_SetPlayCameraTarget = Events.PlaySession.Start;

        /// <summary>The session is over: State_PlayMode returns to the menu. Alias of <see cref="Events.PlaySession.End"/>.</summary>
        public const string DRIVING_START = Events.PlaySession.End;
        /// <summary>Button (PauseScreen): leave the run for the menu. Alias of <see cref="Events.PlaySession.End"/>.</summary>
        public const string EXIT = Events.PlaySession.End;
        /// <summary>Alias of <see cref="Events.PlaySession.End"/> (Cheats).</summary>
        public const string INGAME_STOP = Events.PlaySession.End;
        /// <summary>Alias of <see cref="Events.PlaySession.End"/> (AudioManager: sound effects off).</summary>
        public const string Game_OnPause = Events.PlaySession.End;

        /// <summary>State_PlayMode was left (always after <see cref="Events.PlaySession.End"/>).</summary>
        public const string FINISH_PLAYMODE = "FINISH_PLAYMODE";
        /// <summary>Alias of <see cref="FINISH_PLAYMODE"/> (AnalyticsReporter).</summary>
        public const string LeavePlayMode = FINISH_PLAYMODE;

        #endregion

        #region run

        /// <summary>Alias of <see cref="Events.Play.Ready"/> (PlayScreen).</summary>
        public const string General_UnpauseReady = RuntimeEvent.ReadyToRun;
        /// <summary>Alias of <see cref="Events.Play.Ready"/> (InputMethod).</summary>
        public const string PLAYER_READY_TO_RUN = RuntimeEvent.ReadyToRun;
        /// <summary>Alias of <see cref="Events.Play.Ready"/> (TrackCameraPOI).</summary>
        public const string TrackIntroduction = RuntimeEvent.ReadyToRun;
        /// <summary>Alias of <see cref="Events.Play.Ready"/> (DynamicCamera).</summary>
        public const string SlopeReady = RuntimeEvent.ReadyToRun;
        /// <summary>Alias of <see cref="Events.Play.Ready"/> (AnalyticsReporter).</summary>
        public const string PlayOnce = RuntimeEvent.ReadyToRun;

        /// <summary>The player gave the first input after the ready (InputMethod): alias of <see cref="Events.Play.Start"/>.</summary>
        public const string ON_INPUT_STARTED = Events.Play.Start;
        /// <summary>Alias of <see cref="Events.Play.Start"/> (BikeLocomotion).</summary>
        public const string GameRun = Events.Play.Start;
        /// <summary>Alias of <see cref="Events.Play.Start"/> (PlayScreen).</summary>
        public const string General_ReadyToRun = Events.Play.Start;
        /// <summary>Alias of <see cref="Events.Play.Start"/> (HudArrow).</summary>
        public const string START_GAMEPLAY = Events.Play.Start;
        /// <summary>Alias of <see cref="Events.Play.Start"/> (BikeSound).</summary>
        public const string EVENT_PLAYING_STARTS = Events.Play.Start;

        /// <summary>Alias of <see cref="Events.Play.Stop"/> (HudArrow).</summary>
        public const string STOP_GAMEPLAY = Events.Play.Stop;
        /// <summary>Alias of <see cref="Events.Play.Stop"/> (BikeSound).</summary>
        public const string GAME_STATE_PAUSED = Events.Play.Stop;

        /// <summary>The vehicle crashed (BikeLocomotion): alias of <see cref="Events.Play.Crash"/>.</summary>
        public const string VehicleCrashed = Events.Play.Crash;
        /// <summary>Alias of <see cref="Events.Play.Crash"/> (PlayScreen).</summary>
        public const string General_OnCrash = Events.Play.Crash;
        /// <summary>Alias of <see cref="Events.Play.Crash"/> (BikeSound).</summary>
        public const string CRASH = Events.Play.Crash;
        /// <summary>Alias of <see cref="Events.Play.Crash"/> (AnalyticsReporter: the crash that ends a run).</summary>
        public const string RunCompleted = Events.Play.Crash;

        /// <summary>The player crossed the finish line (TrackFinishLine): alias of <see cref="Events.Race.FinishSection"/>.</summary>
        public const string TrackCompleted = Events.Race.FinishSection;
        /// <summary>Alias of <see cref="Events.Race.FinishSection"/> (AnalyticsReporter).</summary>
        public const string SectionCompleted = Events.Race.FinishSection;
        /// <summary>Alias of <see cref="Events.Race.FinishSection"/> (DynamicCamera).</summary>
        public const string SlopeFinish = Events.Race.FinishSection;

        /// <summary>Alias of <see cref="Events.Track.EndLastSection"/> (PlayScreen).</summary>
        public const string General_OnFinish = Events.Track.EndLastSection;
        /// <summary>Alias of <see cref="Events.Track.EndLastSection"/> (BikeLocomotion: brake).</summary>
        public const string RunFinishEvent = Events.Track.EndLastSection;
        /// <summary>Alias of <see cref="Events.Track.EndLastSection"/> (InputMethod).</summary>
        public const string PLAYER_FINISHED = Events.Track.EndLastSection;
        /// <summary>Alias of <see cref="Events.Track.EndLastSection"/> (InputMethod_Debug).</summary>
        public const string FINISHED_LEVEL = Events.Track.EndLastSection;

        /// <summary>A game-over menu was entered (the game has none; nothing raises it).</summary>
        public const string MENU_GAME_OVER_ENTER = "MENU_GAME_OVER_ENTER";
        /// <summary>A level-complete menu was entered (the game has none; nothing raises it).</summary>
        public const string MENU_LEVEL_COMPLETE_ENTER = "MENU_LEVEL_COMPLETE_ENTER";
        /// <summary>The vehicle lost control (nothing raises it).</summary>
        public const string EVENT_LOST_CONTROL = "EVENT_LOST_CONTROL";

        #endregion

        #region pause and resume

        /// <summary>Pause the run (InputMethod_AdaptiveSwitch; button on PlayScreen): alias of <see cref="Events.Application.OpenMainMenu"/>.</summary>
        public const string PAUSE = Events.Application.OpenMainMenu;
        /// <summary>Alias of <see cref="Events.Application.OpenMainMenu"/> (raised by InputMethod_AdaptiveSwitch and InputMethod_Debug).</summary>
        public const string OPEN_MAIN_MENU = Events.Application.OpenMainMenu;
        /// <summary>Alias of <see cref="Events.Application.OpenMainMenu"/> (raised by InputMethod_Peripheral).</summary>
        public const string GeneralInput_TogglePause = Events.Application.OpenMainMenu;
        /// <summary>Alias of <see cref="Events.Application.OpenMainMenu"/> (InputMethod, IdleTimeout).</summary>
        public const string MENU_PAUSE_ENTER = Events.Application.OpenMainMenu;
        /// <summary>Alias of <see cref="Events.Application.OpenMainMenu"/> (BikeLocomotion, DustGroundParticles).</summary>
        public const string GamePause = Events.Application.OpenMainMenu;
        /// <summary>Alias of <see cref="Events.Application.OpenMainMenu"/> (DynamicCamera).</summary>
        public const string GameIsPaused = Events.Application.OpenMainMenu;

        /// <summary>Resume the run (InputMethod_AdaptiveSwitch): alias of <see cref="Events.Application.CloseMainMenu"/>.</summary>
        public const string CLICK_RESUME = Events.Application.CloseMainMenu;
        /// <summary>The highscore screen is left (HighscoreScreen): alias of <see cref="Events.Application.CloseMainMenu"/>.</summary>
        public const string LEAVE_HIGHSCORE_SCREEN = Events.Application.CloseMainMenu;
        /// <summary>Alias of <see cref="Events.Application.CloseMainMenu"/> (InputMethod, IdleTimeout).</summary>
        public const string MENU_PAUSE_EXIT = Events.Application.CloseMainMenu;
        /// <summary>Alias of <see cref="Events.Application.CloseMainMenu"/> (BikeLocomotion).</summary>
        public const string GamePlay = Events.Application.CloseMainMenu;
        /// <summary>Alias of <see cref="Events.Application.CloseMainMenu"/> (DustGroundParticles).</summary>
        public const string GameResume = Events.Application.CloseMainMenu;

        #endregion

        #region restarts and resets

        /// <summary>The play screen's panel was tapped to go on (PlayScreen): alias of <see cref="Events.Input.RestartLevel"/>.</summary>
        public const string General_DemoRestart = Events.Input.RestartLevel;
        /// <summary>Alias of <see cref="Events.Input.RestartLevel"/> (KSDemo).</summary>
        public const string EARLY_RESET = Events.Input.RestartLevel;

        /// <summary>Button (PauseScreen): restart the section. Alias of <see cref="Events.Input.RestartSection"/>.</summary>
        public const string RETRY = Events.Input.RestartSection;
        /// <summary>Alias of <see cref="Events.Input.RestartSection"/> (raised by Cheats).</summary>
        public const string RESTART_SECTION = Events.Input.RestartSection;
        /// <summary>Alias of <see cref="Events.Input.RestartSection"/> (raised by Cheats after choosing a section).</summary>
        public const string START_NEXT_SECTION = Events.Input.RestartSection;
        /// <summary>Alias of <see cref="Events.Input.RestartSection"/> (AnalyticsReporter).</summary>
        public const string RunReset = Events.Input.RestartSection;
        /// <summary>Alias of <see cref="Events.Input.RestartSection"/> (DynamicCamera).</summary>
        public const string ResetSlope = Events.Input.RestartSection;

        /// <summary>The cheat that loses the section: the vehicle crashes.</summary>
        public const string CHEAT_LOOSE_SECTION = "CHEAT_LOOSE_SECTION";
        /// <summary>Alias of <see cref="CHEAT_LOOSE_SECTION"/> (BikeLocomotion).</summary>
        public const string DebugEventCrashTest = CHEAT_LOOSE_SECTION;
        /// <summary>The cheat that wins the section: alias of <see cref="Events.Race.FinishSection"/>.</summary>
        public const string CHEAT_WIN_SECTION = Events.Race.FinishSection;

        /// <summary>The game is reset to its start (IdleTimeout after the idle time; KSDemoOverlay's restart).</summary>
        public const string RESET_GAME = "RESET_GAME";
        /// <summary>Alias of <see cref="RESET_GAME"/> (PlayScreen).</summary>
        public const string General_ResetRequested = RESET_GAME;
        /// <summary>Alias of <see cref="RESET_GAME"/> (AnalyticsReporter).</summary>
        public const string RestartGame = RESET_GAME;
        /// <summary>Alias of <see cref="RESET_GAME"/> (Cheats: reloads the game).</summary>
        public const string EXIT_GAME = RESET_GAME;
        /// <summary>Alias of <see cref="RESET_GAME"/> (raised by KSDemoOverlay).</summary>
        public const string RESTART_SESSION = RESET_GAME;

        #endregion

        #region idle timeout and demo

        /// <summary>The idle warning is shown (IdleTimeout).</summary>
        public const string DISPLAY_TIMEOUT_SHOW = "DISPLAY_TIMEOUT_SHOW";
        /// <summary>Alias of <see cref="DISPLAY_TIMEOUT_SHOW"/> (PlayScreen).</summary>
        public const string General_ShowResetWarning = DISPLAY_TIMEOUT_SHOW;

        /// <summary>The idle warning is withdrawn (IdleTimeout).</summary>
        public const string DISPLAY_TIMEOUT_HIDE = "DISPLAY_TIMEOUT_HIDE";
        /// <summary>Alias of <see cref="DISPLAY_TIMEOUT_HIDE"/> (PlayScreen).</summary>
        public const string General_HideResetWarning = DISPLAY_TIMEOUT_HIDE;
        /// <summary>Alias of <see cref="DISPLAY_TIMEOUT_HIDE"/> (raised by IdleTimeout when input comes during the warning).</summary>
        public const string UI_RESET = DISPLAY_TIMEOUT_HIDE;

        /// <summary>Any input (nothing raises it; IdleTimeout reads the input itself).</summary>
        public const string INPUT_ALL = "INPUT_ALL";

        /// <summary>The demo's time is up (KSDemo).</summary>
        public const string KS_DEMO_TIME_UP = "KS_DEMO_TIME_UP";
        /// <summary>Alias of <see cref="KS_DEMO_TIME_UP"/> (PlayScreen).</summary>
        public const string KSDemo_DemoEnded = KS_DEMO_TIME_UP;

        /// <summary>Trial event of TestEvent.</summary>
        public const string KS_OK = "KS_OK";

        #endregion

        #region input

        /// <summary>A new input method was made (InputManager).</summary>
        public const string InputMethodChanged = "InputMethodChanged";
        /// <summary>Alias of <see cref="InputMethodChanged"/> (BikeLocomotion).</summary>
        public const string InputControllerFound = InputMethodChanged;

        /// <summary>The canvas changed orientation: alias of <see cref="RuntimeEvent.CanvasOrientationChange"/> (TouchVisualization).</summary>
        public const string ON_ORIENTATION_CHANGE = RuntimeEvent.CanvasOrientationChange;
        /// <summary>The screen resolution changed (nothing raises it).</summary>
        public const string APP_RESOLUTION_CHANGED = "APP_RESOLUTION_CHANGED";

        /// <summary>Button: switch to the next input method (InputManager).</summary>
        public const string Setting_ButtonLayout = "Setting_ButtonLayout";
        /// <summary>The input method was switched (InputManager).</summary>
        public const string SettingsChanged = "SettingsChanged";
        /// <summary>The reference crosshair is to be shown again, after an input switch (InputManager).</summary>
        public const string ReferenceCrosshair = "ReferenceCrosshair";

        /// <summary>The A button (PlayScreen hears it all through a ride, where the gamepad's A accelerates; nothing raises it: the A button reaches the tap panel as <see cref="Input_AnyButton"/>).</summary>
        public const string Input_A = "Input_A";
        /// <summary>Button (PlayScreen's tap panel), or any key or button going down in play mode (InputMethod_AdaptiveSwitch): to go on.</summary>
        public const string Input_AnyButton = "Input_AnyButton";
        /// <summary>The run resumes with the play screen shown again (PlayScreen): alias of <see cref="Events.UI.HideMobilePlayScreenBottomContent"/>, raised by PlayManager.OnResumeFromPause.</summary>
        public const string Input_Start = Events.UI.HideMobilePlayScreenBottomContent;

        // Raised by InputMethod_AdaptiveSwitch; no file listens.
        public const string INTERACTION_ICONS_CHANGED = "INTERACTION_ICONS_CHANGED";
        /// <summary>
        /// These keys are distinct strings, so none of them reaches another's listeners. Making one
        /// an alias means setting it to the other's constant.
        /// </summary>
        public const string CLICK_UP = "CLICK_UP";
        public const string CLICK_DOWN = "CLICK_DOWN";
        public const string LEFT = "LEFT";
        public const string RIGHT = "RIGHT";
        public const string MAP_ZOOM_IN = "MAP_ZOOM_IN";
        public const string MAP_ZOOM_OUT = "MAP_ZOOM_OUT";
        public const string DEBUG_RANK_IN = "DEBUG_RANK_IN";
        public const string POPUP_YES = "POPUP_YES";
        public const string POPUP_NO = "POPUP_NO";
        public const string POPUP_CANCEL = "POPUP_CANCEL";
        public const string OPEN_CROSS_SETTINGS = "OPEN_CROSS_SETTINGS";

        // Raised by InputMethod_Peripheral and InputMethod_Touch for menus and actions this game does not have; no file listens.
        public const string PauseMenu_TryLeave = "PauseMenu_TryLeave";
        public const string PauseMenu_Restart = "PauseMenu_Restart";
        public const string CreatorMenu_NextCard = "CreatorMenu_NextCard";
        public const string CreatorMenu_PrevCard = "CreatorMenu_PrevCard";
        public const string CreatorMenu_SwitchToPage1 = "CreatorMenu_SwitchToPage1";
        public const string CreatorMenu_SwitchToPage2 = "CreatorMenu_SwitchToPage2";
        public const string CreatorMenu_SwitchToPage3 = "CreatorMenu_SwitchToPage3";
        public const string MainMenu_ClickedButton_Back = "MainMenu_ClickedButton_Back";
        public const string MainMenu_ClickedButton_Credits = "MainMenu_ClickedButton_Credits";
        public const string MainMenu_ClickedButton_Options = "MainMenu_ClickedButton_Options";
        public const string MainMenu_ClickedButton_Exit = "MainMenu_ClickedButton_Exit";
        public const string PlayMenu_TryLoadLevel = "PlayMenu_TryLoadLevel";
        public const string GeneralInput_ToggleCamera = "GeneralInput_ToggleCamera";
        public const string GeneralInput_LotusTurn = "GeneralInput_LotusTurn";

        #endregion

        #region text mode

        /// <summary>A text field takes the keys (HighscoreScreen's name entry opened).</summary>
        public const string UI_SUBMENU_OPEN = "UI_SUBMENU_OPEN";
        /// <summary>Alias of <see cref="UI_SUBMENU_OPEN"/> (InputManager).</summary>
        public const string RequestEnterTextMode = UI_SUBMENU_OPEN;
        /// <summary>Alias of <see cref="UI_SUBMENU_OPEN"/> (Cheats).</summary>
        public const string TEXTMODE_ENTERED = UI_SUBMENU_OPEN;
        /// <summary>Alias of <see cref="UI_SUBMENU_OPEN"/> (InputMethod_AdaptiveSwitch).</summary>
        public const string ENTER_TEXT_INPUT_MODE = UI_SUBMENU_OPEN;
        /// <summary>Alias of <see cref="UI_SUBMENU_OPEN"/> (InputMethod_Peripheral).</summary>
        public const string Global_OnEnterTextMode = UI_SUBMENU_OPEN;

        /// <summary>The keys are back to the game (HighscoreScreen's name entry closed).</summary>
        public const string UI_SUBMENU_CLOSE = "UI_SUBMENU_CLOSE";
        /// <summary>Alias of <see cref="UI_SUBMENU_CLOSE"/> (InputManager).</summary>
        public const string RequestExitTextMode = UI_SUBMENU_CLOSE;
        /// <summary>Alias of <see cref="UI_SUBMENU_CLOSE"/> (Cheats).</summary>
        public const string TEXTMODE_EXITED = UI_SUBMENU_CLOSE;
        /// <summary>Alias of <see cref="UI_SUBMENU_CLOSE"/> (InputMethod_AdaptiveSwitch).</summary>
        public const string EXIT_TEXT_INPUT_MODE = UI_SUBMENU_CLOSE;
        /// <summary>Alias of <see cref="UI_SUBMENU_CLOSE"/> (InputMethod_Peripheral).</summary>
        public const string Global_OnExitTextMode = UI_SUBMENU_CLOSE;

        #endregion

        #region settings

        /// <summary>The language changed (LocalizationManager).</summary>
        public const string LanguageChanged = "LanguageChanged";
        /// <summary>Alias of <see cref="LanguageChanged"/> (TextLocalized, TextMeshProUGUILocalized).</summary>
        public const string LOCALIZATION_CHANGED = LanguageChanged;

        /// <summary>Raise the graphics quality (SettingsScreen).</summary>
        public const string QualityIncrease = "QualityIncrease";
        /// <summary>Lower the graphics quality (SettingsScreen).</summary>
        public const string QualityDecrease = "QualityDecrease";
        /// <summary>The graphics quality changed (QualityManager).</summary>
        public const string QualityChanged = "QualityChanged";
        /// <summary>Switch the post effects on or off (SettingsScreen).</summary>
        public const string Global_TogglePostFX = "Global_TogglePostFX";

        /// <summary>Button (ControlsSelection): the next gamepad steering mode.</summary>
        public const string UI_NEXT_GAMEPADCONTROLS = "UI_NEXT_GAMEPADCONTROLS";
        /// <summary>Button (ControlsSelection): the previous gamepad steering mode.</summary>
        public const string UI_PREVIOUS_GAMEPADCONTROLS = "UI_PREVIOUS_GAMEPADCONTROLS";

        /// <summary>The update check has an answer (Version).</summary>
        public const string VERSION_CHECK_FINISHED = "VERSION_CHECK_FINISHED";

        #endregion

        #region highscore screen

        /// <summary>Button (HighscoreScreen): back (leave the screen, or close the name entry).</summary>
        public const string UI_BACK = "UI_BACK";
        /// <summary>Button (HighscoreScreen): sort mode.</summary>
        public const string UI_SORTMODE = "UI_SORTMODE";
        /// <summary>Button (HighscoreScreen): open the name entry, or apply it.</summary>
        public const string UI_PLATFORM_ICON = "UI_PLATFORM_ICON";
        /// <summary>Button (HighscoreScreen): previous page.</summary>
        public const string UI_PAGE_LEFT = "UI_PAGE_LEFT";
        /// <summary>Button (HighscoreScreen): next page.</summary>
        public const string UI_PAGE_RIGHT = "UI_PAGE_RIGHT";
        /// <summary>Button (HighscoreScreen): previous section.</summary>
        public const string UI_SECTION_PREVIOUS = "UI_SECTION_PREVIOUS";
        /// <summary>Button (HighscoreScreen): next section.</summary>
        public const string UI_SECTION_NEXT = "UI_SECTION_NEXT";

        #endregion

        #region cheats and debugging

        /// <summary>The T short key (InputManager).</summary>
        public const string Cheat_SpawnTot = "Cheat_SpawnTot";
        /// <summary>Alias of <see cref="Cheat_SpawnTot"/> (HudArrow: its log names [T] as its key).</summary>
        public const string ON_CHATTER_TOGGLE_ARROW = Cheat_SpawnTot;

        // Short keys Z, U, O, P (InputManager); no file listens.
        public const string Cheat_SpawnZorbs = "Cheat_SpawnZorbs";
        /// <summary>
        /// Each of these has its own value, and the alias of Cheat_SpawnTot covers none of them.
        /// </summary>
        public const string Cheat_SpawnSilex = "Cheat_SpawnSilex";
        public const string Cheat_DistributePointsDefault = "Cheat_DistributePointsDefault";
        public const string Cheat_DistributePointsHighAirRes = "Cheat_DistributePointsHighAirRes";

        // Debug toggles of PlayScreen; nothing raises them.
        public const string Debug_ToggleStaminaBar = "Debug_ToggleStaminaBar";
        /// <summary>
        /// Each value differs from every other key here, so raising one reaches only its own
        /// toggle.
        /// </summary>
        public const string Debug_ToggleRemainingUI = "Debug_ToggleRemainingUI";
        public const string Debug_ToggleSpecialOverlay = "Debug_ToggleSpecialOverlay";

        #endregion

        #region raised, heard by no file

        /// <summary>The story line moves on (PlayScreen, on the route's last section).</summary>
        public const string Meta_StoryLineUpdate = "Meta_StoryLineUpdate";

        #endregion
    }
}
