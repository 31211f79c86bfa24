using System;

namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// One user's entry of a leaderboard.
    /// </summary>
    public interface IScore
    {
        /// <summary>
        /// The identifier of the user who set the score.
        /// </summary>
        string UserID { get; }

        /// <summary>
        /// The score's value.
        /// </summary>
        long Value { get; }

        /// <summary>
        /// The 1-based position of the score in the leaderboard it was loaded with.
        /// </summary>
        int Rank { get; }

        /// <summary>
        /// When the score was set (local time).
        /// </summary>
        DateTime Timestamp { get; }
    }
}
