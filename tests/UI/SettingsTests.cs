using Xunit;

namespace Downhill.Tests.UI
{
    public class SettingsTests
    {
        [Fact]
        public void GermanChosenInTheSettingsShowsInTheMenuAlsoAfterARestart()
        {
            string output = TestEngine.Play("wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2",
                "click NextLanguageButton", "click BackButton", "wait 2", "screen");

            Assert.Contains("\"Level Auswahl\"", output);
            Assert.Contains("\"Level Auswahl\"", TestEngine.PlayAgain("wait 1", "key Return", "wait 2", "screen"));
        }

        [Fact]
        public void GamepadSteeringAndKeyboardMouseModesAreKeptAfterARestart()
        {
            string before = TestEngine.Play("wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2", "screen",
                "click NextGamepadControlsButton", "click NextKeyboardMouseControlsButton");
            string after = TestEngine.PlayAgain("wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2", "screen");

            Assert.Contains("\"Screen-based Controls\"", before);
            Assert.Contains("\"Keyboard or Mouse Controls\"", before);
            Assert.Contains("\"Left/Right Controls\"", after);
            Assert.Contains("\"Keyboard and Mouse Controls\"", after);
        }
    }
}
