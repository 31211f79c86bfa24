/*
 * Plays the game with single-route mode switched on in the shared config asset and checks that it
 * skips the splash and menus, starts on the chosen route's first section and loops back to it
 * after the finish; one test instead starts through the editor's test mode. The helper restores
 * the config even when the run throws.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Downhill.Tests.GameStates
{
    /// <summary>
    /// Single-route mode is switched on in the configuration asset (Config/GameConfigSettings), which Game.Start reads;
    /// the tests change the loaded asset and put it back.
    /// </summary>
    public class SingleRouteModeTests
    {
        [Fact]
        public void SingleRouteModeGoesStraightToTheFirstSectionOfTheRoute()
        {
            string screen = WithSingleRoute("Route2", "wait 4", "screen");

            Assert.Equal("Route2", RouteManager.GetCurrentRoute().RouteName);
            Assert.Equal("Route2_Section1", PlayManager.track.name);
            Assert.Contains("looking at Bike(Clone)", screen);
            Assert.Contains("[MenuButton]", screen);
            Assert.DoesNotContain("Press any key", screen);
            Assert.DoesNotContain("RouteButton", screen);
        }

        [Fact]
        public void AfterTheLastSectionTheSingleRouteStartsAgainAtItsFirstSection()
        {
            // Splitting on "camera " leaves the text before the first screen in index 0, so index
            // 1 is the screen at the finish and index 2 the one after the tap.
            string[] screens = WithSingleRoute("Route2", "wait 4", "key UpArrow 40", "screen", "wait 1", "click TapPanel", "wait 4", "screen").Split("camera ");

            Assert.Contains("\"Finish\"", screens[1]);
            Assert.Equal("Route2_Section1", PlayManager.track.name);
            // Section index 0 is the first section, matching the track name just checked.
            Assert.Equal(0, RouteManager.currentSection);
            Assert.Contains("[MenuButton]", screens[2]);
            Assert.DoesNotContain("\"Finish\"", screens[2]);
        }

        [Fact]
        public void TheEditorsTestStartGoesStraightToPlayTheFirstRoute()
        {
            // This test boots a different scene and leaves the config's single-route mode off,
            // starting play through SetEditorTestMode instead.
            TestEngine.Boot(Downhill.Host.Host.BuildScene0);
            Object.FindObjectOfType<Game>().SetEditorTestMode();
            EngineLoop.Run(4f);
            string screen = Downhill.Host.Host.Screen();

            Assert.Equal("Route1_Section1", PlayManager.track.name);
            Assert.Contains("looking at Bike(Clone)", screen);
            Assert.DoesNotContain("Press any key", screen);
        }

        /// <summary>Plays the commands with single-route mode on for the route of that name; returns what the host printed.</summary>
        private static string WithSingleRoute(string routeName, params string[] commands)
        {
            GameConfigSettings config = GameConfig.ActiveConfig;
            config.singleRouteMode = true;
            config.singleRoute = Resources.Load<Route>("Routes/Data/" + routeName);
            try
            {
                return TestEngine.Play(commands);
            }
            finally
            {
                // Put back to off and null rather than to what was read, so every test starts from
                // that default.
                config.singleRouteMode = false;
                config.singleRoute = null;
            }
        }
    }
}
