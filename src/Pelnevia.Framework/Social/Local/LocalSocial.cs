using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Pelnevia.Framework.Social.Local
{
    /// <summary>
    /// The social platform of this device: the local players' profiles and the leaderboards
    /// are kept in the PlayerPrefs. Every request completes at once.
    /// </summary>
    public class LocalSocial : ISocial
    {
        #region Constants

        private const string CURRENT_USER_KEY = "LocalSocial.CurrentUser";
        private const string USER_COUNT_KEY = "LocalSocial.UserCount";
        private const string USER_ID_PREFIX = "local_";
        private const string LEADERBOARD_KEY_PREFIX = "LocalSocial.Leaderboard.";
        private const string SORTING_KEY_SUFFIX = ".Sorting";

        private const char ENTRY_SEPARATOR = '\n';
        private const char FIELD_SEPARATOR = ';';

        #endregion Constants

        #region Member variables

        private LocalUserProfile m_profile;
        private int m_applicationVersion;

        #endregion Member variables

        #region Platform features

        public bool SupportsNewUser
        {
            get { return true; }
        }

        public bool SupportsChangeUserName
        {
            get { return true; }
        }

        public bool SupportsChangeAvatar
        {
            get { return false; }
        }

        public bool SupportsRequestFriend
        {
            get { return false; }
        }

        public bool SupportsFriends
        {
            get { return false; }
        }

        public bool SupportsLeaderboards
        {
            get { return true; }
        }

        public bool SupportsAchievements
        {
            get { return false; }
        }

        public bool SupportsCloudSave
        {
            get { return false; }
        }

        /// <summary>
        /// The local platform never loses its connection, so it never reconnects.
        /// </summary>
        public float ReconnectInterval
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// True once <see cref="Connect"/> has loaded the current user.
        /// </summary>
        public bool IsConneted
        {
            get { return m_profile != null; }
        }

        public void SetApplicationVersion(int buildNumber)
        {
            m_applicationVersion = buildNumber;
        }

        #endregion Platform features

        #region Profiles

        /// <summary>
        /// Loads the user who played last on this device, or creates the first one.
        /// </summary>
        public void Connect(Action<bool> successCallback)
        {
            string userID = PlayerPrefs.GetString(CURRENT_USER_KEY);

            if (string.IsNullOrEmpty(userID))
            {
                CreateUser();
            }
            else
            {
                m_profile = new LocalUserProfile(userID);
            }

            successCallback(true);
        }

        /// <summary>
        /// Creates a new user with the default name and makes it the current one.
        /// The previous users' profiles and scores stay.
        /// </summary>
        public void NewUser(Action<bool> successCallback)
        {
            CreateUser();
            successCallback(true);
        }

        public IUserProfile GetProfile(string userID)
        {
            if (m_profile != null && m_profile.ID == userID)
            {
                return m_profile;
            }

            return new LocalUserProfile(userID);
        }

        public IUserProfile GetProfile()
        {
            return m_profile;
        }

        public void LoadProfile(Action<ILocalUserProfile> success)
        {
            success(m_profile);
        }

        public void LoadProfile(string userID, Action<IUserProfile> success)
        {
            success(GetProfile(userID));
        }

        public void LoadProfiles(string[] userID, Action<IUserProfile[]> success)
        {
            IUserProfile[] profiles = new IUserProfile[userID.Length];
            for (int i = 0; i < userID.Length; ++i)
            {
                profiles[i] = GetProfile(userID[i]);
            }

            success(profiles);
        }

        public void UpdateProfile(string userName, Action<bool> successCallback)
        {
            m_profile.Name = userName;
            PlayerPrefs.Save();

            successCallback(true);
        }

        /// <summary>
        /// Nobody else sees a local user: there is no online state to show.
        /// </summary>
        public void UpdateProfile(UserOnlineState userState, Action<bool> successCallback)
        {
            successCallback(false);
        }

        /// <summary>
        /// Local profiles have no avatar.
        /// </summary>
        public void UpdateProfile(Texture2D avatar, Action<bool> successCallback)
        {
            successCallback(false);
        }

        public void UpdateProfileMetaData(string key, string value, Action<bool> successCallback)
        {
            m_profile.SetMetaData(key, value);
            PlayerPrefs.Save();

            successCallback(true);
        }

        private void CreateUser()
        {
            int userCount = PlayerPrefs.GetInt(USER_COUNT_KEY) + 1;
            string userID = USER_ID_PREFIX + userCount.ToString(CultureInfo.InvariantCulture);

            PlayerPrefs.SetInt(USER_COUNT_KEY, userCount);
            PlayerPrefs.SetString(CURRENT_USER_KEY, userID);
            PlayerPrefs.Save();

            m_profile = new LocalUserProfile(userID);
        }

        #endregion Profiles

        #region Leaderboards

        /// <summary>
        /// Returns the leaderboard sorted as it was last updated, null if it has no scores yet.
        /// </summary>
        public ILeaderboard GetLeaderboard(string leaderboardID, ScoreFilter filter)
        {
            string sortingKey = LEADERBOARD_KEY_PREFIX + leaderboardID + SORTING_KEY_SUFFIX;
            if (!PlayerPrefs.HasKey(sortingKey))
            {
                return null;
            }

            return BuildLeaderboard(leaderboardID, (LeaderboardSorting)PlayerPrefs.GetInt(sortingKey), filter);
        }

        /// <summary>
        /// Answers with the scores the filter keeps, best first as the sorting defines, ranked from 1.
        /// </summary>
        public void LoadLeaderboard(string leaderboardID, LeaderboardSorting sorting, ScoreFilter filter, Action<ILeaderboard> successCallback)
        {
            successCallback(BuildLeaderboard(leaderboardID, sorting, filter));
        }

        /// <summary>
        /// Keeps one score per user: the current user's score is replaced, and its date renewed,
        /// only if the new one is better as the sorting defines.
        /// </summary>
        public void UpdateLeaderboard(string leaderboardID, long score, LeaderboardSorting sorting, Action<bool> successCallback)
        {
            List<LocalScore> scores = ReadScores(leaderboardID);

            LocalScore ownScore = scores.Find(s => s.UserID == m_profile.ID);
            if (ownScore == null)
            {
                scores.Add(new LocalScore(m_profile.ID, score, DateTime.Now));
            }
            else if (IsBetter(score, ownScore.Value, sorting))
            {
                ownScore.Value = score;
                ownScore.Timestamp = DateTime.Now;
            }

            WriteScores(leaderboardID, scores);
            PlayerPrefs.SetInt(LEADERBOARD_KEY_PREFIX + leaderboardID + SORTING_KEY_SUFFIX, (int)sorting);
            PlayerPrefs.Save();

            successCallback(true);
        }

        /// <summary>
        /// The local platform defines no achievements.
        /// </summary>
        public void LoadAvailableAchievements(Action<IAchievement[]> successCallback)
        {
            successCallback(new IAchievement[0]);
        }

        private ILeaderboard BuildLeaderboard(string leaderboardID, LeaderboardSorting sorting, ScoreFilter filter)
        {
            DateTime today = DateTime.Now.Date;

            List<LocalScore> scores = ReadScores(leaderboardID);
            scores.RemoveAll(s => !ScoreFiltering.Keeps(s, filter, m_profile.ID, today));
            scores.Sort((a, b) => Compare(a, b, sorting));

            IScore[] rankedScores = new IScore[scores.Count];
            for (int i = 0; i < scores.Count; ++i)
            {
                scores[i].Rank = i + 1;
                rankedScores[i] = scores[i];
            }

            return new LocalLeaderboard(leaderboardID, sorting, rankedScores);
        }

        private static bool IsBetter(long score, long other, LeaderboardSorting sorting)
        {
            return sorting == LeaderboardSorting.LowerIsBetter ? score < other : score > other;
        }

        /// <summary>
        /// Better scores first; of equal scores, the one set first.
        /// </summary>
        private static int Compare(LocalScore a, LocalScore b, LeaderboardSorting sorting)
        {
            int result = sorting == LeaderboardSorting.LowerIsBetter ? a.Value.CompareTo(b.Value) : b.Value.CompareTo(a.Value);

            if (result == 0)
            {
                result = a.Timestamp.CompareTo(b.Timestamp);
            }

            if (result == 0)
            {
                result = string.CompareOrdinal(a.UserID, b.UserID);
            }

            return result;
        }

        /// <summary>
        /// A leaderboard is stored as one string: an entry a line, "userID;value;ticks".
        /// </summary>
        private static List<LocalScore> ReadScores(string leaderboardID)
        {
            List<LocalScore> scores = new List<LocalScore>();

            string data = PlayerPrefs.GetString(LEADERBOARD_KEY_PREFIX + leaderboardID);
            if (string.IsNullOrEmpty(data))
            {
                return scores;
            }

            string[] entries = data.Split(ENTRY_SEPARATOR);
            for (int i = 0; i < entries.Length; ++i)
            {
                string[] fields = entries[i].Split(FIELD_SEPARATOR);
                long value = long.Parse(fields[1], CultureInfo.InvariantCulture);
                long ticks = long.Parse(fields[2], CultureInfo.InvariantCulture);

                scores.Add(new LocalScore(fields[0], value, new DateTime(ticks, DateTimeKind.Local)));
            }

            return scores;
        }

        private static void WriteScores(string leaderboardID, List<LocalScore> scores)
        {
            StringBuilder data = new StringBuilder();

            for (int i = 0; i < scores.Count; ++i)
            {
                if (i > 0)
                {
                    data.Append(ENTRY_SEPARATOR);
                }

                data.Append(scores[i].UserID).Append(FIELD_SEPARATOR)
                    .Append(scores[i].Value.ToString(CultureInfo.InvariantCulture)).Append(FIELD_SEPARATOR)
                    .Append(scores[i].Timestamp.Ticks.ToString(CultureInfo.InvariantCulture));
            }

            PlayerPrefs.SetString(LEADERBOARD_KEY_PREFIX + leaderboardID, data.ToString());
        }

        #endregion Leaderboards
    }
}
