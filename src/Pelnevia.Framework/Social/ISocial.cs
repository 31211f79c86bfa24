using System;
using UnityEngine;

namespace Pelnevia.Framework.Social
{
    /// <summary>
    /// A social platform: the user's profile, leaderboards and achievements.
    /// Requests answer through callbacks, as a platform behind a server would.
    /// </summary>
    public interface ISocial
    {
        /// <summary>
        /// Returns if creating of a new profile is supported.
        /// </summary>
        bool SupportsNewUser { get; }

        /// <summary>
        /// Returns if changing of an existing profile's name is supported.
        /// </summary>
        bool SupportsChangeUserName { get; }

        /// <summary>
        /// Returns if changing of an existing profile's avatar is supported.
        /// </summary>
        bool SupportsChangeAvatar { get; }

        /// <summary>
        /// Returns if other users can be friended.
        /// </summary>
        bool SupportsRequestFriend { get; }

        /// <summary>
        /// Returns if the current profile has friends.
        /// </summary>
        bool SupportsFriends { get; }

        /// <summary>
        /// Returns if leaderboards are supported.
        /// </summary>
        bool SupportsLeaderboards { get; }

        /// <summary>
        /// Returns if achievements are supported.
        /// </summary>
        bool SupportsAchievements { get; }

        /// <summary>
        /// Returns if storing data in the cloud is supported.
        /// </summary>
        bool SupportsCloudSave { get; }

        /// <summary>
        /// The interval for new connection tries in seconds.
        /// </summary>
        float ReconnectInterval { get; }

        /// <summary>
        /// Returns true if currently connected to the social platform.
        /// </summary>
        bool IsConneted { get; }

        /// <summary>
        /// Sets the application build version.
        /// </summary>
        void SetApplicationVersion(int buildNumber);

        /// <summary>
        /// Establishes connection to the social platform. Needs to be called for initialization.
        /// </summary>
        void Connect(Action<bool> successCallback);

        /// <summary>
        /// Changes the profile to a new instance.
        /// </summary>
        void NewUser(Action<bool> successCallback);

        /// <summary>
        /// Return profile of user with selected identifier.
        /// </summary>
        IUserProfile GetProfile(string userID);

        /// <summary>
        /// Return profile of current user.
        /// </summary>
        IUserProfile GetProfile();

        /// <summary>
        /// Requests an update on the current user's profile.
        /// </summary>
        void LoadProfile(Action<ILocalUserProfile> success);

        /// <summary>
        /// Requests an update on the given user's profile.
        /// </summary>
        void LoadProfile(string userID, Action<IUserProfile> success);

        /// <summary>
        /// Requests profiles for the given user ids.
        /// </summary>
        void LoadProfiles(string[] userID, Action<IUserProfile[]> success);

        /// <summary>
        /// Updates current user's profile with new name.
        /// </summary>
        void UpdateProfile(string userName, Action<bool> successCallback);

        /// <summary>
        /// Updates current user's profile with new online state.
        /// </summary>
        void UpdateProfile(UserOnlineState userState, Action<bool> successCallback);

        /// <summary>
        /// Updates current user's profile with new avatar.
        /// </summary>
        void UpdateProfile(Texture2D avatar, Action<bool> successCallback);

        /// <summary>
        /// Updates current user's profile with new metadata.
        /// </summary>
        void UpdateProfileMetaData(string key, string value, Action<bool> successCallback);

        /// <summary>
        /// Returns leaderboard with selected ID.
        /// </summary>
        ILeaderboard GetLeaderboard(string leaderboardID, ScoreFilter filter);

        /// <summary>
        /// Requests an update on the selected leaderboard, sorted and filtered.
        /// </summary>
        void LoadLeaderboard(string leaderboardID, LeaderboardSorting sorting, ScoreFilter filter, Action<ILeaderboard> successCallback);

        /// <summary>
        /// Sends a new score of the current user to the leaderboard.
        /// The sorting tells which of two scores is the better one.
        /// </summary>
        void UpdateLeaderboard(string leaderboardID, long score, LeaderboardSorting sorting, Action<bool> successCallback);

        /// <summary>
        /// Requests definitions for the achievements defined for the application.
        /// </summary>
        void LoadAvailableAchievements(Action<IAchievement[]> successCallback);
    }
}
