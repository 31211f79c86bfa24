/*
 * Builds the finish-screen label: a gold banner for the best category reached, the run time in
 * minutes and seconds, then the daily and all-time rank lines. SetTime sends three asynchronous
 * rank queries to HighscoreManager.CurrentRun. Each callback stores its rank and rebuilds the
 * whole label from all stored ranks. The label therefore updates as each answer arrives. Once
 * SetActive has run, OnReset no longer clears the text.
 */
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.Social;
using System;
using System.Text;
using TMPro;
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    [RequireComponent(typeof(TextMeshPro))]
    public class FinishDisplay : MonoBehaviour, ISceneTimeDisplay
    {
        #region Member variables

        /// <summary>
        /// The banners use TextMeshPro rich-text colour tags and end in a newline, so the time
        /// starts on its own line; the personal prefix is empty and adds nothing visible.
        /// </summary>
        private const string NEW_BEST_ALLTIME_PREFIX = "<#ECAF50FF>new alltime best</color>\n";
        private const string NEW_BEST_DAILY_PREFIX = "<#ECAF50FF>new daily best</color>\n";
        private const string NEW_BEST_PERSONAL_PREFIX = "";
        private const string ALLTIME_RANK_PREFIX = "alltime rank: ";
        private const string DAILY_RANK_PREFIX = "daily rank: ";

        private TextMeshPro m_textMesh;
        private bool m_active;

        // rankings time
        private long m_allTimeRank = -1;
        /// <summary>
        /// Each rank stays -1 until its callback arrives; any value of 0 or below prints the rank
        /// label without a number.
        /// </summary>
        private long m_dailyRank = -1;
        private long m_personalRank = -1;
        #endregion Member variables

        #region Monobehaviour

        private void OnEnable()
        {
            m_textMesh = GetComponent<TextMeshPro>();
        }

        #endregion Monobehaviour

        #region Public methods

        /// <summary>
        /// Nothing in this class resets m_active, so after SetActive this method leaves the text as
        /// it is.
        /// </summary>
        public void OnReset()
        {
            if (!m_active && m_textMesh != null)
            {
                m_textMesh.text = String.Empty;
            }
        }

        public void SetActive()
        {
            m_active = true;
        }

        /// <summary>
        /// The all-time rank comes from the query that combines the daily, all-time and personal
        /// filters; the other two queries ask for one filter each.
        /// </summary>
        public void SetTime()
        {
            HighscoreManager.CurrentRun.GetRouteRank(ScoreFilter.DailyRouteViaAchievement | ScoreFilter.AllTimeRouteViaAchievement | ScoreFilter.RoutePersonal, (rank) =>
             {
                 m_allTimeRank = rank;
                 OnLeaderboardUpdateSetTime();
             });
            HighscoreManager.CurrentRun.GetRouteRank(ScoreFilter.RouteDaily, (rank) =>
            {
                m_dailyRank = rank;
                OnLeaderboardUpdateSetTime();
            });
            HighscoreManager.CurrentRun.GetRouteRank(ScoreFilter.RoutePersonal, (rank) =>
            {
                m_personalRank = rank;
                OnLeaderboardUpdateSetTime();
            });
        }

        private void OnLeaderboardUpdateSetTime()
        {
            // show time in minutes : seconds
            float routeTime = HighscoreManager.CurrentRun.GetCurrentRunRouteTime();

            // Rounds to whole seconds before splitting, so 125.6 s becomes 126, giving minutes 2
            // and seconds 6.
            int seconds = Mathf.RoundToInt(routeTime);
            int minutes = Mathf.FloorToInt(seconds / 60f);
            seconds -= minutes * 60;

            StringBuilder text = new StringBuilder();

            Scoring.BesttimeCategory highestCat = Scoring.BesttimeCategory.None;

            // Only the highest category is announced: an all-time rank of 1 beats a daily 1, which
            // beats a personal 1.
            if (m_allTimeRank == 1)
            {
                highestCat = Scoring.BesttimeCategory.AllTime;
            }
            else if (m_dailyRank == 1)
            {
                highestCat = Scoring.BesttimeCategory.Daily;
            }
            else if (m_personalRank == 1)
            {
                highestCat = Scoring.BesttimeCategory.Personal;
            }

            switch (highestCat)
            {
                case Scoring.BesttimeCategory.None:
                    break;

                case Scoring.BesttimeCategory.Personal:
                    {
                        text.Append(NEW_BEST_PERSONAL_PREFIX);
                    }
                    break;

                case Scoring.BesttimeCategory.Daily:
                    {
                        text.Append(NEW_BEST_DAILY_PREFIX);
                    }
                    break;

                case Scoring.BesttimeCategory.AllTime:
                    {
                        text.Append(NEW_BEST_ALLTIME_PREFIX);
                    }
                    break;
            }

            text.Append(Conversion.Int2String(minutes, 2, 5)).Append(":").Append(Conversion.Int2String(seconds, 2, 2));

            // An unknown rank still prints its label, so the label always has the same number of
            // lines.
            if (m_dailyRank > 0)
            {
                text.Append("\n").Append(DAILY_RANK_PREFIX).Append(m_dailyRank.ToString());
            }
            else
            {
                text.Append("\n").Append(DAILY_RANK_PREFIX);
            }

            if (m_allTimeRank > 0)
            {
                text.Append("\n").Append(ALLTIME_RANK_PREFIX).Append(m_allTimeRank.ToString());
            }
            else
            {
                text.Append("\n").Append(ALLTIME_RANK_PREFIX);
            }

            m_textMesh.text = text.ToString();
        }

        #endregion Public methods
    }
}
