/*
 * Saves and loads one DriverParameter per player through BaseSave, under a key made from a fixed
 * prefix and the player ID.
 */
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.SaveGame
{
    public class DriverSaver : BaseSave
    {
        #region Constants
        const string c_driverKey = "usr_driver";
        /// <summary>
        /// For example, player 2 uses the key "usr_driver_2".
        /// </summary>
        string GetDriverKey(int playerID)
        {
            return c_driverKey + "_" + playerID;
        }
        #endregion

        private bool m_initialized = false;

        public void Save(int playerID, DriverParameter parameter)
        {
            Initialize();
            string _data = Params2String(parameter); // Convert parameter to string
            SaveData(GetDriverKey(playerID), _data);
        }

        public DriverParameter Load(int playerID)
        {
            Initialize();
            string _data = LoadData(GetDriverKey(playerID)); // Load parameter from storage
            // This returns null when nothing has been saved for the player yet.
            return CreateParameter<DriverParameter>(_data); // Convert string to parameter
        }

        private void Initialize()
        {
            if (!m_initialized)
            {
                m_initialized = true;
            }
        }
    }
}
