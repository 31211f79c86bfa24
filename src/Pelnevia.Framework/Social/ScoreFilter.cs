using System;

namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// Which scores of a leaderboard to keep. Flags combine: a score is kept if any set flag keeps it.
    /// </summary>
    [Flags]
    public enum ScoreFilter
    {
        /// <summary>
        /// Scores set today.
        /// </summary>
        Daily = 1 << 0,

        /// <summary>
        /// Scores set within the last seven days.
        /// </summary>
        Weekly = 1 << 1,

        /// <summary>
        /// Scores set within the last month.
        /// </summary>
        Monthly = 1 << 2,

        /// <summary>
        /// Scores set within the last year.
        /// </summary>
        Yearly = 1 << 3,

        /// <summary>
        /// Every score.
        /// </summary>
        Alltime = 1 << 4,

        /// <summary>
        /// Scores of a route leaderboard set today.
        /// </summary>
        RouteDaily = 1 << 5,

        /// <summary>
        /// Scores of a route leaderboard set by the current user.
        /// </summary>
        RoutePersonal = 1 << 6,

        /// <summary>
        /// Scores of a route leaderboard set today, on platforms that keep them as achievements.
        /// </summary>
        DailyRouteViaAchievement = 1 << 7,

        /// <summary>
        /// Every score of a route leaderboard, on platforms that keep them as achievements.
        /// </summary>
        AllTimeRouteViaAchievement = 1 << 8,

        /// <summary>
        /// Every score.
        /// </summary>
        All = Daily | Weekly | Monthly | Yearly | Alltime
    }
}
