/*
 * Enters the first section and presses PageUp, once with cheats enabled and once without, then
 * checks the section index that RouteManager reports. Cheats are a global config flag, so the
 * enabled test clears it in finally.
 */
using Pelnevia.Downhill;
using Xunit;

namespace Downhill.Tests.Debugging
{
    public class CheatsTests
    {
        /// <summary>
        /// The shared script picks the first route's section and presses PageUp once after loading.
        /// </summary>
        private static readonly string[] s_firstSectionThenPageUp = { "wait 1", "key Return", "wait 2", "key Return", "wait 2",
            "key RightArrow", "key Return", "wait 5", "key PageUp", "wait 3" };

        [Fact]
        public void WithCheatsEnabledPageUpWinsTheSection()
        {
            GameConfig.ActiveConfig.cheatsEnabled = true;
            try
            {
                TestEngine.Play(s_firstSectionThenPageUp);

                // One PageUp moves from section 0 to section 1, and a second one brings up the
                // finish screen.
                Assert.Equal(1, RouteManager.currentSection);
                Assert.Contains("\"Finish\"", TestEngine.Continue("key PageUp", "wait 3", "screen"));
            }
            finally
            {
                GameConfig.ActiveConfig.cheatsEnabled = false;
            }
        }

        [Fact]
        public void WithoutCheatsEnabledPageUpDoesNothing()
        {
            TestEngine.Play(s_firstSectionThenPageUp);

            Assert.Equal(0, RouteManager.currentSection);
        }
    }
}
