using UnityEngine;

namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// The profile of a user of a social platform.
    /// </summary>
    public interface IUserProfile
    {
        /// <summary>
        /// The user's unique identifier on the platform.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The user's display name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The name a profile carries until the user chooses one.
        /// </summary>
        string DefaultName { get; }

        /// <summary>
        /// The icon shown next to the user's leaderboard entries, null if the user has none.
        /// </summary>
        Sprite LeaderboardIcon { get; }

        /// <summary>
        /// Returns the meta data stored under the key, if the profile has any.
        /// </summary>
        bool TryGetMetaData(string key, out string value);
    }
}
