/*
 * Keeps one local user's name and metadata directly in PlayerPrefs, under keys built from the
 * user's ID, and reads them back on each access, so two instances made for the same ID see the
 * same values.
 */
using UnityEngine;

namespace Pelnevia.Framework.Social.Local
{
    /// <summary>
    /// A profile kept in the PlayerPrefs of this device. It reads its values from there,
    /// so it always shows the latest update.
    /// </summary>
    internal class LocalUserProfile : ILocalUserProfile
    {
        public const string DEFAULT_NAME = "Player";

        private const string KEY_PREFIX = "LocalSocial.User.";

        private readonly string m_id;

        public LocalUserProfile(string id)
        {
            m_id = id;
        }

        public string ID
        {
            get { return m_id; }
        }

        public string Name
        {
            // An unset name reads as DEFAULT_NAME.
            get { return PlayerPrefs.GetString(NameKey, DEFAULT_NAME); }
            // The value is not saved to disk here; LocalSocial.UpdateProfile calls
            // PlayerPrefs.Save afterwards.
            set { PlayerPrefs.SetString(NameKey, value); }
        }

        public string DefaultName
        {
            get { return DEFAULT_NAME; }
        }

        /// <summary>
        /// Local profiles have no avatar.
        /// </summary>
        public Sprite LeaderboardIcon
        {
            get { return null; }
        }

        public bool TryGetMetaData(string key, out string value)
        {
            string metaDataKey = MetaDataKey(key);
            // HasKey tells a stored empty string apart from a key that was never set.
            if (PlayerPrefs.HasKey(metaDataKey))
            {
                value = PlayerPrefs.GetString(metaDataKey);
                return true;
            }

            value = null;
            return false;
        }

        public void SetMetaData(string key, string value)
        {
            PlayerPrefs.SetString(MetaDataKey(key), value);
        }

        private string NameKey
        {
            get { return KEY_PREFIX + m_id + ".Name"; }
        }

        private string MetaDataKey(string key)
        {
            // For ID "local_1" and key "Level", this gives "LocalSocial.User.local_1.Meta.Level".
            return KEY_PREFIX + m_id + ".Meta." + key;
        }
    }
}
