// Stand-in for Unity's UnityEngine.RemoteSettings (the real engine cannot be had here): the remote settings service cannot be
// reached, so there are no keys, every Get answers the default it is given, and Updated is never raised.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        /// <summary>Raised when fresh settings arrive from the service: never, here.</summary>
        public static event UpdatedEventHandler Updated;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return defaultValue;
        }

        public static string[] GetKeys()
        {
            return new string[0];
        }
    }
}
