/*
 * Checks the first screens: the splash waits for a key, and Return leads to the main menu, with
 * the route button selected, over the first route's preview.
 */
using Xunit;

namespace Downhill.Tests.Host
{
    public class StartTests
    {
        [Fact]
        public void SplashShowsThenAKeyLeadsToTheMainMenuOverTheRoutePreview()
        {
            string[] screens = TestEngine.Play("wait 2", "screen", "key Return", "wait 2", "screen").Split("camera ");

            Assert.Contains("\"Press any key\"", screens[1]);
            Assert.DoesNotContain("RouteButton", screens[1]);
            Assert.Contains("> [RouteButton]", screens[2]);
            Assert.Contains("[WorkshopButton]", screens[2]);
            Assert.Contains("looking at Route1(Clone)", screens[2]);
            Assert.DoesNotContain("Press any key", screens[2]);
        }
    }
}
