using Pelnevia.Downhill;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.SaveGame;
using Xunit;

namespace Downhill.Tests.Input
{
    public class InputMethodTests
    {
        /// <summary>
        /// Walks by keyboard from the splash to the first section of the first route (pressing <paramref name="menuKey"/> in the
        /// main menu), rides it with the given commands; returns how far the bike went sideways.
        /// </summary>
        private static float SidewaysAfter(string menuKey, params string[] ride)
        {
            TestEngine.Play("wait 1", "key Return", "wait 2", menuKey, "key Return", "wait 2", "key RightArrow", "key Return", "wait 5");
            Assert.Equal(0, RouteManager.currentSection);
            float startX = PlayerManager.player.instance.playerTransform.position.x;
            TestEngine.Continue(ride);
            return PlayerManager.player.instance.playerTransform.position.x - startX;
        }

        [Fact]
        public void KeyboardGamepadStickAndTouchAfterCtrlIEachSteerTheBikeOnTheSameSection()
        {
            Assert.Equal(0f, SidewaysAfter("wait 0", "key UpArrow 3"), 2);
            Assert.True(System.Math.Abs(SidewaysAfter("wait 0", "key UpArrow+LeftArrow 3")) > 1f);
            Assert.True(System.Math.Abs(SidewaysAfter("wait 0", "pad RightTrigger 1", "pad LeftStickX -1", "wait 3")) > 1f);

            GameConfig.ActiveConfig.uiConfigShortkeysEnabled = true;
            try
            {
                float sideways = SidewaysAfter("key LeftControl+I", "touch 1660 240 3", "touch 100 500 3");
                Assert.IsType<InputMethod_Touch>(InputManager.input);
                Assert.True(System.Math.Abs(sideways) > 1f);
            }
            finally
            {
                GameConfig.ActiveConfig.uiConfigShortkeysEnabled = false;
            }
        }

        [Fact]
        public void CtrlISwitchesFromTheAdaptiveInputToTouchThenToTheGamepadScheme()
        {
            GameConfig.ActiveConfig.uiConfigShortkeysEnabled = true;
            try
            {
                TestEngine.Play("wait 1", "key Return", "wait 2", "key LeftControl+I", "wait 1");

                Assert.IsType<InputMethod_Touch>(InputManager.input);

                TestEngine.Continue("key LeftControl+I");

                Assert.IsType<InputMethod_Peripheral>(InputManager.input);
                Assert.Equal(InputManager.InputType.Controller, SaveManager.Settings.Current.input_Mode);
            }
            finally
            {
                GameConfig.ActiveConfig.uiConfigShortkeysEnabled = false;
            }

            TestEngine.Play("wait 1", "key Return", "wait 2", "key LeftControl+I", "wait 1");

            Assert.IsType<InputMethod_AdaptiveSwitch>(InputManager.input);
        }
    }
}
