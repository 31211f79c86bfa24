/*
 * Checks the analytics path from start to end. A scripted ride is played, and the hits gathered by
 * the GoogleAnalyticsV4 instance are matched against the expected screens, finished sections and
 * crash. A StochasticEventFilter is then driven through its session budget to show that higher
 * priorities keep passing as the budget is spent. Finally each TrackingProfileMode is applied to a
 * fresh TrackingProfile to list the event groups it leaves on.
 */
using System.Collections.Generic;
using System.Linq;
using Pelnevia.Downhill.Analytics;
using Pelnevia.Framework.Analytics;
using Xunit;

namespace Downhill.Tests.Analytics
{
    public class AnalyticsTests
    {
        [Fact]
        public void RidesLeaveTheirScreensFinishedSectionsAndCrashesInTheRecord()
        {
            // A ride from the second section to the finish, a new frame in the workshop (a new bike), a ride that crashes.
            TestEngine.Play("wait 1", "key Return", "wait 2", "click RouteButton", "wait 2", "click SectionPoint(Clone)", "wait 5",
                "key UpArrow 20", "wait 1", "click TapPanel", "wait 3", "click CloseButton", "wait 2",
                "click WorkshopButton", "wait 3", "click Frame_partSelection/NextButton", "click CloseButton", "wait 2",
                "click RouteButton", "wait 2", "click SectionPoint(Clone)", "wait 5", "key UpArrow 2", "key LeftArrow 6");
            // The hits are read only after Play returns, so the list holds everything recorded
            // during the scripted commands, in recorded order.
            List<GoogleAnalyticsV4.Hit> hits = GoogleAnalyticsV4.instance.hits;

            // The normal tracking profile sends no route enter or exit and no player positions.
            Assert.Equal(new[]
            {
                "start", "screen=Splash Screen", "screen=Main Menu Screen", "screen=Route Screen", "screen=Loading Screen", "screen=Play Screen",
                "section_complete", "section_complete",
                "screen=Route Screen", "screen=Main Menu Screen", "screen=Workshop Screen", "screen=Main Menu Screen",
                "screen=Route Screen", "screen=Loading Screen", "screen=Play Screen",
                "crash"
            }, hits.Select(h => h.hitType == "start" ? "start" : h.category == "screen" ? h.action : h.category));
            // Skip(1).Take(14) covers hits 1 to 14, which are all the screens and both
            // section_complete hits, so each of them must carry the High label; the start hit and
            // the crash at index 15 are left out.
            Assert.All(hits.Skip(1).Take(14), h => Assert.Equal("High", h.label));
            // Index 6 is the first section_complete. The duration pattern only needs a first digit
            // from 1 to 9, so any run time that doesn't start with 0 passes.
            Assert.Matches("^input_type=Keyboard Default;section=Route1_001;route_name=Route1;last_run_duration=[1-9]", hits[6].action);
            // Index 7 is the second section_complete, and its section is the one after hits[6]'s.
            Assert.Contains("section=Route1_002;", hits[7].action);
            // The crash of the new bike, not of the one the workshop replaced.
            Assert.Matches("^input_type=Keyboard Default;section=Route1_001;route_name=Route1;crash_reason=OutOfBounds;", hits[15].action);
            // The crash is labelled Low, unlike the High of the screen and section hits.
            Assert.Equal("Low", hits[15].label);
        }

        [Fact]
        public void TheFilterLetsEventsThroughByPriorityAsTheSessionBudgetIsSpent()
        {
            // Two filters built with the same arguments are fed the same calls, so one can be
            // asked about High and the other about Low from the same point in the budget.
            StochasticEventFilter filter = new StochasticEventFilter(100, 7);
            StochasticEventFilter twin = new StochasticEventFilter(100, 7);
            foreach (StochasticEventFilter f in new[] { filter, twin })
            {
                // Off is refused and Lowest passes at the start; together with the 49 Highest
                // calls, these calls bring each filter to the half-spent point the next step
                // relies on.
                Assert.False(f.ApproveEvent(EventPriority.Off));
                Assert.True(f.ApproveEvent(EventPriority.Lowest));
                for (int i = 0; i < 49; i++)
                {
                    f.ApproveEvent(EventPriority.Highest);
                }
            }

            // Half the budget spent: the same chances let more events of a higher priority through.
            int high = Enumerable.Range(0, 20).Count(i => filter.ApproveEvent(EventPriority.High));
            int low = Enumerable.Range(0, 20).Count(i => twin.ApproveEvent(EventPriority.Low));
            // The bounds allow for the random draw: High must let some but not all of 20 through,
            // and Low must let strictly fewer through than High did.
            Assert.InRange(high, 1, 19);
            Assert.InRange(low, 0, high - 1);

            // Budget spent: only the highest priority still passes.
            for (int i = 0; i < 100; i++)
            {
                filter.ApproveEvent(EventPriority.Highest);
            }
            // After 100 more Highest calls, none of 50 High events pass, while Highest still does.
            Assert.Equal(0, Enumerable.Range(0, 50).Count(i => filter.ApproveEvent(EventPriority.High)));
            Assert.True(filter.ApproveEvent(EventPriority.Highest));
        }

        [Fact]
        public void TheTrackingProfileOfEachModeSendsItsEventGroups()
        {
            // The game's profile: Unity's remote settings cannot be reached, so the remote profile is the normal one.
            Assert.Equal(TrackingProfileMode.Normal, new UnityRemoteProfileProvider("Google").ProfileMode);
            Assert.Equal(TrackingProfileMode.Normal, new DummyTrackingProfileProvider().ProfileMode);

            // Each mode maps to the names of the groups it leaves on, in the order Enum.GetValues
            // returns them (by underlying value), because the join below walks that order.
            Dictionary<TrackingProfileMode, string> sent = new Dictionary<TrackingProfileMode, string>
            {
                { TrackingProfileMode.Normal, "UIPriority CrashPriority ResetPlayerPriority FinishPriority" },
                { TrackingProfileMode.Menu, "UIPriority GameplayModePriority CrashPriority ResetPlayerPriority FinishPriority" },
                { TrackingProfileMode.Gameplay, "CrashPriority ResetPlayerPriority FinishPriority" },
                { TrackingProfileMode.PlayerPaths, "PlayerPathPriority" },
                { TrackingProfileMode.High, "UIPriority GameplayModePriority CrashPriority ResetPlayerPriority FinishPriority" },
                { TrackingProfileMode.HighWithPlayerPaths, "UIPriority GameplayModePriority CrashPriority ResetPlayerPriority FinishPriority PlayerPathPriority" }
            };
            foreach (KeyValuePair<TrackingProfileMode, string> mode in sent)
            {
                // A new profile is made for each mode, so one mode's priorities can't carry over
                // into the next.
                TrackingProfile profile = new TrackingProfile();
                profile.Update(mode.Key);
                IEnumerable<EventPriorityGroups> groups = System.Enum.GetValues(typeof(EventPriorityGroups)).Cast<EventPriorityGroups>();
                // A group counts as sent when its priority is anything other than Off.
                Assert.Equal(mode.Value, string.Join(" ", groups.Where(g => profile.GetPriority(g) != EventPriority.Off)));
            }
        }
    }
}
