using Pelnevia.Downhill;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.SaveGame;
using UnityEngine;
using UnityEngine.StandIn;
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
            // "wait 0" stands for no menu key, leaving the usual path unchanged.
            TestEngine.Play("wait 1", "key Return", "wait 2", menuKey, "key Return", "wait 2", "key RightArrow", "key Return", "wait 5");
            Assert.Equal(0, RouteManager.currentSection);
            float startX = PlayerManager.player.instance.playerTransform.position.x;
            TestEngine.Continue(ride);
            // Measured against the x recorded after the five-second wait, so movement during the
            // approach does not count.
            return PlayerManager.player.instance.playerTransform.position.x - startX;
        }

        [Fact]
        public void KeyboardGamepadStickAndTouchAfterCtrlIEachSteerTheBikeOnTheSameSection()
        {
            // Rounded to two decimals the drift must be zero: riding straight ahead does not move
            // the bike sideways.
            Assert.Equal(0f, SidewaysAfter("wait 0", "key UpArrow 3"), 2);
            Assert.True(System.Math.Abs(SidewaysAfter("wait 0", "key UpArrow+LeftArrow 3")) > 1f);
            Assert.True(System.Math.Abs(SidewaysAfter("wait 0", "pad RightTrigger 1", "pad LeftStickX -1", "wait 3")) > 1f);

            GameConfig.ActiveConfig.uiConfigShortkeysEnabled = true;
            try
            {
                // The touches hold two screen points for three seconds each.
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
        public void TheDistanceBasedMouseBoostsOnlyWhileItsRightButtonIsHeld()
        {
            // Only the ride onto the section is needed; the drift it returns is not used.
            SidewaysAfter("wait 0");
            Devices.Mouse.position = new Vector2(960f, 80f); // ahead of the bike on the screen
            // Button 1 is the right mouse button.
            Devices.Mouse.Press(1);
            TestEngine.Continue("wait 0.5");
            Assert.Equal("Mouse DistanceBased", InputManager.input.ModeDescription);
            Assert.True(InputManager.input.BoostActive);

            Devices.Mouse.Release(1);
            TestEngine.Continue("wait 0.5");
            Assert.False(InputManager.input.BoostActive);
        }

        [Fact]
        public void PausingWithTheGamepadWhileTheNameEntryIsOpenGivesTheKeyboardItsMenuKeysBack()
        {
            // the second route from its second section into the finish area, then its highscore's name entry
            TestEngine.Play("wait 1", "key Return", "wait 2", "click NextRouteButton", "wait 1", "click RouteButton", "wait 3",
                "click SectionPoint(Clone)", "wait 4", "key W 14", "wait 1", "click HighscoreButton", "wait 2", "click NameButton", "wait 1");
            Assert.True(InputManager.input.IsUserActive);

            // The Start button is pressed and released, then one second passes before the maps are
            // read.
            TestEngine.Continue("pad Start 1", "pad Start 0", "wait 1");

            // the pause leaves the text mode: the keyboard's menu map is on, its text field map off
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
            Assert.Contains(player.controllers.maps.GetAllMapsInCategory(0, Rewired.ControllerType.Keyboard), map => map.layoutId == 0 && map.enabled);
            Assert.DoesNotContain(player.controllers.maps.GetAllMapsInCategory(0, Rewired.ControllerType.Keyboard), map => map.layoutId == 3 && map.enabled);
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
                // The gamepad scheme is also written to the saved settings.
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
