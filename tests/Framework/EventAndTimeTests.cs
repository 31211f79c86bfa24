/*
 * Covers EventManager dispatch and GameTime. Listener changes made inside a handler apply only
 * from the next trigger. A zero-second delayed call made in an Update runs in a later frame. The
 * section timer stops while paused, but delayed calls keep running. The first test uses its own
 * event name and removes every listener it added.
 */
using System.Collections.Generic;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.Framework
{
    public class EventAndTimeTests
    {
        [Fact]
        public void ListenersChangedDuringDispatchTakeEffectFromTheNextEvent()
        {
            List<string> calls = new List<string>();
            UnityAction second = () => calls.Add("second");
            UnityAction third = () => calls.Add("third");
            UnityAction first = null;
            first = () =>
            {
                calls.Add("first");
                EventManager.RemoveListener("test.dispatch", second);
                EventManager.AddListener("test.dispatch", third);
            };
            EventManager.AddListener("test.dispatch", first);
            EventManager.AddListener("test.dispatch", second);

            // This dispatch still calls second, although first removed it, and skips third, which
            // first added; the next dispatch, with first gone, calls only third.
            EventManager.TriggerEvent("test.dispatch");
            EventManager.RemoveListener("test.dispatch", first);
            EventManager.TriggerEvent("test.dispatch");

            Assert.Equal(new[] { "first", "second", "third" }, calls);
            EventManager.RemoveListener("test.dispatch", third);
        }

        [Fact]
        public void ADelayedCallOfZeroSecondsMadeBeforeTheTimeDriversUpdateRunsInALaterFrame()
        {
            TestEngine.Boot();
            ZeroDelayCaller caller = new GameObject("Caller").AddComponent<ZeroDelayCaller>();
            GameTime.CallDelayed(() => { }, 0f); // the driver comes after the caller, so updates after it
            EngineLoop.Run(0.1f);

            // A frame count above zero shows the caller's Update made the call after the first
            // frame.
            Assert.True(caller.madeIn > 0);
            // ranIn greater than madeIn shows the zero delay didn't run in the frame it was made.
            Assert.True(caller.ranIn > caller.madeIn);
        }

        private class ZeroDelayCaller : MonoBehaviour
        {
            public int madeIn = -1;
            public int ranIn = -1;

            private void Update()
            {
                // madeIn starts at -1, so the call is made only in the first Update.
                if (madeIn < 0)
                {
                    madeIn = Time.frameCount;
                    GameTime.CallDelayed(() => ranIn = Time.frameCount, 0f);
                }
            }
        }

        [Fact]
        public void TheSectionClockStopsWhilePausedAndDelayedCallsGoOn()
        {
            TestEngine.Boot();
            GameTime.Play();
            bool called = false;
            GameTime.ResetTimeTracking();
            GameTime.TimeTrackingStart();
            GameTime.CallDelayed(() => called = true, 1f);

            EngineLoop.Run(0.5f);
            GameTime.Pause();
            EngineLoop.Run(0.6f);
            Assert.True(called);
            // 0.5 s ran before the pause and the 0.6 s while paused add nothing to the timer, yet
            // the 1 s call still fired during the pause.
            Assert.Equal(0.5f, GameTime.timerTime, 2);

            GameTime.Play();
            EngineLoop.Run(0.6f);
            GameTime.TimeTrackingStop();
            EngineLoop.Run(1f);
            // 0.5 + 0.6 = 1.1 s counted; the 1 s run after TimeTrackingStop adds nothing.
            Assert.Equal(1.1f, GameTime.timerTime, 2);
        }
    }
}
