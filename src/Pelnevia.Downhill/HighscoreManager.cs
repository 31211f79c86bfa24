/*
 * Wraps the platform leaderboards for routes and their sections: every query builds a leaderboard
 * ID with EncodeLeaderboardID, asks SocialManager.AllPlatforms to load that board sorted
 * lower-is-better, and hands a derived result to the caller's callback. The overload families for
 * rank, count and scores fill in ScoreFilter.All and a null section, meaning the whole-route
 * board, before reaching their four-argument forms. StartRun keeps one RouteRun on the singleton
 * and requests a board for each section plus one for the route, which reach the run through its
 * callbacks.
 */
using Pelnevia.Downhill.Scoring;
using Pelnevia.Framework.Social;
using System;
using UnityEngine;

namespace Pelnevia.Downhill
{
    public class HighscoreManager : Managers.Manager<HighscoreManager>
    {
        public const float UNSET_TIME = 999999.0f;

        public static void IncreaseCrashCounter()
        {

        }

        public static void OnFinishedRoute(Route route)
        {

        }

        protected override void Initialize()
        {

        }

        RouteRun m_routeRun;

        /// <summary>
        /// Stored on the singleton instance, so every static caller shares one run; only this class
        /// can replace it.
        /// </summary>
        public static RouteRun CurrentRun
        {
            get { return Instance.m_routeRun; }
            private set { Instance.m_routeRun = value; }
        }

        /// <summary>
        /// Any existing run is finished and then reused, with InitializeNewRun resetting it; a new
        /// RouteRun is created only when none exists yet.
        /// </summary>
        public static void StartRun(string routeName)
        {
            if (CurrentRun != null)
            {
                EndRun();
            }
            else
            {
                CurrentRun = new RouteRun();
            }

            string[] sections = RouteManager.GetRoute(routeName).GetSectionNames(false);
            // The run is set up before any load is requested, so each callback finds it already
            // holding this route and its section list.
            CurrentRun.InitializeNewRun(routeName, sections);
            for (int i = 0; i < sections.Length; ++i)
            {
                // One request per section, each bound to the run's SetLeaderboard; sections
                // ["Top", "Gate"] on route "Ridge" ask for "Ridge_Top" and "Ridge_Gate".
                SocialManager.AllPlatforms.LoadLeaderboard(EncodeLeaderboardID(routeName, sections[i]), LeaderboardSorting.LowerIsBetter, ScoreFilter.All, CurrentRun.SetLeaderboard);
            }

            // A null section yields the whole-route ID, for example "Ridge_route", delivered to
            // SetRouteLeaderboard.
            SocialManager.AllPlatforms.LoadLeaderboard(EncodeLeaderboardID(routeName, null), LeaderboardSorting.LowerIsBetter, ScoreFilter.All, CurrentRun.SetRouteLeaderboard);
        }

        /// <summary>
        /// Needs StartRun to have created a run first, since the stored run is dereferenced without
        /// a null check.
        /// </summary>
        public static void EndRun()
        {
            Instance.m_routeRun.Finish();
        }

        public static void GetRank(string routeName, Action<int> rankCallback)
        {
            GetRank(routeName, ScoreFilter.All, rankCallback);
        }

        public static void GetRank(string routeName, ScoreFilter filter, Action<int> rankCallback)
        {
            GetRank(routeName, null, filter, rankCallback);
        }

        public static void GetRank(string routeName, string sectionName, Action<int> rankCallback)
        {
            GetRank(routeName, sectionName, ScoreFilter.All, rankCallback);
        }

        public static void GetRank(string routeName, string sectionName, ScoreFilter filter, Action<int> rankCallback)
        {
            SocialManager.AllPlatforms.LoadLeaderboard(
                EncodeLeaderboardID(routeName, sectionName),
                LeaderboardSorting.LowerIsBetter,
                filter,
                (ILeaderboard leaderboard) => { rankCallback(GetRankFromLeaderboard(leaderboard)); });
        }

        /// <summary>
        /// The rank is the zero-based position of the current profile's entry in the loaded Scores
        /// array, found by matching UserID; if the profile sits at Scores[2] the rank is 2. A
        /// missing board, missing scores or no matching entry gives -1.
        /// </summary>
        static int GetRankFromLeaderboard(ILeaderboard leaderboard)
        {
            if (leaderboard == null || leaderboard.Scores == null)
                return -1;

            string profileID = SocialManager.AllPlatforms.GetProfile().ID;

            for (int i = 0; i < leaderboard.Scores.Length; ++i)
            {
                if (leaderboard.Scores[i].UserID == profileID)
                    return i;
            }

            return -1;
        }

        public static void GetScoreCount(string routeName, Action<int> countCallback)
        {
            GetScoreCount(routeName, ScoreFilter.All, countCallback);
        }

        public static void GetScoreCount(string routeName, ScoreFilter filter, Action<int> countCallback)
        {
            GetScoreCount(routeName, null, filter, countCallback);
        }

        public static void GetScoreCount(string routeName, string sectionName, Action<int> countCallback)
        {
            GetScoreCount(routeName, sectionName, ScoreFilter.All, countCallback);
        }

        public static void GetScoreCount(string routeName, string sectionName, ScoreFilter filter, Action<int> countCallback)
        {
            SocialManager.AllPlatforms.LoadLeaderboard(
            EncodeLeaderboardID(routeName, sectionName),
            LeaderboardSorting.LowerIsBetter,
            filter,
            (ILeaderboard leaderboard) =>
            {
                if (leaderboard == null || leaderboard.Scores == null)
                {
                    countCallback(0);
                    return;
                }

                // The loaded scores are filtered again with the same filter, and the callback
                // receives the size of that filtered list rather than the raw array length.
                int scoreCount = ScoreFiltering.FilterScores<IScore>(leaderboard.Scores, filter, SocialManager.AllPlatforms).Count;
                countCallback(scoreCount);
            });
        }

        public static void GetScores(string routeName, int startIndex, int count, Action<ILeaderboard, IScore[]> scoreCallback)
        {
            GetScores(routeName, startIndex, count, ScoreFilter.All, scoreCallback);
        }

        public static void GetScores(string routeName, int startIndex, int count, ScoreFilter filter, Action<ILeaderboard, IScore[]> scoreCallback)
        {
            GetScores(routeName, null, startIndex, count, filter, scoreCallback);
        }

        public static void GetScores(string routeName, string sectionName, int startIndex, int count, Action<ILeaderboard, IScore[]> scoreCallback)
        {
            GetScores(routeName, sectionName, startIndex, count, ScoreFilter.All, scoreCallback);
        }

        public static void GetScores(string routeName, string sectionName, int startIndex, int count, ScoreFilter filter, Action<ILeaderboard, IScore[]> scoreCallback)
        {
            SocialManager.AllPlatforms.LoadLeaderboard(
            EncodeLeaderboardID(routeName, sectionName),
            LeaderboardSorting.LowerIsBetter,
            filter,
            (ILeaderboard leaderboard) =>
            {
                // The callback always fires: when the board or its scores are missing it gets an
                // empty array, together with the board, which may itself be null.
                if (leaderboard == null || leaderboard.Scores == null)
                {
                    scoreCallback(leaderboard, new IScore[0]);
                    return;
                }

                // The start index is clamped into 0..Length and the count into 0..(Length -
                // start). With 10 scores, start 8 and count 5 copy entries 8 and 9; start -3
                // begins at 0; start 15 copies nothing.
                int si = Mathf.Max(0, Mathf.Min(startIndex, leaderboard.Scores.Length));
                int c = Mathf.Clamp(count, 0, leaderboard.Scores.Length - si);
                IScore[] outputScores = new IScore[c];
                Array.Copy(leaderboard.Scores, si, outputScores, 0, c);

                scoreCallback(leaderboard, outputScores);
            });
        }

        /// <summary>
        /// A null or empty section selects the "_route" suffix; otherwise route and section are
        /// joined with an underscore.
        /// </summary>
        public static string EncodeLeaderboardID(string routeName, string sectionName)
        {
            if (string.IsNullOrEmpty(sectionName))
            {
                return routeName + "_route";
            }
            else
            {
                return routeName + "_" + sectionName;
            }
        }
    }
}
