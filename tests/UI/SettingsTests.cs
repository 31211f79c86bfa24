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

            // One press of the next-language button gives the German menu label, and it must still
            // show after PlayAgain.
            Assert.Contains("\"Level Auswahl\"", output);
            Assert.Contains("\"Level Auswahl\"", TestEngine.PlayAgain("wait 1", "key Return", "wait 2", "screen"));
        }

        [Fact]
        public void GamepadSteeringAndKeyboardMouseModesAreKeptAfterARestart()
        {
            string before = TestEngine.Play("wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2", "screen",
                "click NextGamepadControlsButton", "click NextKeyboardMouseControlsButton");
            string after = TestEngine.PlayAgain("wait 1", "key Return", "wait 2", "click SettingsButton", "wait 2", "screen");

            // before was printed ahead of the two clicks, so it holds the starting labels; after
            // holds the labels chosen by one press of each next button.
            Assert.Contains("\"Screen-based Controls\"", before);
            Assert.Contains("\"Keyboard or Mouse Controls\"", before);
            Assert.Contains("\"Left/Right Controls\"", after);
            Assert.Contains("\"Keyboard and Mouse Controls\"", after);
        }

        [Fact]
        public void TheControlsButtonsDoNothingWhenCtrlIChoseAnotherInputThanTheAdaptiveOne()
        {
            // The shortcut is turned on only for this run and off again in finally, since Boot
            // does not reset GameConfig.ActiveConfig.
            Pelnevia.Downhill.GameConfig.ActiveConfig.uiConfigShortkeysEnabled = true;
            System.IO.TextWriter console = System.Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            // The game logs to Console.Out, which is captured here and restored even if Play
            // throws.
            System.Console.SetOut(log);
            try
            {
                TestEngine.Play("wait 1", "key Return", "wait 2", "key LeftControl+I", "wait 1", "click SettingsButton", "wait 2",
                    "click NextGamepadControlsButton", "click PreviousGamepadControlsButton", "click NextKeyboardMouseControlsButton");
            }
            finally
            {
                System.Console.SetOut(console);
                Pelnevia.Downhill.GameConfig.ActiveConfig.uiConfigShortkeysEnabled = false;
            }

            Assert.Contains("ControlsSelection currently only works with new InputMethod_AdaptiveSwitch", log.ToString());
            // None of the three clicks may raise an exception while the other input method is
            // active.
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }
}
