/*
 * Tracks one run over a route made of named sections. Each section maps to an index through its
 * encoded leaderboard ID, and per-index lists hold the section leaderboard, the existing personal,
 * daily and all-time best scores, and this run's best score. InitializeNewRun must come first to
 * set up those lists. Leaderboards arrive later through SetLeaderboard and SetRouteLeaderboard,
 * and best-time queries for a section whose leaderboard is missing wait for a later SetLeaderboard
 * call. SubmitTimeForSection keeps and uploads improved section scores, and Finish uploads
 * personal improvements and the summed route score, then reloads the route leaderboard. Scores are
 * integer milliseconds from ScoreConverter, and lower is better.
 */
using System;
using Pelnevia.Downhill.UI;
using Pelnevia.Framework;
using Pelnevia.Framework.Social;
using System.Collections.Generic;

namespace Pelnevia.Downhill.Scoring
{
    public class RouteRun
    {
        bool m_active;

        string m_routeName;

        /// <summary>
        /// Maps an encoded leaderboard ID to its section index. GetSectionIndex reads it and
        /// returns -1 for an ID it does not contain.
        /// </summary>
        Dictionary<string, int> m_sectionLeaderboardIDs;
        List<ILeaderboard> m_leaderboards;
        ILeaderboard m_routeLeaderboard;

        /// <summary>
        /// These lists are indexed like m_sectionLeaderboardIDs. InitializeLists overwrites them
        /// but never shortens them, so they can keep entries past the current section count.
        /// </summary>
        List<long> m_existingPersonalHighscore;
        List<long> m_existingDailyHighscore;
        List<long> m_existingAllTimeHighscore;

        long m_existingPersonalRouteHighscore;
        long m_existingDailyRouteHighscore;
        long m_existingAllTimeRouteHighscore;

        /// <summary>
        /// Holds this run's best score per section. It is cleared and refilled with the unset
        /// score, so its length equals the section count.
        /// </summary>
        List<long> m_currentRunHighscore;

        /// <summary>
        /// The index and raw time of the latest SubmitTimeForSection, read by the last-passed rank
        /// and time getters. The index stays -1 until a section is submitted.
        /// </summary>
        int m_lastPassedSection = -1;
        float m_lastPassedSectionTime = HighscoreManager.UNSET_TIME;

        /// <summary>
        /// A multicast action holding deferred GetBestTimeForSection requests whose section
        /// leaderboard had not arrived.
        /// </summary>
        Action m_setLeaderboardCallback;
        /// <summary>
        /// Non-null while a route leaderboard reload is in flight. Further callers are chained onto
        /// it instead of starting a second load.
        /// </summary>
        Action<bool> m_finishCallback;

        public RouteRun()
        {
            m_sectionLeaderboardIDs = new Dictionary<string, int>();
            m_leaderboards = new List<ILeaderboard>();
            m_existingAllTimeHighscore = new List<long> ();
            m_existingDailyHighscore = new List<long> ();
            m_existingPersonalHighscore = new List<long> ();
            m_currentRunHighscore = new List<long> ();
        }
         
        /// <summary>
        /// The route name is set first because InitializeLists encodes every leaderboard ID from
        /// it.
        /// </summary>
        public void InitializeNewRun(string routeName, string[] sections)
        {
            m_routeName = routeName;
            InitializeLists(sections);
        }

        void InitializeLists(string[] sections)
        {
            int sectionCount = sections.Length;

            // Clearing these three lists and then adding keeps them exactly section-count long. A
            // repeated encoded ID in sections makes Add throw.
            m_sectionLeaderboardIDs.Clear();
            m_leaderboards.Clear();
            m_currentRunHighscore.Clear();

            // Every slot starts at the converted unset time, the same starting value GetBesttime
            // uses.
            long defaultTime = ScoreConverter.Time2Highscore(HighscoreManager.UNSET_TIME);

            for (int i = 0; i < sectionCount; ++i)
            {
                m_sectionLeaderboardIDs.Add(HighscoreManager.EncodeLeaderboardID(m_routeName, sections[i]), i);
                
                // The existing-score lists are reused: they grow when too short and are
                // overwritten otherwise.
                if(m_existingAllTimeHighscore.Count <= i)
                {
                    m_existingAllTimeHighscore.Add(defaultTime);
                }
                else
                {
                    m_existingAllTimeHighscore[i] = defaultTime;
                }

                if(m_existingDailyHighscore.Count <= i)
                {
                    m_existingDailyHighscore.Add(defaultTime);
                }
                else
                {
                    m_existingDailyHighscore[i] = defaultTime;
                }

                if(m_existingPersonalHighscore.Count <= i)
                {
                    m_existingPersonalHighscore.Add(defaultTime);
                }
                else
                {
                    m_existingPersonalHighscore[i] = defaultTime;
                }

                if(m_currentRunHighscore.Count <= i)
                {
                    m_currentRunHighscore.Add(defaultTime);
                }
                else
                {
                    m_currentRunHighscore[i] = defaultTime;
                }

                if(m_leaderboards.Count <= i)
                {
                    m_leaderboards.Add(null);
                }
                else
                {
                    m_leaderboards[i] = null;
                }
            }
        }

        public void SetLeaderboard(ILeaderboard leaderboard)
        {
            // A leaderboard without scores is ignored completely, so the section stays empty and
            // deferred requests keep waiting.
            if (leaderboard == null || leaderboard.Scores == null)
            {
                return;
            }

            // The ID must belong to one of the current route's sections, or the dictionary indexer
            // throws KeyNotFoundException.
            int sectionIndex = m_sectionLeaderboardIDs[leaderboard.ID];
            m_leaderboards[sectionIndex] = leaderboard;

            m_existingPersonalHighscore[sectionIndex] = GetPersonalBesttime(leaderboard.Scores);
            m_existingDailyHighscore[sectionIndex] = GetDailyBesttime(leaderboard.Scores);
            m_existingAllTimeHighscore[sectionIndex] = GetAlltimeBesttime(leaderboard.Scores);

            if(m_setLeaderboardCallback != null)
            {
                // Callbacks still waiting for another section register again
                Action setLeaderboardCallback = m_setLeaderboardCallback;
                // The field is cleared before invoking, so a request whose section is still
                // missing adds itself to a fresh field instead of the delegate being run.
                m_setLeaderboardCallback = null;
                setLeaderboardCallback();
            }

            m_active = true;
        }

        public void SetRouteLeaderboard(ILeaderboard leaderboard)
        {
            // The leaderboard is stored even when it is null or has no scores, so Finish and
            // GetRouteRank can see that none is usable. The route best fields change only when
            // scores exist.
            m_routeLeaderboard = leaderboard;
            if (leaderboard == null || leaderboard.Scores == null)
            {
                return;
            }

            m_existingAllTimeRouteHighscore = GetAlltimeBesttime(leaderboard.Scores);
            m_existingDailyRouteHighscore = GetDailyBesttime(leaderboard.Scores);
            m_existingPersonalRouteHighscore = GetPersonalBesttime(leaderboard.Scores);
        }

        void ReloadRouteLeaderboard(Action<bool> successCallback)
        {
            // Ensure only one leaderboard reload at a time
            if(m_finishCallback == null)
            {
                m_finishCallback = successCallback;
                // Loads all scores for the route. On success the route bests are refreshed. Every
                // chained callback gets the result, and the field is then cleared so a later
                // reload can start.
                SocialManager.AllPlatforms.LoadLeaderboard(m_routeLeaderboard.ID, LeaderboardSorting.LowerIsBetter, ScoreFilter.All, (leaderboardResult) =>
                {
                    bool success = leaderboardResult != null && leaderboardResult.Scores != null;
                    if (success)
                    {
                        SetRouteLeaderboard(leaderboardResult);
                    }
                    m_finishCallback(success);
                    m_finishCallback = null;
                });
            }
            else
            {
                // A reload is already running, so this caller is chained to receive the same
                // result.
                m_finishCallback += successCallback;
            }
        }

        long GetAlltimeBesttime(IScore[] score)
        {
            return GetBesttime(score, s =>
            {
                return true;
            });
        }

        long GetDailyBesttime(IScore[] score)
        {
            // Uses the local date at call time. A score counts as daily when its timestamp's date
            // equals it.
            var today = DateTime.Now.Date;

            return GetBesttime(score, s =>
            {
                if (s.Timestamp.Date == today)
                    return true;
                else
                    return false;
            });
        }

        long GetPersonalBesttime(IScore[] score)
        {
            // Keeps only scores whose user ID matches the current profile.
            var ownID = SocialManager.AllPlatforms.GetProfile().ID;

            return GetBesttime(score, s =>
            {
                if (s.UserID == ownID)
                    return true;
                else
                    return false;
            });
        }

        /// <summary>
        /// Scans for the lowest value that passes the filter, starting from the unset score. For
        /// example, values 5200, 4800 and 5000, with the filter passing only the first and third,
        /// give 5000, assuming all are below the unset score. If no score passes, the unset score
        /// is returned.
        /// </summary>
        long GetBesttime(IScore[] score, Func<IScore, bool> filter)
        {
            long besttime = ScoreConverter.Time2Highscore(HighscoreManager.UNSET_TIME);

            for (int i = 0; i < score.Length; ++i)
            {
                if (score[i].Value < besttime && filter(score[i]))
                {
                    besttime = score[i].Value;
                }
            }

            return besttime;
        }

        public void Finish()
        {
            // The route score is the sum of this run's section scores, unsubmitted sections
            // included at the unset value.
            long routeScore = 0;

            for(int i = 0; i < m_leaderboards.Count; ++i)
            {
                routeScore += m_currentRunHighscore[i];
                // Uploads only where this run beats the stored personal best and the section
                // leaderboard has arrived.
                if (m_existingPersonalHighscore[i] > m_currentRunHighscore[i] && m_leaderboards[i] != null)
                {
                    SocialManager.AllPlatforms.UpdateLeaderboard(m_leaderboards[i].ID, m_currentRunHighscore[i], LeaderboardSorting.LowerIsBetter, (success) =>
                    {
                    });
                }
            }

            // A better personal route score is uploaded and the route leaderboard is then
            // reloaded. Otherwise it is only reloaded, so the route bests are refreshed either way
            // when a route leaderboard exists.
            if(m_existingPersonalRouteHighscore > routeScore)
            {
                if(m_routeLeaderboard != null)
                {
                    SocialManager.AllPlatforms.UpdateLeaderboard(m_routeLeaderboard.ID, routeScore, LeaderboardSorting.LowerIsBetter, (success) =>
                    {
                        ReloadRouteLeaderboard((successUpdate) =>
                        {
                        });
                    });
                }
            }
            else
            {
                if(m_routeLeaderboard != null)
                {
                    ReloadRouteLeaderboard((success) =>
                    {
                    });
                }
            }

            m_active = false;
        }

        public void Cancel()
        {
            // An empty section list clears the ID map, the leaderboards and the current scores.
            // The existing-score lists are left untouched.
            InitializeLists(new string[] { });
            m_active = false;
        }

        public void SubmitTimeForSection(string sectionName, float time)
        {
            string leaderboardID = HighscoreManager.EncodeLeaderboardID(m_routeName, sectionName);
            int sectionIndex = GetSectionIndex(leaderboardID);

            if(sectionIndex < 0)
            {
                throw new ArgumentException("SubmitTimeForSection() failed with invalid sectionName: "+sectionName);
            }

            // Seconds become milliseconds rounded up. For example, 12.3401 s gives 12341.
            int highscore = ScoreConverter.Time2Highscore(time);

            // Only a score below this run's best for the section is kept and uploaded; a slower
            // time is just logged. The last-passed fields are updated in both cases.
            if ( m_currentRunHighscore[sectionIndex] > highscore)
            {
                m_currentRunHighscore[sectionIndex] = highscore;

                SocialManager.AllPlatforms.UpdateLeaderboard(leaderboardID, highscore, LeaderboardSorting.LowerIsBetter, (success) =>
                {
                    return;
                });

                Framework.Console.LogDebug("New highscore time for section {0}: {1}", sectionName, time);
            }
            else
            {
                Framework.Console.LogDebug("Time lower than previous highscore for section {0}", sectionName);
            }

            m_lastPassedSection = sectionIndex;
            m_lastPassedSectionTime = time;
        }

        public long GetLastPassedSectionRank()
        {
            return GetLastPassedSectionRank(ScoreFilter.All);
        }

        public long GetLastPassedSectionRank(ScoreFilter filter)
        {
            return GetSectionRank(m_lastPassedSection, m_lastPassedSectionTime, filter);
        }

        public float GetLastPassedSectionTime()
        {
            return m_lastPassedSectionTime;
        }

        /// <summary>
        /// Throws for a section not on this route. An unsubmitted section returns the unset score
        /// converted back to seconds.
        /// </summary>
        public float GetCurrentRunSectionTime(string sectionName)
        {
            string leaderboardID = HighscoreManager.EncodeLeaderboardID(m_routeName, sectionName);
            int sectionIndex = GetSectionIndex(leaderboardID);

            if (sectionIndex < 0)
            {
                throw new ArgumentException("GetCurrentRunSectionTime() failed with invalid sectionName: " + sectionName);
            }

            return ScoreConverter.Highscore2Time(m_currentRunHighscore[sectionIndex]);
        }

        public long GetCurrentRunRouteScore()
        {
            long score = 0;
            for (int i = 0; i < m_currentRunHighscore.Count; ++i)
            {
                score += m_currentRunHighscore[i];
            }

            return score;
        }

        public float GetCurrentRunRouteTime()
        {
            return ScoreConverter.Highscore2Time(GetCurrentRunRouteScore());
        }

        public long GetSectionRank(string trackName)
        {
            return GetSectionRank(trackName, -1, ScoreFilter.All);
        }

        public long GetSectionRank(string trackName, float besttime)
        {
            return GetSectionRank(trackName, besttime, ScoreFilter.All);
        }

        public long GetSectionRank(string trackName, ScoreFilter filter)
        {
            return GetSectionRank(trackName, -1, filter);
        }

        public long GetSectionRank(string sectionName, float besttime, ScoreFilter filter)
        {
            string leaderboardID = HighscoreManager.EncodeLeaderboardID(m_routeName, sectionName);
            return GetSectionRank(GetSectionIndex(leaderboardID), besttime, filter);
        }

        long GetSectionRank(int sectionIndex, float besttime, ScoreFilter filter)
        {
            // Returns -1 for an unknown section, a section whose leaderboard has not arrived, or a
            // leaderboard without scores. This includes the last-passed query before any submit,
            // whose index is still -1.
            if (sectionIndex < 0 || m_leaderboards == null || sectionIndex >= m_leaderboards.Count || m_leaderboards[sectionIndex] == null || m_leaderboards[sectionIndex].Scores == null)
            {
                Framework.Console.LogError("GetSectionRank -> something is null!");
                return -1;
            }

            var scores = Framework.Social.ScoreFiltering.FilterScores(m_leaderboards[sectionIndex].Scores, filter, SocialManager.AllPlatforms);

            // A negative besttime means this run's stored score is used; otherwise the given time
            // is converted.
            long totalTime = besttime < 0.0f ? m_currentRunHighscore[sectionIndex] : ScoreConverter.Time2Highscore(besttime);
            string userId = SocialManager.AllPlatforms.GetProfile().ID;

            // The rank is that of the first other player's score that is worse than ours, which is
            // the place we would take; the player's own entries are skipped. With no worse score
            // we rank after all filtered scores. For example, 40000 at rank 1 and 42000 at rank 2,
            // against 41000, gives 2.
            for (int i = 0; i < scores.Count; ++i)
            {
                if (scores[i].Value > totalTime && scores[i].UserID != userId)
                {
                    return scores[i].Rank;
                }
            }
            return scores.Count + 1;
        }

        public void GetRouteRank(Action<long> rankCallback)
        {
            GetRouteRank(ScoreFilter.All, rankCallback);
        }

        public void GetRouteRank(ScoreFilter filter, Action<long> rankCallback)
        {
            // Without a route leaderboard the callback gets 0 at once, unlike the -1 a failed load
            // yields.
            if (m_routeLeaderboard == null)
            {
                rankCallback(0);
                return;
            }

            // Loads the leaderboard again with the requested filter instead of using the cached
            // one. The rank reaches the callback when the load completes.
            SocialManager.AllPlatforms.LoadLeaderboard(m_routeLeaderboard.ID, LeaderboardSorting.LowerIsBetter, filter, leaderboard =>
            {   
                var rank = OnGetRankFilteredLeaderboardLoaded(leaderboard);
                rankCallback(rank);
            });
        }

        /// <summary>
        /// Walks the entries in order and compares each with this run's summed route score. For
        /// lower-is-better boards, either another player's worse score or the player's own entry
        /// that is not better gives the rank. For other sortings, the comparison against other
        /// players is reversed. With no match the rank is one past the last entry.
        /// </summary>
        long OnGetRankFilteredLeaderboardLoaded(ILeaderboard leaderboard)
        {
            long totalTime = GetCurrentRunRouteScore();

            if (leaderboard == null)
                return -1;

            string userId = SocialManager.AllPlatforms.GetProfile().ID;

            for (int i = 0; i < leaderboard.Scores.Length; ++i)
            {
                if (leaderboard.Sorting == LeaderboardSorting.LowerIsBetter)
                {
                    if (leaderboard.Scores[i].UserID != userId)
                    {
                        if (leaderboard.Scores[i].Value > totalTime && leaderboard.Scores[i].UserID != userId)
                        {
                            return leaderboard.Scores[i].Rank;
                        }
                    }
                    else if (leaderboard.Scores[i].Value >= totalTime)
                    {
                        return leaderboard.Scores[i].Rank;
                    }
                }
                else
                {
                    if (leaderboard.Scores[i].UserID != userId)
                    {
                        if (leaderboard.Scores[i].Value < totalTime)
                        {
                            return leaderboard.Scores[i].Rank;
                        }
                    }
                    else if (leaderboard.Scores[i].Value >= totalTime)
                    {
                        return leaderboard.Scores[i].Rank;
                    }
                }
                
            }
            return leaderboard.Scores.Length + 1;
        }


        public void GetBestTimeForSection(string sectionName, Action<float> besttimeCallback)
        {
            GetBestTimeForSection(sectionName, ScoreFilter.All, besttimeCallback);
        }

        public void GetBestTimeForSection(string sectionName, ScoreFilter filter, Action<float> besttimeCallback)
        {
            var leaderboardID = HighscoreManager.EncodeLeaderboardID(m_routeName, sectionName);
            GetBestTimeForSection(GetSectionIndex(leaderboardID), filter, besttimeCallback);
        }


        void GetBestTimeForSection(int sectionIndex, ScoreFilter filter, Action<float> besttimeCallback)
        {
            // An unknown section answers immediately with the unset time.
            if (sectionIndex < 0)
            {
                besttimeCallback(HighscoreManager.UNSET_TIME);
                return;
            }

            // The leaderboard has not arrived yet, so the request is queued and retried by the
            // next SetLeaderboard call. That call may queue it again if it was for another
            // section.
            if (m_leaderboards == null || m_leaderboards.Count <= sectionIndex || m_leaderboards[sectionIndex] == null)
            {
                m_setLeaderboardCallback += () =>
                {
                    GetBestTimeForSection(sectionIndex, filter, besttimeCallback);
                };
                return;
            }

            // Takes the best score after filtering and converts it from milliseconds back to
            // seconds. If no score matches, the unset time is returned.
            var score = Framework.Social.ScoreFiltering.BestFilteredScore(m_leaderboards[sectionIndex].Scores, filter, SocialManager.AllPlatforms);

            if (score != null)
            {
                besttimeCallback(ScoreConverter.Highscore2Time(score.Value));
            }
            else
            {
                besttimeCallback(HighscoreManager.UNSET_TIME);
            }
        }
        
        int GetSectionIndex(string leaderboardID)
        {
            if(m_sectionLeaderboardIDs.TryGetValue(leaderboardID, out int sectionIndex))
            {
                return sectionIndex;
            }

            return -1;
        }
    }
}
