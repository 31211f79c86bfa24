using System;
using System.Collections.Generic;

namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// Applies a <see cref="ScoreFilter"/> to scores.
    /// </summary>
    public static class ScoreFiltering
    {
        /// <summary>
        /// Returns the scores the filter keeps, in their order.
        /// </summary>
        public static List<T> FilterScores<T>(T[] scores, ScoreFilter filter, ISocial social) where T : IScore
        {
            string userID = social.GetProfile().ID;
            DateTime today = DateTime.Now.Date;

            List<T> filtered = new List<T>(scores.Length);
            for (int i = 0; i < scores.Length; ++i)
            {
                if (Keeps(scores[i], filter, userID, today))
                {
                    filtered.Add(scores[i]);
                }
            }

            return filtered;
        }

        /// <summary>
        /// Returns the best ranked score the filter keeps, null if it keeps none.
        /// </summary>
        public static IScore BestFilteredScore(IScore[] scores, ScoreFilter filter, ISocial social)
        {
            IScore best = null;

            List<IScore> filtered = FilterScores(scores, filter, social);
            for (int i = 0; i < filtered.Count; ++i)
            {
                if (best == null || filtered[i].Rank < best.Rank)
                {
                    best = filtered[i];
                }
            }

            return best;
        }

        /// <summary>
        /// Returns if the filter keeps the score: if any of its set flags does.
        /// </summary>
        internal static bool Keeps(IScore score, ScoreFilter filter, string userID, DateTime today)
        {
            DateTime day = score.Timestamp.Date;

            if ((filter & (ScoreFilter.Alltime | ScoreFilter.AllTimeRouteViaAchievement)) != 0)
                return true;

            if ((filter & (ScoreFilter.Daily | ScoreFilter.RouteDaily | ScoreFilter.DailyRouteViaAchievement)) != 0 && day == today)
                return true;

            if ((filter & ScoreFilter.Weekly) != 0 && day > today.AddDays(-7))
                return true;

            if ((filter & ScoreFilter.Monthly) != 0 && day > today.AddMonths(-1))
                return true;

            if ((filter & ScoreFilter.Yearly) != 0 && day > today.AddYears(-1))
                return true;

            if ((filter & ScoreFilter.RoutePersonal) != 0 && score.UserID == userID)
                return true;

            return false;
        }
    }
}
