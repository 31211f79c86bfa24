/*
 * Rides route one twice with the cinematic capture cameras on, and reads the finish board from the
 * screen dumps and the fake timer from its TextMeshPro. The first, faster ride must be announced
 * as a new all-time best, ranked first daily and all-time. The second ride must show only its time
 * and second ranks. The config flag is global, so it is turned off again in finally.
 */
using System.IO;
using System.Linq;
using Pelnevia.Downhill;
using TMPro;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Components
{
    public class FinishDisplayTests
    {
        private const string RideRouteOne = "click RouteButton|wait 2|key RightArrow|key Return|wait 3";

        /// <summary>
        /// Continue takes the commands as separate strings, so the pipe-joined script is split
        /// first.
        /// </summary>
        private static string Run(string commands)
        {
            return TestEngine.Continue(commands.Split('|'));
        }

        [Fact]
        public void TheFinishBoardShowsTheRouteTimeAndRanksWithANewBestOnlyForTheBestAndTheCaptureTimerFakesOne()
        {
            GameConfig.ActiveConfig.cinematicCaptureCameras = true;
            try
            {
                TestEngine.Play(("wait 1|key Return|wait 2|" + RideRouteOne + "|key UpArrow 22").Split('|'));
                TextMeshPro fakeTime = GameObject.Find("Route1_Finish/CinematicCamera/FakeTime").GetComponent<TextMeshPro>();
                // Before the finish, the fake timer shows two digits, a point and one digit, with
                // no heading above them.
                Assert.Matches(@"^\d\d\.\d$", fakeTime.text);

                string first = Run("key UpArrow 18|screen");
                Assert.Contains("\"new alltime best | 00:23 | daily rank: 1 | alltime rank: 1\"", first);
                // the fake timer stops at the finish and shows its time under the new best
                Assert.Matches(@"^<#D4C606D2>new personal best</color>\n\d\d\.\d$", fakeTime.text);

                string second = Run("click TapPanel|wait 3|" + RideRouteOne + "|key UpArrow 10|key DownArrow 3|key UpArrow 30|screen");
                Assert.Contains("\"00:26 | daily rank: 2 | alltime rank: 2\"", second);
            }
            finally
            {
                GameConfig.ActiveConfig.cinematicCaptureCameras = false;
            }
        }
    }
}
