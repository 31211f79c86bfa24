/*
 * Runs the demo with the idle timeout on in the shared config: a countdown warning appears after a
 * long idle stretch in play, then the game returns to the splash. The second test shortens the
 * idle time with Ctrl+Minus, stored in PlayerPrefs and still used after a restart.
 */
using Pelnevia.Downhill;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Input
{
    public class IdleTimeoutTests
    {
        /// <summary>
        /// Only the start of the label is matched, so the countdown's number can follow it.
        /// </summary>
        private const string Warning = "\"Reset demo in ";

        [Fact]
        public void AfterTheIdleTimeTheWarningShowsAndTheGameStartsAgain()
        {
            GameConfig.ActiveConfig.idleTimeout = true;
            try
            {
                string[] screens = TestEngine.Play("wait 1", "key Return", "wait 2", "key Return", "wait 2", "key RightArrow", "key Return",
                    "wait 5", "key UpArrow 2", "wait 49", "screen", "wait 2", "screen", "wait 12", "screen").Split("camera ");

                // Screen 1 is 49 seconds after the last input, screen 2 two seconds later shows
                // the countdown at 10, and screen 3, 12 more seconds on, is the splash again.
                Assert.DoesNotContain(Warning, screens[1]);
                Assert.Contains(Warning + "10\"", screens[2]);
                Assert.Contains("\"Press any key\"", screens[3]);
                Assert.DoesNotContain("[MenuButton]", screens[3]);
            }
            finally
            {
                GameConfig.ActiveConfig.idleTimeout = false;
            }
        }

        [Fact]
        public void InputHidesTheWarningAndTheIdleTimeSetWithCtrlMinusIsKeptAfterARestart()
        {
            GameConfig.ActiveConfig.idleTimeout = true;
            try
            {
                TestEngine.Play("wait 1", "key Return", "wait 2", "key LeftControl+Minus", "key LeftControl+Minus", "key LeftControl+Minus",
                    "key LeftControl+Minus", "key LeftControl+Minus", "key LeftControl+Minus");
                Assert.Equal(15f, PlayerPrefs.GetFloat("demoResetTimer"));

                // PlayAgain starts the game again; with the stored idle time of 15 the warning
                // already shows six seconds after the last input.
                string[] screens = TestEngine.PlayAgain("wait 1", "key Return", "wait 2", "key Return", "wait 2", "key RightArrow", "key Return",
                    "wait 5", "key UpArrow 2", "wait 6", "screen", "key UpArrow", "screen", "wait 12", "screen").Split("camera ");

                Assert.Contains(Warning, screens[1]);
                Assert.DoesNotContain(Warning, screens[2]);
                Assert.Contains(Warning, screens[3]);
                Assert.Contains("[MenuButton]", screens[3]);
            }
            finally
            {
                GameConfig.ActiveConfig.idleTimeout = false;
            }
        }
    }
}
