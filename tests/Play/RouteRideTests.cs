using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework.Social;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Downhill.Tests.Play
{
    public class RouteRideTests
    {
        /// <summary>From the main menu to the route screen of the second route, where Right selects its first section point.</summary>
        private static readonly string[] s_toSecondRoute = { "wait 1", "key Return", "wait 2", "click NextRouteButton", "wait 1", "click RouteButton", "wait 3" };

        /// <summary>The number quoted right after the given text of a screen (the clock follows the menu button).</summary>
        private static float NumberAfter(string screen, string text)
        {
            // Invariant culture so "12.34" parses the same on any locale.
            Match m = Regex.Match(screen, Regex.Escape(text) + "\\s*\"([0-9.]+)\"");
            Assert.True(m.Success, text + " not followed by a number in:\n" + screen);
            return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void RideTheSecondRouteToItsHighscoreThenASlowerRunRanksSecond()
        {
            // A first play brings the social platform up before the scores are seeded; PlayAgain
            // below has to keep them.
            TestEngine.Play("wait 1");
            // another player of this device has a slower route time (30 s) than the rides below
            ISocial social = SocialManager.AllPlatforms;
            // The first new user becomes the rival. The second NewUser makes a fresh user for the
            // rides, shown as "Player".
            social.NewUser(ok => { });
            social.UpdateProfile("Rival", ok => { });
            // 30000 is shown as "30.00", i.e. milliseconds.
            social.UpdateLeaderboard("Route2_route", 30000, LeaderboardSorting.LowerIsBetter, ok => { });
            social.NewUser(ok => { });

            string[] screens = TestEngine.PlayAgain(s_toSecondRoute.Concat(new[]
            {
                "key RightArrow", "key Return", "wait 4", "screen",
                "key W 24", "wait 2", "screen",
                "click HighscoreButton", "wait 6", "screen",
                "type Jo", "click ApplyButton", "wait 1", "screen",
                "click SectionNextButton", "wait 1", "screen",
                "click SectionNextButton", "wait 1", "screen",
                "click BackButton", "screen",
                "key W 8", "wait 3", "click TapPanel", "wait 3", "screen"
            }).ToArray()).Split("camera ");
            // the rider is put away with the ride
            Assert.False(PlayerManager.player.instance.playerTransform.gameObject.activeSelf);
            // The 6 s wait inside the second run makes it slower than the first, so it has to rank
            // 2.
            string secondRun = Continue("key RightArrow", "key Return", "wait 4", "key W 4", "wait 6", "key W 24", "wait 2", "screen")[1];

            // the first section starts with the clock at zero and no best time
            Assert.Contains("[MenuButton]\n  \"0.0\"\n  \"-\"", screens[1]);
            // the route's finish area: the finish overlay, the board with the route's rank
            Assert.Contains("[HighscoreButton]", screens[2]);
            Assert.Contains("alltime rank: 1", screens[2]);
            // Read while the highscore popup has the ride paused; screens[7] is compared against
            // it.
            float clockBeforePause = NumberAfter(screens[2], "[MenuButton]");

            // the route's list, fastest first; the name popup opens by itself with the player's rank
            Assert.Matches("\"Route\"[^\"]*\"1\"\n  \"Player\"\n  \"[0-9.]+\"\n  \"2\"\n  \"Rival\"\n  \"30.00\"", screens[3]);
            Assert.Contains("\"Enter your name\"\n  \"1\"\n  > [NameField: \"Player\"]", screens[3]);
            float routeTime = NumberAfter(screens[3], "\"Player\"");

            // the typed name shows in the list
            Assert.DoesNotContain("NameField", screens[4]);
            Assert.Contains("\"1\"\n  \"Jo\"", screens[4]);

            // the route time is the sum of the sections' times (each shown to a hundredth)
            Assert.Contains("\"Section 1\"", screens[5]);
            Assert.Contains("\"Section 2\"", screens[6]);
            // Each section time is shown to a hundredth, so their sum may be off the route time by
            // up to 0.01; ±0.015 allows for that.
            Assert.InRange(NumberAfter(screens[5], "\"Jo\"") + NumberAfter(screens[6], "\"Jo\"") - routeTime, -0.015f, 0.015f);

            // the section clock stood still while the highscore paused the ride
            Assert.InRange(NumberAfter(screens[7], "[MenuButton]") - clockBeforePause, 0f, 0.15f);

            // over the finish area's line a tap leads back to the route screen; the ride's screens are gone
            Assert.Contains("[SectionPoint(Clone)]", screens[8]);
            Assert.DoesNotContain("[MenuButton]", screens[8]);

            // the second, slower ride ranks behind the first
            Assert.Contains("alltime rank: 2", secondRun);
        }

        [Fact]
        public void StartingAtTheSecondSectionLoadsItsNeighboursAndGivesNoRouteTime()
        {
            // the route screen's last section point is the second section
            string[] screens = TestEngine.Play(s_toSecondRoute.Concat(new[] { "click SectionPoint(Clone)", "wait 4" }).ToArray()).Split("camera ");

            Assert.Equal("Route2_Section2", PlayManager.track.name);
            // LoadedScenes is sorted, so the check does not depend on the order the scenes loaded
            // in.
            Assert.Equal(new[] { "Route2_Finish", "Route2_Section1", "Route2_Section2", "gameplay" }, LoadedScenes());
            // the rider waits at the section's start position
            Assert.InRange((PlayerManager.player.instance.playerTransform.position - PlayManager.track.StartTransform.position).magnitude, 0f, 0.2f);

            screens = Continue("key W 14", "wait 1", "click HighscoreButton", "wait 2", "screen", "click SectionNextButton", "click SectionNextButton", "wait 1", "screen");

            // the finish area is the current section, at the origin; the first section is unloaded
            Assert.Equal("Route2_Finish", PlayManager.track.name);
            // The finish area is moved to the origin once it becomes the current section.
            Assert.Equal(Vector3.zero, PlayManager.track.transform.position);
            Assert.Equal(new[] { "Route2_Finish", "Route2_Section2", "gameplay" }, LoadedScenes());
            // a route not ridden from its start has no route time; the section has its time
            Assert.Contains("\"Route\"\n  [SectionNextButton]\n  \"No times yet\"", screens[1]);
            Assert.Matches("\"Section 2\"[^\"]*\"1\"\n  \"Player\"\n  \"[0-9.]+\"", screens[2]);
        }

        [Fact]
        public void ScoresPagesBestTimesAndRouteTimesHoldWhateverTheOrderOfLoadingAndTheRoutesBefore()
        {
            TestEngine.Play("wait 1");
            ISocial social = SocialManager.AllPlatforms;
            string[] sections = RouteManager.GetRoute("Route2").GetSectionNames(false);
            // 25000 and 12000 are 25 s and 12 s, as the 12f best below shows.
            social.UpdateLeaderboard("Route2_route", 25000, LeaderboardSorting.LowerIsBetter, ok => { });
            social.UpdateLeaderboard(HighscoreManager.EncodeLeaderboardID("Route2", sections[1]), 12000, LeaderboardSorting.LowerIsBetter, ok => { });

            // a page past the last score is empty
            IScore[] page = null;
            HighscoreManager.GetScores("Route2", 10, 10, (board, scores) => page = scores);
            Assert.Empty(page);

            // the second section's best time, asked for before the leaderboards arrive, the first section's first
            RouteRun run = new RouteRun();
            run.InitializeNewRun("Route2", sections);
            float best = -1f;
            // Asked before either leaderboard is loaded, so the callback only fires once the
            // second section's board arrives, whatever the load order.
            run.GetBestTimeForSection(sections[1], time => best = time);
            social.LoadLeaderboard(HighscoreManager.EncodeLeaderboardID("Route2", sections[0]), LeaderboardSorting.LowerIsBetter, ScoreFilter.All, run.SetLeaderboard);
            social.LoadLeaderboard(HighscoreManager.EncodeLeaderboardID("Route2", sections[1]), LeaderboardSorting.LowerIsBetter, ScoreFilter.All, run.SetLeaderboard);
            Assert.Equal(12f, best, 3);

            // a route of one section after one of two counts its own time only; a cancelled run has none
            run.SubmitTimeForSection(sections[0], 10f);
            run.SubmitTimeForSection(sections[1], 12f);
            run.InitializeNewRun("Route1", new[] { "Route1_Section1" });
            run.SubmitTimeForSection("Route1_Section1", 5f);
            // Only the new route's 5 s count; the 10 s and 12 s of Route2 must not carry over.
            Assert.Equal(5f, run.GetCurrentRunRouteTime(), 3);
            run.Cancel();
            // Cancel leaves no score at all, not the 5 s just counted.
            Assert.Equal(0L, run.GetCurrentRunRouteScore());
        }

        [Fact]
        public void AfterARouteWithoutTimesTheListShowsTheFirstPageOfASectionWithOnlyARivalsTimeAndBackEmpty()
        {
            TestEngine.Play("wait 1");
            // another player of this device has the only time of the first section
            ISocial social = SocialManager.AllPlatforms;
            social.NewUser(ok => { });
            social.UpdateProfile("Rival", ok => { });
            // 20000 is shown as "20.00".
            social.UpdateLeaderboard(HighscoreManager.EncodeLeaderboardID("Route2", "Route2_Section1"), 20000, LeaderboardSorting.LowerIsBetter, ok => { });
            social.NewUser(ok => { });

            string[] screens = TestEngine.PlayAgain(s_toSecondRoute.Concat(new[]
            {
                "click SectionPoint(Clone)", "wait 4", "key W 14", "wait 1", "click HighscoreButton", "wait 2",
                "click SectionNextButton", "wait 1", "screen", "click SectionPreviousButton", "wait 1", "screen"
            }).ToArray()).Split("camera ");

            Assert.Matches("\"Section 1\"[^\"]*\"1\"\n  \"Rival\"\n  \"20.00\"", screens[1]);
            Assert.Contains("\"Page 1 / 1\"", screens[1]);
            Assert.Contains("\"Route\"\n  [SectionNextButton]\n  \"No times yet\"", screens[2]);
            Assert.DoesNotContain("Rival", screens[2]);
        }

        [Fact]
        public void AfterLeavingTheFinishedRouteByThePauseMenuATapAfterACrashRestartsTheSection()
        {
            // the second route's last section and its finish area's line, left by the pause menu; then the first route's first section,
            // boosting into its trunk
            TestEngine.Play(s_toSecondRoute.Concat(new[] { "click SectionPoint(Clone)", "wait 4", "key W 14", "wait 1", "key W 8", "wait 3",
                "click MenuButton", "wait 1", "click QuitToMenuButton", "wait 3", "click CloseButton", "wait 2",
                "click PreviousRouteButton", "wait 1", "click RouteButton", "wait 3", "key RightArrow", "key Return", "wait 4",
                "key W+A 2", "key W+LeftShift 3", "wait 1" }).ToArray());
            Assert.True(PlayerManager.player.instance.playerTransform.GetComponent<BikeLocomotion>().IsCrashed);

            string restarted = Continue("click TapPanel", "wait 3", "screen")[1];

            Assert.Contains("[MenuButton]\n  \"0.0\"", restarted);
            Assert.False(PlayerManager.player.instance.playerTransform.GetComponent<BikeLocomotion>().IsCrashed);
        }

        private static string[] LoadedScenes()
        {
            // Ordinal sorting keeps the list independent of culture and of the order scenes were
            // loaded.
            return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
        }

        private static string[] Continue(params string[] commands)
        {
            return TestEngine.Continue(commands).Split("camera ");
        }
    }
}
