/*
 * Checks the in-process leaderboard: two users post times on one route, and loading the board back
 * with different sortings and filters shows which score each user keeps, the order and the ranks.
 * Loading reports through a callback, so the test reads boards through a helper that captures it.
 */
using System.Linq;
using Pelnevia.Framework.Social;
using Pelnevia.Framework.Social.Local;
using Xunit;

namespace Downhill.Tests.Framework
{
    public class LocalSocialTests
    {
        /// <summary>
        /// Returns the board handed to the callback, which works only because the callback runs
        /// before LoadLeaderboard returns; otherwise the result stays null.
        /// </summary>
        private static ILeaderboard Load(ISocial social, LeaderboardSorting sorting, ScoreFilter filter)
        {
            ILeaderboard result = null;
            social.LoadLeaderboard("route_1", sorting, filter, board => result = board);
            return result;
        }

        [Fact]
        public void LeaderboardKeepsEachUsersBestAndRanksByTheSorting()
        {
            TestEngine.Boot();
            LocalSocial social = new LocalSocial();
            social.Connect(ok => Assert.True(ok));
            string first = social.GetProfile().ID;
            // Lower is better, so of 5000 and 6000 the 5000 is kept as the first user's entry.
            social.UpdateLeaderboard("route_1", 5000, LeaderboardSorting.LowerIsBetter, ok => { });
            social.UpdateLeaderboard("route_1", 6000, LeaderboardSorting.LowerIsBetter, ok => { });
            social.NewUser(ok => Assert.True(ok));
            string second = social.GetProfile().ID;
            social.UpdateLeaderboard("route_1", 5500, LeaderboardSorting.LowerIsBetter, ok => { });

            ILeaderboard all = Load(social, LeaderboardSorting.LowerIsBetter, ScoreFilter.All);
            Assert.Equal(new[] { first, second }, all.Scores.Select(s => s.UserID));
            Assert.Equal(new long[] { 5000, 5500 }, all.Scores.Select(s => s.Value));
            Assert.Equal(new[] { 1, 2 }, all.Scores.Select(s => s.Rank));

            ILeaderboard highest = Load(social, LeaderboardSorting.BestHighestScore, ScoreFilter.All);
            // Highest first puts 5500 ahead of 5000, which also shows the first user's 6000 was
            // not kept.
            Assert.Equal(new[] { second, first }, highest.Scores.Select(s => s.UserID));

            ILeaderboard personal = Load(social, LeaderboardSorting.LowerIsBetter, ScoreFilter.RoutePersonal);
            Assert.Equal(second, Assert.Single(personal.Scores).UserID);
            Assert.Equal(2, Load(social, LeaderboardSorting.LowerIsBetter, ScoreFilter.Daily).Scores.Length);
        }
    }
}
