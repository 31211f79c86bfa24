/*
 * Runs the leaderboard screen, which shows one page of scores for the current route or one of its
 * sections in a fixed pool of row objects cloned from a prototype. Showing the screen reads the
 * route from RouteManager. Each route or section change then asks HighscoreManager for a score
 * count, then the player's rank, then one page of scores, and each step starts from the previous
 * call's callback. The page defaults to the one holding the player's own rank; rows fade out
 * before a page loads and fade in one after another when it arrives. UI events come through
 * EventManager, with one listener set for browsing and a second set swapped in while the name and
 * email popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelnevia.Framework;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.UI.Components;
using Pelnevia.Framework.Sound;
using Pelnevia.Framework.EventSystem;
using System.Collections.Generic;
using Pelnevia.Downhill.UI.Screens.Helper;
using System;
using Pelnevia.Framework.Social;
using TMPro;
using Constants = Pelnevia.Framework.Constants;

namespace Pelnevia.Downhill.UI.Screens
{
    public class HighscoreScreen : ScreenBase
    {
        /// <summary>
        /// UpdateScoreFilter turns this mode into ScoreFilter flags; Alltime is the enum's default
        /// value and combines every flag.
        /// </summary>
        private enum FilterMode { Alltime, Daily }

        [SerializeField]
        int m_maxPerPage = 10;

        [SerializeField]
        float m_fadeInEntriesDuration = 0.25f;
        [SerializeField]
        float m_fadeOutEntriesDuration = 0.25f;
        [SerializeField]
        float m_fadeInEntriesInterval = 0.1f;

        [SerializeField]
        GameObject m_highscoreRowPrototype;
        [SerializeField]
        GameObject m_enterNameField;
        [SerializeField]
        TextMeshProUGUI m_pageDisplay;
        [SerializeField]
        TextMeshProUGUI m_sectionDisplay;
        [SerializeField]
        TextMeshProUGUI m_modeDisplay;

        [SerializeField]
        CanvasGroup m_nameInputGroup;
        [SerializeField]
        TMP_InputField m_nameInputField;
        [SerializeField]
        TMP_InputField m_emailInputField;
        [SerializeField]
        TextMeshProUGUI m_enterNamePopupRank;
        [SerializeField]
        TextMeshProUGUI m_errorMessageText;


        Animator m_animator;
        /// <summary>
        /// One entry per page slot; the index is the row's position on the current page.
        /// </summary>
        List<HighscoreEntry> m_highscoreEntries;

        int m_page;
        int m_pageCount;

        ScoreFilter m_scoreFilter = ScoreFilter.Daily | ScoreFilter.Weekly | ScoreFilter.Monthly | ScoreFilter.Yearly | ScoreFilter.Alltime;
        FilterMode m_filterMode;

        //routes
        int m_route;
        int m_routeCount;
        string m_routeName;

        //sections
        int m_section;
        int m_sectionCount;
        /// <summary>
        /// Slot 0 holds null and stands for the whole route; slots 1 to n hold the route's section
        /// names, so m_sectionCount is one more than the number of sections.
        /// </summary>
        string[] m_sectionNames;

        /// <summary>
        /// Zero-based position of the player in the current list, or negative when there is none;
        /// starts at -1 until the first rank answer arrives.
        /// </summary>
        int m_ownRank = -1;
        /// <summary>
        /// This is an instance field, so the automatic name popup in OnGetRank happens once for
        /// each screen instance.
        /// </summary>
        bool m_firstTimeOpened = true;

        protected override void OnInitialize()
        {
            m_animator = GetComponent<Animator>();
            CreateHighscoreRows();
        }

        void CreateHighscoreRows()
        {
            var highscoreRowParent = m_highscoreRowPrototype.transform.parent;
            m_highscoreEntries = new List<HighscoreEntry>(m_maxPerPage);
            for (int i = 0; i < m_maxPerPage; i++)
            {
                // Clones go under the prototype's parent so they share its layout; the prototype
                // is deactivated afterwards so that only the clones show.
                var highscoreEntryObj = Instantiate(m_highscoreRowPrototype, highscoreRowParent);
                highscoreEntryObj.SetActive(true);
                var highscoreEntryElement = highscoreEntryObj.GetComponent<HighscoreEntry>();
                m_highscoreEntries.Add(highscoreEntryElement);
            }
            m_highscoreRowPrototype.SetActive(false);
        }

        protected override float OnShow()
        {
            // Clearing the opposite trigger stops a FadeOut that is still pending from firing
            // after FadeIn.
            m_animator.ResetTrigger("FadeOut");
            m_animator.SetTrigger("FadeIn");

            AddAllDefaultListener();

            // Each show resets to the RouteManager's current route, the whole-route list (section
            // 0) and the first page before the request chain starts in UpdateRoute.
            m_routeCount = RouteManager.routeCount;
            m_route = RouteManager.currentRoute;
            m_section = 0;
            m_page = 0;

            m_errorMessageText.enabled = false;

            UpdateRoute();

            m_nameInputGroup.gameObject.SetActive(false);
            return 0.1f;
        }

        protected override float OnHide()
        {
            m_animator.ResetTrigger("FadeIn");
            m_animator.SetTrigger("FadeOut");

            RemoveAllDefaultListener();

            return 0.51f;
        }

        void AddAllDefaultListener()
        {
            // Every listener added here has a matching removal in RemoveAllDefaultListener, and
            // the two lists must stay in step or a handler keeps firing while the screen is
            // hidden.
            EventManager.AddListener(EventCollection.UI_BACK, HideScreen);
            EventManager.AddListener(EventCollection.UI_SORTMODE, ToggleSortMode);
            EventManager.AddListener(EventCollection.UI_PLATFORM_ICON, ShowEnterNameField);
            EventManager.AddListener(EventCollection.UI_PAGE_LEFT, ShowPreviousPage);
            EventManager.AddListener(EventCollection.UI_PAGE_RIGHT, ShowNextPage);
            EventManager.AddListener(EventCollection.UI_SECTION_PREVIOUS, ShowPreviousSection);
            EventManager.AddListener(EventCollection.UI_SECTION_NEXT, ShowNextSection);
        }

        void RemoveAllDefaultListener()
        {
            EventManager.RemoveListener(EventCollection.UI_BACK, HideScreen);
            EventManager.RemoveListener(EventCollection.UI_SORTMODE, ToggleSortMode);
            EventManager.RemoveListener(EventCollection.UI_PLATFORM_ICON, ShowEnterNameField);
            EventManager.RemoveListener(EventCollection.UI_PAGE_LEFT, ShowPreviousPage);
            EventManager.RemoveListener(EventCollection.UI_PAGE_RIGHT, ShowNextPage);
            EventManager.RemoveListener(EventCollection.UI_SECTION_PREVIOUS, ShowPreviousSection);
            EventManager.RemoveListener(EventCollection.UI_SECTION_NEXT, ShowNextSection);
        }

        void AddAllNameInputListener()
        {
            // While the popup is open, back closes the popup instead of leaving the screen, and
            // the platform icon applies the entered values.
            EventManager.AddListener(EventCollection.UI_BACK, CloseEnterNameField);
            EventManager.AddListener(EventCollection.UI_PLATFORM_ICON, ApplyEnterNameField);
        }

        void RemoveAllNameInputListener()
        {
            EventManager.RemoveListener(EventCollection.UI_BACK, CloseEnterNameField);
            EventManager.RemoveListener(EventCollection.UI_PLATFORM_ICON, ApplyEnterNameField);
        }

        void HideScreen()
        {
            EventManager.TriggerEvent(EventCollection.LEAVE_HIGHSCORE_SCREEN);
        }

        void ShowPreviousRoute()
        {
            if (m_route <= 0) return;

            m_route--;
            UpdateRoute();
        }

        void ShowNextRoute()
        {
            if (m_route + 1 >= m_routeCount) return;

            m_route++;
            UpdateRoute();
        }

        void ShowPreviousSection()
        {
            if (m_section <= 0) return;

            m_section--;
            UpdatePageCount();
        }

        void ShowNextSection()
        {
            if (m_section + 1 >= m_sectionCount) return;

            m_section++;
            UpdatePageCount();
        }


        void ShowEnterNameField()
        {
            // Because the listener sets are swapped first, the next UI_PLATFORM_ICON event applies
            // the popup instead of reopening it.
            RemoveAllDefaultListener();
            AddAllNameInputListener();

            // Shown one-based, so rank 0 displays as "1"; a negative rank displays "-".
            m_enterNamePopupRank.text = m_ownRank >= 0 ? (m_ownRank + 1).ToString() : "-";

            m_nameInputField.text = SocialManager.AllPlatforms.GetProfile().Name;

            // The email is prefilled from the profile's "Email" metadata when it exists; otherwise
            // the field is cleared so an earlier entry does not linger.
            if (SocialManager.AllPlatforms.GetProfile().TryGetMetaData("Email", out string email))
            {
                m_emailInputField.text = email;
            }
            else
            {
                m_emailInputField.text = string.Empty;
            }

            m_nameInputGroup.gameObject.SetActive(true);
            EventManager.TriggerEvent(EventCollection.UI_SUBMENU_OPEN);

            // Selects the name field and sends it a synthetic pointer click so it is ready for
            // typing without the player clicking it.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_nameInputField.gameObject);
            m_nameInputField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        }

        void ApplyEnterNameField()
        {
            string name = m_nameInputField.text;
            string email = m_emailInputField.text;
            bool newName = false;
            bool newEmail = false;

            // An empty email, or one that fails IsEmailValid, is simply not sent.
            newEmail = IsEmailValid(email);

            // The name is sent only when it is non-empty and differs from the profile's
            // DefaultName, so an unchanged default name is never submitted.
            newName = !string.IsNullOrEmpty(name) && name != SocialManager.AllPlatforms.GetProfile().DefaultName;
            if (newName)
            {
                SocialManager.AllPlatforms.UpdateProfile(name, OnNameChangeSuccess);
            }
            if (newEmail)
            {
                SocialManager.AllPlatforms.UpdateProfileMetaData("Email", email, OnNameChangeSuccess);
            }

            // The popup closes at once; the updates finish in their callbacks, and each success
            // reloads the current page.
            CloseEnterNameField();
        }

        public bool IsEmailValid(string emailaddress)
        {
            if (String.IsNullOrEmpty(emailaddress))
                return false;

            System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$");
            System.Text.RegularExpressions.Match match = regx.Match(emailaddress);
            return match.Success;
        }

        void CloseEnterNameField()
        {
            // Reverses the listener swap made in ShowEnterNameField.
            RemoveAllNameInputListener();
            AddAllDefaultListener();

            EventManager.TriggerEvent(EventCollection.UI_SUBMENU_CLOSE);
            m_nameInputGroup.gameObject.SetActive(false);
        }

        void OnNameChangeSuccess(bool success)
        {
            if (success) UpdateCurrentPage();
        }

        void ToggleSortMode()
        {
            Pelnevia.Framework.Console.LogDebug("Sorting / Filtering not implemented!");
        }

        void ShowNextPage()
        {
            if (m_page + 1 >= m_pageCount) return;

            m_page++;
            UpdateCurrentPage();
        }

        void ShowPreviousPage()
        {
            if (m_page <= 0) return;

            m_page--;
            UpdateCurrentPage();
        }

        void UpdateRoute()
        {
            var route = RouteManager.GetRoute(m_route); 

            m_routeName = route.RouteName;
            var sectionNames = route.GetSectionNames(false);

            // Adds one slot for the whole route; for example, 3 sections give 4 entries with index
            // 0 set to null.
            m_sectionCount = sectionNames.Length + 1;
            m_sectionNames = new string[m_sectionCount];
            m_sectionNames[0] = null;

            for (int i = 0; i < sectionNames.Length; i++)
            {
                m_sectionNames[i + 1] = sectionNames[i];
            }

            UpdatePageCount();
        }

        void UpdatePageCount()
        {
            // The filter and the section label are refreshed before the count request so that the
            // request uses the current mode and section.
            UpdateScoreFilter();
            UpdateSectionDisplay();
            // Starts the chain that runs count → OnGetCurrentListCount → GetRank → OnGetRank →
            // UpdateCurrentPage → GetScores → OnScoreLoaded.
            HighscoreManager.GetScoreCount(m_routeName, m_sectionNames[m_section], m_scoreFilter, OnGetCurrentListCount);
        }

        void OnGetCurrentListCount(int count)
        {
            m_errorMessageText.enabled = count < 1;
            // For example, 23 scores with 10 per page give ceil(2.3) = 3 pages.
            m_pageCount = Mathf.CeilToInt((float)count / m_maxPerPage);

            // Clamps the page into range: with 3 pages, page 5 becomes 2; with 0 scores, Min gives
            // -1 and Max raises it back to 0.
            m_page = Mathf.Max(0, Mathf.Min(m_page, m_pageCount - 1));

            if (count < 1)
            {
                FadeOutHighscoreEntries();
                return;
            }

            // The rank request passes the route and section but not the score filter.
            HighscoreManager.GetRank(m_routeName, m_sectionNames[m_section], OnGetRank);
        }

        void OnGetRank(int rank)
        {
            m_ownRank = rank;

            if (m_ownRank >= 0)
            {
                // Jumps to the page that contains the player's rank and overrides the clamped
                // page; for example, rank 23 with 10 per page gives page 2.
                m_page = Mathf.FloorToInt((float)m_ownRank / m_maxPerPage);
            }

            UpdateCurrentPage();

            if (m_firstTimeOpened)
            {
                // After the delay of 5 given to CallDelayed, this opens the popup by raising
                // UI_PLATFORM_ICON unless the popup is already open; it only has an effect if a
                // listener for that event is registered at that moment.
                GameTime.CallDelayed(() => { if (!m_nameInputGroup.gameObject.activeSelf) EventManager.TriggerEvent(EventCollection.UI_PLATFORM_ICON); }, 5);
                m_firstTimeOpened = false;
            }
        }

        void UpdateCurrentPage()
        {
            // Waits for the fade-out duration plus 0.05 before requesting scores, so that new rows
            // are not filled while the old ones are still fading.
            FadeOutHighscoreEntries();

            GameTime.CallDelayed(() =>
            {
                // Drops the request if the screen was hidden during the wait.
                if (isActive)
                {
                    UpdatePageNumberDisplay();
                    // Absolute index of the page's first score; page 2 with 10 per page starts at
                    // 20.
                    int first = m_page * m_maxPerPage;
                    HighscoreManager.GetScores(m_routeName, m_sectionNames[m_section], first, m_maxPerPage, m_scoreFilter, OnScoreLoaded);
                }
            }, m_fadeOutEntriesDuration + 0.05f);

        }

        void OnScoreLoaded(ILeaderboard leaderboard, IScore[] score)
        {
            for (int i = 0; i < m_maxPerPage; i++)
            {
                if (i < score.Length)
                {
                    // The copies are needed because the lambda runs later: closures in a for loop
                    // share the variable i, and comparing page with m_page skips a fade for a page
                    // the player has already left.
                    int j = i;
                    int page = m_page;
                    SetScoreRow(i, score[i].Value, SocialManager.AllPlatforms.GetProfile(score[i].UserID));

                    // Staggers the fade-ins; with an interval of 0.1, row 3 starts after 0.3.
                    GameTime.CallDelayed(() =>
                    {
                        if (page == m_page) m_highscoreEntries[j].FadeIn(m_fadeInEntriesDuration);
                    }, m_fadeInEntriesInterval * j);
                }
                else
                {
                    // Slots beyond the returned scores are hidden; for example, a last page with 3
                    // scores hides rows 3 through 9.
                    m_highscoreEntries[i].Enabled = false;
                }
            }
        }

        void FadeOutHighscoreEntries()
        {
            for (int i = 0; i < m_highscoreEntries.Count; i++)
            {
                m_highscoreEntries[i].FadeOut(m_fadeOutEntriesDuration);
            }
        }

        void SetScoreRow(int rankOnPage, long highscore, IUserProfile userProfile)
        {
            // Converts the stored long score into the time value that FormatTime renders below.
            float time = ScoreConverter.Highscore2Time(highscore);

            // Zero-based rank across all pages: row 3 on page 2 gives 23, displayed as "24". It is
            // compared with m_ownRank to pick the highlight colour.
            int rank = rankOnPage + m_page * m_maxPerPage;
            bool ownRank = rank == m_ownRank;
            if (ownRank)
            {
                m_highscoreEntries[rankOnPage].SetColor(new Color(0.913f, 0.675f, 0.314f, 1));
            }
            else
            {
                m_highscoreEntries[rankOnPage].SetColor(Constants.ColorConstant.white);
            }

            m_highscoreEntries[rankOnPage].Enabled = true;
            // The crashes column is always left blank.
            m_highscoreEntries[rankOnPage].crashes = string.Empty;
            m_highscoreEntries[rankOnPage].time = FormatTime(time);
            m_highscoreEntries[rankOnPage].rank = (rank + 1).ToString("0");
            m_highscoreEntries[rankOnPage].playerName = userProfile.Name;
            m_highscoreEntries[rankOnPage].icon = userProfile.LeaderboardIcon;
        }

        /// <summary>
        /// Adds minutes only when there is at least one: 75.5 gives "1:15.50", 65.3 gives
        /// "1:05.30", 12.3 gives "12.30" and 7.25 gives "7.25".
        /// </summary>
        string FormatTime(float time)
        {
            int mins = Mathf.FloorToInt(time / 60);
            float secs = time - mins * 60;
            string minsStr = string.Empty;

            if (mins > 0)
            {
                minsStr = mins + ":";
            }

            // The format depends on the total time rather than the seconds part, so a two-digit
            // seconds pad is used for every time of 10 or more.
            minsStr += secs.ToString(time < 10 ? "0.00" : "00.00");

            return minsStr;
        }

        void UpdateScoreFilter()
        {
            switch (m_filterMode)
            {
                case FilterMode.Alltime:
                    // Alltime and the default branch build the same combination of all five flags.
                    m_scoreFilter = ScoreFilter.Daily | ScoreFilter.Weekly | ScoreFilter.Monthly | ScoreFilter.Yearly | ScoreFilter.Alltime;
                    break;
                case FilterMode.Daily:
                    m_scoreFilter = ScoreFilter.Daily;
                    break;
                default:
                    m_scoreFilter = ScoreFilter.Daily | ScoreFilter.Weekly | ScoreFilter.Monthly | ScoreFilter.Yearly | ScoreFilter.Alltime;
                    break;
            }
        }

        void UpdatePageNumberDisplay()
        {
            // The page number is shown one-based, for example "Page 3 / 3".
            m_pageDisplay.text = "Page " + (m_page + 1) + " / " + m_pageCount;
        }

        void UpdateSectionDisplay()
        {
            // Section index 0 is the whole-route slot built in UpdateRoute.
            if (m_section == 0)
            { 
                m_sectionDisplay.text = "Route";
            }
            else
            {
                m_sectionDisplay.text = "Section " + m_section;
            }
        }
    }
}
