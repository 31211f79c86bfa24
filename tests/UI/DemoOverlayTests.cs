using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Downhill.Tests.UI
{
    /// <summary>
    /// KSDemo's time is up on its first frame (its total time rounds to 0 s), before any ride; the overlay comes when the
    /// time-up event reaches the play screen, here from a demo timer added during the ride as the editor's Add Component does.
    /// </summary>
    public class DemoOverlayTests
    {
        /// <summary>
        /// The timer is added only once the section ride is on screen. Output is split on "camera
        /// ", so screens[1] is the first screen printed.
        /// </summary>
        private static readonly string[] s_rideWithDemoTimer = { "wait 1", "key Return", "wait 2", "click RouteButton", "wait 2",
            "click SectionPoint(Clone)", "wait 5", "screen", "add KSDemo Pelnevia.Downhill.KSDemo", "wait 5", "screen" };

        [Fact]
        public void TheDemoOverlayComesWhenTheTimeIsUpInARideAndItsLinkIsOpened()
        {
            string log;
            // screens[0] is what was printed before the first screen; screens[2] is the ride after
            // the demo timer was added.
            string[] screens = Logged(out log, "click KickstarterButton").Split("camera ");

            Assert.Contains("\"TIME REMAINING 0:00\"", screens[1]);
            Assert.DoesNotContain("The demo time is up.", screens[1]);
            Assert.Contains("\"The demo time is up.\"", screens[2]);
            Assert.Contains("> [RestartButton]", screens[2]);
            Assert.Contains("Application.OpenURL http://game-landing.example/oneminutedemo_landingpage?platform=", log);
            Assert.Contains("Application.Quit", log);
            Assert.Contains("event screen/screen=Kickstarter Link/High/0", GoogleAnalyticsV4.instance.hits.Select(h => h.ToString()));
        }

        [Fact]
        public void RestartingTheDemoStartsTheGameAgainFromTheSplashWhichTheOldGamesListenersLeaveClean()
        {
            string log;
            // screens[1] and [2] come from the ride; screens[3] onward come after the restart.
            string[] screens = Logged(out log, "click RestartButton", "wait 2", "screen", "wait 10", "screen", "key Return", "wait 2",
                "click RouteButton", "wait 2", "click SectionPoint(Clone)", "wait 5", "key W 2", "screen").Split("camera ");

            Assert.Contains("\"Press any key\"", screens[3]);
            Assert.DoesNotContain("The demo time is up.", screens[3]);
            Assert.Contains("\"Press any key\"", screens[4]);
            Assert.DoesNotContain("The demo time is up.", screens[4]);
            // The new ride must show the bike with no overlay, because the old game's listeners
            // are gone.
            Assert.Contains("looking at Bike(Clone)", screens[5]);
            Assert.Contains("[MenuButton]", screens[5]);
            Assert.DoesNotContain("The demo time is up.", screens[5]);
            Assert.Contains("event restart//High/0", GoogleAnalyticsV4.instance.hits.Select(h => h.ToString()));
        }

        /// <summary>Rides with a demo timer added, then plays the commands; returns what the host printed, and the game's log.</summary>
        private static string Logged(out string log, params string[] then)
        {
            // The game logs OpenURL and Quit to the console. The console is put back in finally
            // even if Play throws.
            TextWriter console = Console.Out;
            StringWriter logged = new StringWriter();
            Console.SetOut(logged);
            try
            {
                return TestEngine.Play(s_rideWithDemoTimer.Concat(then).ToArray());
            }
            finally
            {
                Console.SetOut(console);
                log = logged.ToString();
            }
        }
    }
}
