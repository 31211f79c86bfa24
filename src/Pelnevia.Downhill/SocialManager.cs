using Pelnevia.Downhill.Debugging;
using Pelnevia.Downhill.Managers;
using Pelnevia.Framework.Social;
using Pelnevia.Framework.Social.Local;
using System;
using UnityEngine;

namespace Pelnevia.Downhill
{
    /// <summary>
    /// Offers a common interface for all social platforms available in *.Framework project.
    /// </summary>
    public class SocialManager 
        : Manager<SocialManager>
        , ISocial
    {
        /// <summary>
        /// Every member forwards to this platform. It stays null until Initialize runs, so any call
        /// before that throws a NullReferenceException.
        /// </summary>
        private ISocial m_socialPlatform { get; set; }

        /// <summary>
        /// Alias for the singleton Instance; it returns the same object, not a combination of
        /// several platforms.
        /// </summary>
        public static SocialManager AllPlatforms
        {
            get { return Manager<SocialManager>.Instance; }
        }

        protected override void Initialize()
        {
            // Only the local platform is created. It must exist before Connect and
            // SetApplicationVersion below.
            m_socialPlatform = new LocalSocial();

            // OnConnect only logs the result. Whether it runs before or after the version is set
            // depends on when the platform invokes the callback.
            m_socialPlatform.Connect(OnConnect);
            m_socialPlatform.SetApplicationVersion(Pelnevia.Framework.Version.BuildNumber);
        }

        private void OnConnect(bool success)
        {
            if (success)
            {
                // Both branches use the "social_user" key, so a later result is reported under the
                // same key as an earlier one.
                DebuggingOutput.AddOutput("social_user", "Social status: logged in as " + m_socialPlatform.GetProfile().Name);

                Framework.Console.LogDebug("User {0} authenticated.", m_socialPlatform.GetProfile().Name);
            }
            else
            {
                DebuggingOutput.AddOutput("social_user", "Social status: authentication failed!");

                Framework.Console.LogDebug("User authentication failed!");
            }
        }

        /// <summary>
        /// Returns if creating of a new profile is supported.
        /// </summary>
        public bool SupportsNewUser
        {
            // Capability flags are read from the platform on each access and are not cached here.
            get { return m_socialPlatform.SupportsNewUser; }
        }

        /// <summary>
        /// Returns if changing of an existing profile's name is supported.
        /// </summary>
        public bool SupportsChangeUserName
        {
            get { return m_socialPlatform.SupportsChangeUserName; }
        }

        /// <summary>
        /// Returns if changing of an existing profile's avatar is supported.
        /// </summary>
        public bool SupportsChangeAvatar
        {
            get { return m_socialPlatform.SupportsChangeAvatar; }
        }

        /// <summary>
        /// Returns if other users can be friended.
        /// </summary>
        public bool SupportsRequestFriend
        {
            get { return m_socialPlatform.SupportsRequestFriend; }
        }

        /// <summary>
        /// Returns if the current profile has friends.
        /// </summary>
        public bool SupportsFriends
        {
            get { return m_socialPlatform.SupportsFriends; }
        }

        /// <summary>
        /// Returns if leaderboards are supported.
        /// </summary>
        public bool SupportsLeaderboards
        {
            get { return m_socialPlatform.SupportsLeaderboards; }
        }

        /// <summary>
        /// Returns if achievements are supported.
        /// </summary>
        public bool SupportsAchievements
        {
            get { return m_socialPlatform.SupportsAchievements; }
        }

        /// <summary>
        /// Returns if storing data in the cloud is supported.
        /// </summary>
        public bool SupportsCloudSave
        {
            get { return m_socialPlatform.SupportsCloudSave; }
        }

        /// <summary>
        /// The interval for new connection tries in seconds.
        /// </summary>
        public float ReconnectInterval
        {
            get { return m_socialPlatform.ReconnectInterval; }
        }

        /// <summary>
        /// Returns true if currently connected to the social platform
        /// </summary>
        public bool IsConneted
        {
            // The spelling follows the ISocial member this implements. Renaming it requires
            // changing the interface and every implementer.
            get { return m_socialPlatform.IsConneted; }
        }

        /// <summary>
        /// Sets the application build version.
        /// </summary>
        public void SetApplicationVersion(int buildNumber)
        {
            // Initialize already sets the build number. A call here passes whatever number is
            // given straight to the platform.
            m_socialPlatform.SetApplicationVersion(buildNumber);
        }

        /// <summary>
        /// Establishes connection to the social platform, i. e. connecting to a server.
        /// Needs to be called for initialization of social platform.
        /// </summary>
        public void Connect(Action<bool> successCallback)
        {
            // The caller's callback is passed instead of OnConnect, so connecting through this
            // method logs no status.
            m_socialPlatform.Connect(successCallback);
        }

        /// <summary>
        /// Changes the profile to a new instance.
        /// </summary>
        public void NewUser(Action<bool> successCallback)
        {
            m_socialPlatform.NewUser(successCallback);
        }

        /// <summary>
        /// Return profile of user with selected identifier.
        /// </summary>
        public IUserProfile GetProfile(string userID)
        {
            // Arguments and results pass through unchanged. Null handling and callback timing are
            // left to the platform.
            return m_socialPlatform.GetProfile(userID);
        }

        /// <summary>
        /// Return profile of current user.
        /// </summary>
        public IUserProfile GetProfile()
        {
            return m_socialPlatform.GetProfile();
        }

        /// <summary>
        /// Requests an update on the current user's profile.
        /// </summary>
        public void LoadProfile(Action<ILocalUserProfile> success)
        {
            m_socialPlatform.LoadProfile(success);
        }

        /// <summary>
        /// Requests an update on the given user's profile.
        /// </summary>
        public void LoadProfile(string userID, Action<IUserProfile> success)
        {
            m_socialPlatform.LoadProfile(userID, success);
        }

        /// <summary>
        /// Requests profiles for the given user ids.
        /// </summary>
        public void LoadProfiles(string[] userID, Action<IUserProfile[]> success)
        {
            m_socialPlatform.LoadProfiles(userID, success);
        }

        /// <summary>
        /// Updates current user's profile with new name, and stores it on the social server.
        /// </summary>
        public void UpdateProfile(string userName, Action<bool> successCallback)
        {
            m_socialPlatform.UpdateProfile(userName, successCallback);
        }

        /// <summary>
        /// Updates current user's profile with new online state, and stores it on the social server.
        /// </summary>
        public void UpdateProfile(UserOnlineState userState, Action<bool> successCallback)
        {
            m_socialPlatform.UpdateProfile(userState, successCallback);
        }

        /// <summary>
        /// Updates current user's profile with new avatar, and stores it on the social server.
        /// </summary>
        public void UpdateProfile(Texture2D avatar, Action<bool> successCallback)
        {
            m_socialPlatform.UpdateProfile(avatar, successCallback);
        }

        /// <summary>
        /// Updates current user's profile with new metadata, and stores it on the social server.
        /// </summary>
        public void UpdateProfileMetaData(string key, string value, Action<bool> successCallback)
        {
            m_socialPlatform.UpdateProfileMetaData(key, value, successCallback);
        }

        /// <summary>
        /// Returns leaderboard with selected ID.
        /// </summary>
        public ILeaderboard GetLeaderboard(string leaderboardID, ScoreFilter filter)
        {
            return m_socialPlatform.GetLeaderboard(leaderboardID, filter);
        }

        /// <summary>
        /// Requests an update on the selected leaderboard.
        /// </summary>
        public void LoadLeaderboard(string leaderboardID, LeaderboardSorting sorting, ScoreFilter filter, Action<ILeaderboard> successCallback)
        {
            m_socialPlatform.LoadLeaderboard(leaderboardID, sorting, filter, successCallback);
        }

        /// <summary>
        /// Sends a new score to the leaderboard server and updates the local leaderboard
        /// with the new score.
        /// </summary>
        public void UpdateLeaderboard(string leaderboardID, long score, LeaderboardSorting sorting, Action<bool> successCallback)
        {
            // The score is forwarded unchanged, with no range check here.
            m_socialPlatform.UpdateLeaderboard(leaderboardID, score, sorting, successCallback);
        }

        /// <summary>
        /// Requests definitions for the achievements defined for the application.
        /// </summary>
        public void LoadAvailableAchievements(Action<IAchievement[]> successCallback)
        {
            m_socialPlatform.LoadAvailableAchievements(successCallback);
        }
    }
}
