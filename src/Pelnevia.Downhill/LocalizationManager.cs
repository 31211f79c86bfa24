/*
 * Loads the strings of one language from the generated Google2u LocalizationTable into a
 * dictionary keyed by row name, turning escaped newline and tab sequences into real characters.
 * Initialize picks the language stored in the saved settings, and ChangeLanguage reloads the
 * dictionary and raises LanguageChanged. Lookups upper-case the key first and return "#" plus that
 * key when nothing matches.
 */
using Pelnevia.Framework.EventSystem;
using System.Collections.Generic;

using SettingsPersistent = Pelnevia.Downhill.SaveGame.SaveManager;

namespace Pelnevia.Downhill
{
    public class LocalizationManager : Managers.Manager<LocalizationManager>
    {
        public enum Language
        {
            test = -1,
            en = 0,
            de,
        }

        public static Language CurrentLanguage { get; private set; }

        Dictionary<string, string> m_dictionary = new Dictionary<string, string>();

        public static string GetLocalizedString(string key)
        {
            return Instance.LocalizedString(key);
        }

        public static void ChangeLanguage( Language newLang )
        {
            Instance.LoadLanguage(newLang);

            EventManager.TriggerEvent(EventCollection.LanguageChanged);
        }

        protected override void Initialize()
        {
            ChangeLanguage((Language)SettingsPersistent.Settings.Current.language);
        }

        void LoadLanguage(Language lang)
        {
            // Clearing first keeps the old language's strings from mixing with the new ones.
            CurrentLanguage = lang;

            m_dictionary.Clear();

            Google2u.LocalizationTableRow row = null;
            for (int i = 0; i < Google2u.LocalizationTable.Instance.rowNames.Length; i++)
            {
                if (string.IsNullOrEmpty(Google2u.LocalizationTable.Instance.rowNames[i]))
                    continue;

                row = Google2u.LocalizationTable.Instance.GetRow(Google2u.LocalizationTable.Instance.rowNames[i]);

                // A Language value outside these three cases adds no rows, which leaves the
                // dictionary empty and makes every lookup return its "#" form.
                switch( CurrentLanguage )
                {
                    case Language.en:
                        // Dictionary.Add throws if two non-empty row names repeat.
                        m_dictionary.Add(Google2u.LocalizationTable.Instance.rowNames[i], FixSpecialChars(row._en));
                        break;
                    case Language.de:
                        m_dictionary.Add(Google2u.LocalizationTable.Instance.rowNames[i], FixSpecialChars(row._de));
                        break;
                    case Language.test:
                        m_dictionary.Add(Google2u.LocalizationTable.Instance.rowNames[i], FixSpecialChars(row._test));
                        break;
                }
                
            }
        }

        string FixSpecialChars(string input)
        {
            // Replaces the two-character sequence backslash-n with a real newline and backslash-t
            // with a tab; "A\\nB" becomes "A", a line break, then "B".
            input = input.Replace("\\n", "\n");
            input = input.Replace("\\t", "\t");
            return input;
        }

        string LocalizedString(string key)
        {
            // The key is upper-cased before lookup, so only row names stored in upper case can
            // match; "menu_start" looks up "MENU_START" and returns "#MENU_START" when that row is
            // absent.
            key = key.ToUpperInvariant();
            if (m_dictionary.ContainsKey(key))
            {
                return m_dictionary[key];
            }
            return "#" + key;
        }
    }
}
