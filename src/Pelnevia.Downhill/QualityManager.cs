/*
 * Applies the saved quality level at start-up and moves it one step when the QualityIncrease or
 * QualityDecrease event fires. After each change, the level is read back from Unity's
 * QualitySettings, its name cached for currentLevelName and its index written to the current save
 * settings; then QualityChanged is raised. Reading the level back keeps the cached name and the
 * saved value matched to the level actually in force.
 */
using UnityEngine;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework;

namespace Pelnevia.Downhill
{
    public class QualityManager : Manager<QualityManager>
    {
        public static string currentLevelName
        {
            get { return Instance.m_currentLevelName; }
        }

        /// <summary>
        /// Holds this placeholder until Initialize runs UpdateQualityLevel.
        /// </summary>
        private string m_currentLevelName = "initial";

        public static int defaultLevel
        {
            get
            {
                Console.LogMessage("Add defaultQuality selector here... based on platform/hardware.");
                return QualitySettings.GetQualityLevel();
            }
        }

        protected override void Initialize()
        {
            // True applies expensive changes, such as anti-aliasing, immediately.
            QualitySettings.SetQualityLevel(SaveManager.Settings.Current.qualityLevel, true);
            UpdateQualityLevel();

            EventManager.AddListener(EventCollection.QualityIncrease, new UnityEngine.Events.UnityAction(IncreaseQuality));
            EventManager.AddListener(EventCollection.QualityDecrease, new UnityEngine.Events.UnityAction(DecreaseQuality));
        }

        private void IncreaseQuality()
        {
            QualitySettings.IncreaseLevel(true);
            UpdateQualityLevel();
            EventManager.TriggerEvent(EventCollection.QualityChanged);
        }

        private void DecreaseQuality()
        {
            QualitySettings.DecreaseLevel(true);
            UpdateQualityLevel();
            EventManager.TriggerEvent(EventCollection.QualityChanged);
        }

        private void UpdateQualityLevel()
        {
            int currentLevel = QualitySettings.GetQualityLevel();
            m_currentLevelName = GetNameForLevel(currentLevel);

            SaveManager.Settings.Current.qualityLevel = currentLevel;
        }

        private string GetNameForLevel(int level)
        {
            // Guards against an out-of-range index; with three named levels, index 3 yields
            // unknown.
            if (level >= 0 && level < QualitySettings.names.Length)
            {
                return QualitySettings.names[level];
            }
            else
            {
                return "unknown";
            }
        }
    }
}
