using System;

namespace Pelnevia.Framework.Social.Local
{
    /// <summary>
    /// A leaderboard of this device, as loaded with a sorting and a filter.
    /// </summary>
    internal class LocalLeaderboard : ILeaderboard
    {
        public LocalLeaderboard(string id, LeaderboardSorting sorting, IScore[] scores)
        {
            ID = id;
            Sorting = sorting;
            Scores = scores;
        }

        public string ID { get; private set; }

        public LeaderboardSorting Sorting { get; private set; }

        public IScore[] Scores { get; private set; }
    }

    /// <summary>
    /// One user's entry of a local leaderboard.
    /// </summary>
    internal class LocalScore : IScore
    {
        public LocalScore(string userID, long value, DateTime timestamp)
        {
            UserID = userID;
            Value = value;
            Timestamp = timestamp;
        }

        public string UserID { get; private set; }

        public long Value { get; set; }

        public int Rank { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
