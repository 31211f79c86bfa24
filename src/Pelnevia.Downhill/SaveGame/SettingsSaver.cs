/*
 * Loads the user settings once, at construction. When the stored data produces no parameter,
 * defaults are created and saved immediately; Save writes the same object back under a fixed key.
 */
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.SaveGame
{
    public class SettingsSaver : BaseSave
    {
        public const string c_settingsKey = "usr_settings";
        SettingsParameter m_settingsParameter = null;

        public SettingsSaver()
        {
            string loadedData = LoadData(c_settingsKey);
            m_settingsParameter = CreateParameter<SettingsParameter>(loadedData);

            if(m_settingsParameter == null)
                CreateNew();
        }

        public void Save()
        {
            string settingsString = Params2String(m_settingsParameter);
            SaveData(c_settingsKey, settingsString);
        }

        public SettingsParameter Current
        {
            get { return m_settingsParameter; }
        }

        void CreateNew()
        {
            // Keeps loaded settings from being replaced. The constructor calls CreateNew only
            // after a null result.
            if(m_settingsParameter != null)
                throw new System.ApplicationException("Cannot create new settings. Settings already exist.");

            m_settingsParameter = new Parameter.SettingsParameter(true);

            Save();
        }
    }
}
