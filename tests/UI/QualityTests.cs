/*
 * Lowers the quality twice on the settings screen, then restarts with the saved data and checks
 * that both the label and the engine's quality level are kept.
 */
using System.Linq;
using Xunit;

namespace Downhill.Tests.UI
{
    public class QualityTests
    {
        private static readonly string[] s_openSettings = { "wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2" };

        [Fact]
        public void QualityLoweredInTheSettingsIsKeptAfterARestart()
        {
            // Boot sets the highest quality level, so the first screen shows Ultra and two
            // decreases lead to High.
            string[] screens = TestEngine.Play(Settings("screen", "click DecreaseQualityButton", "click DecreaseQualityButton", "screen")).Split("camera ");
            string again = TestEngine.PlayAgain(Settings("screen"));

            Assert.Contains("\"Ultra\"", screens[1]);
            Assert.Contains("\"High\"", screens[2]);
            Assert.Contains("\"High\"", again);
            // Checks the engine's level itself, not only the label, because PlayAgain booted at
            // the highest level and the kept setting had to be applied again.
            Assert.Equal(3, UnityEngine.QualitySettings.GetQualityLevel());
        }

        /// <summary>The host's commands that open the settings from the start, then <paramref name="then"/>.</summary>
        private static string[] Settings(params string[] then)
        {
            return s_openSettings.Concat(then).ToArray();
        }
    }
}
