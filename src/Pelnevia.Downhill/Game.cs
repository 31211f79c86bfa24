/*
 * Startup component for the game. Start turns on single-route mode when the config asks for it,
 * initializes the version, creates the managers on this object, attaches cheats, analytics and an
 * optional idle timeout, and builds an Animator that serves as the game-state machine before
 * showing the splash screen. OnEnable clears IsEditorTestMode, so SetEditorTestMode only takes
 * effect if it is called after OnEnable and before Start. In test mode the state machine jumps
 * straight to play and single-route setup is skipped.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.Async;
using Pelnevia.Framework.Audio;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.Analytics;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.UI;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Downhill.Debugging;
using UnityEngine;

namespace Pelnevia.Downhill 
{
    public class Game : MonoBehaviour
    {
        public static bool IsEditorTestMode { get; private set; }

        void OnEnable()
        {
            IsEditorTestMode = false;
        }

        void Start()
        {
            // The single route is only enabled outside editor test mode.
            if (GameConfig.ActiveConfig.singleRouteMode && IsEditorTestMode==false)
            {
                GameConfig.ActiveConfig.singleRoute.enabled = true;
            }

            // The version is initialized with the config's social game ID.
            var version = this.gameObject.GetComponent<Version>(true);
            version.Initialize(GameConfig.ActiveConfig.socialGameID);

            // All managers are created on this same GameObject, in this order.
            Manager.Create<UIManager>(gameObject);
            Manager.Create<InputManager>(gameObject);
            Manager.Create<RouteManager>(gameObject);
            Manager.Create<PlayerManager>(gameObject);
            Manager.Create<LocalizationManager>(gameObject);
            Manager.Create<CameraManager>(gameObject);
            Manager.Create<PlayManager>(gameObject);
            Manager.Create<QualityManager>(gameObject);
            Manager.Create<AudioManager>(gameObject);
            Manager.Create<SocialManager>(gameObject);
            Manager.Create<HighscoreManager>(gameObject);

            gameObject.GetComponent<Cheats>(true);
            gameObject.GetComponent<AnalyticsReporter>(true);

            // The idle timeout is attached only when the config enables it.
            if (GameConfig.ActiveConfig.idleTimeout)
            {
                gameObject.GetComponent<IdleTimeout>(true);
            }

            LoadGameState();

            ScreenBase.CreateOrShow<SplashScreen>(onTop: true);

            // The result is ignored; the call goes through KSDemo's Instance, which creates a
            // DemoTimer object if none exists yet.
            KSDemo.TimeUp();
        }

        void LoadGameState()
        {
            // The game states are an Animator controller loaded from Resources and driven by its
            // parameters and triggers.
            var stateMachineHolder = new GameObject("GameStateMachine");
            var stateMachine = stateMachineHolder.AddComponent<Animator>();
            stateMachine.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(ResourceCollection.StateMachine.GameStates);

            if (IsEditorTestMode)
            {
                // Test mode skips straight to play through the Direct2Play trigger.
                stateMachine.SetTrigger("Direct2Play");
            }
            else 
            {
                // The SingleRouteMode flag is set before NormalStartup fires, so the controller
                // can branch on it.
                stateMachine.SetBool("SingleRouteMode", GameConfig.ActiveConfig.singleRouteMode);
                stateMachine.SetTrigger("NormalStartup");

                // In single-route mode the configured route is selected as part of loading the
                // game state.
                if (GameConfig.ActiveConfig.singleRouteMode)
                {
                    RouteManager.SelectRoute(GameConfig.ActiveConfig.singleRoute);
                }
            }
        }

        public void SetEditorTestMode()
        {
            IsEditorTestMode = true;
        }
    }
}
