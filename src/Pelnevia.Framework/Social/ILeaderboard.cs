namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// A leaderboard as loaded: its scores in rank order.
    /// </summary>
    public interface ILeaderboard
    {
        /// <summary>
        /// The leaderboard's identifier.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The sorting the scores were ranked by.
        /// </summary>
        LeaderboardSorting Sorting { get; }

        /// <summary>
        /// The scores, best first; score i has rank i + 1.
        /// </summary>
        IScore[] Scores { get; }
    }
}
