using System;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Framework.EventSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Screens
{
    /// <summary>
    /// The settings, opened from the main menu: language, graphics quality and post FX, each with its buttons
    /// and a text showing the current value. The controls chooser (<see cref="ControlsSelection"/>) is its sub-screen.
    /// The back button raises <c>UI_MENU_BACK</c> from its asset; State_Menu_Settings leaves the screen on it.
    /// </summary>
    public class SettingsScreen : ScreenBase
    {
        /// <summary>
        /// The languages a player can choose (the localization table's test column is left out).
        /// </summary>
        private static readonly LocalizationManager.Language[] s_languages = { LocalizationManager.Language.en, LocalizationManager.Language.de };

        [SerializeField]
        private Button m_previousLanguageButton = null;
        [SerializeField]
        private Button m_nextLanguageButton = null;
        [SerializeField]
        private TextMeshProUGUI m_languageDisplay = null;

        [SerializeField]
        private Button m_decreaseQualityButton = null;
        [SerializeField]
        private Button m_increaseQualityButton = null;
        [SerializeField]
        private TextMeshProUGUI m_qualityDisplay = null;

        [SerializeField]
        private Button m_togglePostFXButton = null;
        [SerializeField]
        private TextMeshProUGUI m_postFXDisplay = null;

        #region ScreenBase
        protected override void OnInitialize()
        {
            // OnInitialize runs only when the screen is created, so re-showing it does not stack
            // listeners.
            m_previousLanguageButton.onClick.AddListener(OnPreviousLanguage);
            m_nextLanguageButton.onClick.AddListener(OnNextLanguage);
            m_decreaseQualityButton.onClick.AddListener(OnDecreaseQuality);
            m_increaseQualityButton.onClick.AddListener(OnIncreaseQuality);
            m_togglePostFXButton.onClick.AddListener(OnTogglePostFX);
        }

        protected override float OnShow()
        {
            EventManager.TriggerEvent(EventCollection.OPTIONS_OPENED);
            UpdateDisplays();
            return 0f;
        }

        protected override float OnHide()
        {
            return 0f;
        }
        #endregion

        #region Button handlers
        private void OnPreviousLanguage()
        {
            SelectLanguage(-1);
        }

        private void OnNextLanguage()
        {
            SelectLanguage(1);
        }

        private void OnDecreaseQuality()
        {
            EventManager.TriggerEvent(EventCollection.QualityDecrease);
            // Refreshed after raising the event, so the text shows whatever level the listeners
            // set.
            UpdateDisplays();
        }

        private void OnIncreaseQuality()
        {
            EventManager.TriggerEvent(EventCollection.QualityIncrease);
            UpdateDisplays();
        }

        private void OnTogglePostFX()
        {
            EventManager.TriggerEvent(EventCollection.Global_TogglePostFX);
            UpdateDisplays();
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Switches to the language <paramref name="offset"/> places from the current one and keeps it in the settings.
        /// </summary>
        private void SelectLanguage(int offset)
        {
            // IndexOf gives -1 when the current language is not in the list. Both directions then
            // land on index 0.
            int index = Array.IndexOf(s_languages, LocalizationManager.CurrentLanguage);
            // Adding Length keeps the sum non-negative, because C#'s % keeps the sign of the left
            // side. With two languages, previous from index 0 gives (0 - 1 + 2) % 2 = 1, and next
            // from index 1 gives (1 + 1 + 2) % 2 = 0.
            index = (index + offset + s_languages.Length) % s_languages.Length;

            LocalizationManager.ChangeLanguage(s_languages[index]);
            // The settings store the enum as its int value.
            SaveManager.Settings.Current.language = (int)s_languages[index];
            UpdateDisplays();
        }

        private void UpdateDisplays()
        {
            m_languageDisplay.text = LocalizationManager.CurrentLanguage.ToString();
            m_qualityDisplay.text = QualityManager.currentLevelName;
            // Any level above zero counts as On.
            m_postFXDisplay.text = SaveManager.Settings.Current.postFXLevel > 0 ? "On" : "Off";
        }
        #endregion
    }
}
