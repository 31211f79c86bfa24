/*
 * UI tests that play scripted host commands through TestEngine, always opening the workshop first,
 * then split the text dump of the scene at each "camera " marker. One test swaps frame and wheels,
 * checks the names and the speed bar, closes the workshop and plays again to see the choices kept;
 * the other steps back and forth through the frame list.
 */
using System.Linq;
using Pelnevia.Downhill;
using Xunit;

namespace Downhill.Tests.UI
{
    public class WorkshopTests
    {
        private static readonly string[] s_openWorkshop = { "wait 1", "key Return", "wait 2", "click WorkshopButton", "wait 3" };

        [Fact]
        public void SwitchedFrameAndWheelsChangeTheMetersAndAreThereAfterARestart()
        {
            // Text before the first "camera " marker lands at index 0, so the three "screen"
            // commands map to indices 1, 2 and 3 in order.
            string[] screens = TestEngine.Play(Workshop("screen", "click Frame_partSelection/NextButton",
                "click Wheels_partSelection/NextButton", "screen", "click CloseButton", "wait 2", "screen")).Split("camera ");

            Assert.Contains("\"Old School\"", screens[1]);
            Assert.Contains("\"Speed\"\n  <Bar 45x30>", screens[1]);
            Assert.Contains("\"Touring\"", screens[2]);
            Assert.Contains("\"Racing\"", screens[2]);
            Assert.Contains("\"Speed\"\n  <Bar 105x30>", screens[2]);
            Assert.Contains("[WorkshopButton]", screens[3]);

            // This second run opens the workshop without clicking any part, so "Touring" and
            // "Racing" can only come from the first run's choices.
            string again = TestEngine.PlayAgain(Workshop("screen"));

            Assert.Contains("\"Touring\"", again);
            Assert.Contains("\"Racing\"", again);
            Assert.Contains("looking at Bike(Clone)", again);
        }

        [Fact]
        public void PartsWrapAroundTheirListAndTheRebuiltBikeStaysInTheWorkshop()
        {
            string[] screens = TestEngine.Play(Workshop("click Frame_partSelection/PrevButton", "screen",
                "click Frame_partSelection/NextButton", "screen")).Split("camera ");

            Assert.Contains("\"Mountain Bike\"", screens[1]);
            Assert.Contains("looking at Bike(Clone)", screens[1]);
            Assert.Contains("\"Old School\"", screens[2]);
            // After Prev then Next, part slot 0 is back on the starting frame's id.
            Assert.Equal("FR_OLDSCHOOL", PlayerManager.player.activeVehicleParams.GetPart(0));
        }

        /// <summary>The host's commands that open the workshop from the start, then <paramref name="then"/>.</summary>
        private static string[] Workshop(params string[] then)
        {
            return s_openWorkshop.Concat(then).ToArray();
        }
    }
}
