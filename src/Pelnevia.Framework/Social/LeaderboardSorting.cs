namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// Which of two scores is the better one, and so the order of a leaderboard.
    /// </summary>
    public enum LeaderboardSorting
    {
        /// <summary>
        /// The highest score is the best: points.
        /// </summary>
        BestHighestScore,

        /// <summary>
        /// The lowest score is the best: times.
        /// </summary>
        LowerIsBetter
    }
}
