/*
 * Drives the game-state Animator the way the game boots it and checks two startup paths: each
 * transition is taken one frame after its trigger or UI event, and the menu and play events are
 * recorded in the order raised. The controller runs on the engine loop, so every step first sets a
 * trigger or raises an event, then advances frames with EngineLoop before asserting. An EventLog
 * opened in a using block listens for the four events for the whole test and unhooks them on exit.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.GameStates
{
    /// <summary>
    /// The game-state controller asset (StateMachine/GameStates) on an Animator, started as Game.LoadGameState does.
    /// The menu states need the UI and the menu camera, which are not here: their behaviours log that, and the test
    /// sets their triggers itself. What it checks is the order of the transitions and of the events the states raise.
    /// </summary>
    public class GameStatesControllerTests
    {
        private const string Enter = EventCollection.ENTER_MENU_STATE;
        private const string Exit = EventCollection.EXIT_MENU_STATE;
        private const string Start = EventCollection.START_PLAYMODE;
        private const string Finish = EventCollection.FINISH_PLAYMODE;

        [Fact]
        public void NormalStartupGoesFromTheSplashThroughTheMenuToPlayAndBackToTheRoutes()
        {
            TestEngine.Boot();
            using (EventLog log = new EventLog(Enter, Exit, Start, Finish))
            {
                Animator animator = StartGameStates(false);
                // Half a second is still inside the splash, which has only raised the menu-enter
                // event so far.
                EngineLoop.Run(0.5f);
                Assert.Equal(new[] { Enter }, log.raised);

                EventManager.TriggerEvent(EventCollection.UI_SPLASHSCREEN_HIDE);
                AssertTransition(animator, "SplashScreen -> MainMenu");

                // Each pair is the trigger that opens a sub-menu and the state it reaches; the
                // back event must return to MainMenu every time before the next trigger.
                foreach (string[] step in new[] { new[] { "EnterWorkshop", "Workshop" }, new[] { "EnterSettings", "Settings" }, new[] { "EnterRoute", "RouteOverview" } })
                {
                    animator.SetTrigger(step[0]);
                    AssertTransition(animator, "MainMenu -> " + step[1]);
                    EventManager.TriggerEvent(EventCollection.UI_MENU_BACK);
                    AssertTransition(animator, step[1] + " -> MainMenu");
                }

                animator.SetTrigger("EnterRoute");
                AssertTransition(animator, "MainMenu -> RouteOverview");
                EventManager.TriggerEvent(EventCollection.UI_PLAYSECTION_OPEN);
                AssertTransition(animator, "RouteOverview -> PlayMode");
                // By 1.5 seconds into PlayMode the menu has been left and play has started, so
                // Exit and Start follow the first Enter.
                EngineLoop.Run(1.5f);
                Assert.Equal(new[] { Enter, Exit, Start }, log.raised);

                EventManager.TriggerEvent(EventCollection.DRIVING_START);
                AssertTransition(animator, "PlayMode -> RouteOverview");
                // Leaving play raises Finish before the overview raises Enter again.
                Assert.Equal(new[] { Enter, Exit, Start, Finish, Enter }, log.raised);
            }
        }

        [Fact]
        public void SingleRouteModeGoesStraightToPlayAndBackToTheSingleRoute()
        {
            TestEngine.Boot();
            using (EventLog log = new EventLog(Enter, Exit, Start, Finish))
            {
                Animator animator = StartGameStates(true);
                // No trigger beyond the startup one is set here: with SingleRouteMode on, the
                // controller reaches play by itself within three seconds.
                EngineLoop.Run(3f);
                Assert.Equal(new[] { Enter, Exit, Start }, log.raised);

                EventManager.TriggerEvent(EventCollection.DRIVING_START);
                AssertTransition(animator, "PlayMode -> SingleRouteMode");
                EngineLoop.Run(3f);
                // After the drive the single-route state goes round once more, so the same Enter,
                // Exit, Start run repeats after Finish.
                Assert.Equal(new[] { Enter, Exit, Start, Finish, Enter, Exit, Start }, log.raised);
            }
        }

        /// <summary>What Game.LoadGameState does outside the editor's test mode.</summary>
        private static Animator StartGameStates(bool singleRouteMode)
        {
            GameTime.Play();
            Animator animator = new GameObject("GameStateMachine").AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(ResourceCollection.StateMachine.GameStates);
            // Both parameters are set before any frame runs, so the first evaluation of the
            // controller already sees them.
            animator.SetBool("SingleRouteMode", singleRouteMode);
            animator.SetTrigger("NormalStartup");
            return animator;
        }

        /// <summary>Steps one frame, checks the transition then taken, and lets it run out.</summary>
        private static void AssertTransition(Animator animator, string name)
        {
            // One frame only, so the transition begun on it is still in progress when read below.
            EngineLoop.Frame();
            Assert.Equal(Animator.StringToHash(name), animator.GetAnimatorTransitionInfo(0).nameHash);
            // Letting it finish keeps the next check from reading this transition again.
            EngineLoop.Run(0.5f);
        }

        /// <summary>Records the given events in the order they are raised, until disposed.</summary>
        private sealed class EventLog : IDisposable
        {
            public readonly List<string> raised = new List<string>();
            /// <summary>
            /// The exact delegates are kept because removing a listener needs the same instance
            /// that was added.
            /// </summary>
            private readonly List<KeyValuePair<string, UnityAction>> m_listeners = new List<KeyValuePair<string, UnityAction>>();

            public EventLog(params string[] keys)
            {
                foreach (string key in keys)
                {
                    // Each pass has its own key variable, so every listener records its own event
                    // name.
                    UnityAction listener = () => raised.Add(key);
                    EventManager.AddListener(key, listener);
                    m_listeners.Add(new KeyValuePair<string, UnityAction>(key, listener));
                }
            }

            /// <summary>
            /// Without this the listeners would stay on the shared EventManager and keep adding to
            /// the list after the test ends.
            /// </summary>
            public void Dispose()
            {
                foreach (KeyValuePair<string, UnityAction> l in m_listeners)
                {
                    EventManager.RemoveListener(l.Key, l.Value);
                }
            }
        }
    }
}
