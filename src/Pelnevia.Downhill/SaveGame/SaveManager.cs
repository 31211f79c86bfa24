/*
 * Lazily creates one shared instance that owns a saver each for settings, vehicles, drivers and
 * sections, and hands them out through static properties. Building the instance loads or creates
 * the settings and stamps them with the current version. CheckVersionUpgrade records a previous
 * version and compares it with the framework's release and patch level, and IsVersionUpgrade reads
 * that result back. Neither version method creates the instance, so one of the saver properties
 * must be read before either is called.
 */
namespace Pelnevia.Downhill.SaveGame
{
    public class SaveManager
    {    
        private static SaveManager s_instance = null;

        private SettingsSaver       m_settings = null;
        private VehicleSaver        m_vehicle  = null;
        private DriverSaver         m_driver   = null;
        private SectionSaver        m_section  = null;

        private bool m_isVersionUpgrade = false;
        private int m_previousMainVersion = -1;
        private int m_previosSubVersion = -1;

        private SaveManager()
        {
            // The instance stores itself before building the savers, so GetInstance can call new,
            // ignore the result and still return it.
            s_instance = this;

            // Instantiate a new saver for each save type
            m_settings = new SettingsSaver();
            m_vehicle  = new VehicleSaver();
            m_driver   = new DriverSaver();
            m_section  = new SectionSaver();
            
            // SettingsSaver's constructor either loads settings or creates defaults, so Current is
            // non-null when the version is updated here.
            m_settings.Current.UpdateVersionToCurrent();
        }

        static SaveManager GetInstance()
        {
            if(s_instance == null)
                new SaveManager();

            return s_instance;
        }

        /// <summary>
        /// Returns the result of the last CheckVersionUpgrade call. Before that call it returns
        /// false, with main and sub both -1.
        /// </summary>
        public static bool IsVersionUpgrade(out int main, out int sub)
        {
            main = s_instance.m_previousMainVersion;
            sub  = s_instance.m_previosSubVersion;

            return s_instance.m_isVersionUpgrade;
        }

        public static void CheckVersionUpgrade(int previousMainVersion, int previousSubVersion)
        {
            s_instance.m_previousMainVersion = previousMainVersion;
            s_instance.m_previosSubVersion = previousSubVersion;

            // It is an upgrade when the previous major release is lower, or the major is equal and
            // the patch is lower. For example, 1.4 against 1.5 is an upgrade, but 2.0 against 1.9
            // is not.
            s_instance.m_isVersionUpgrade = s_instance.m_previousMainVersion < Framework.Version.MajorRelease || (s_instance.m_previousMainVersion == Framework.Version.MajorRelease && s_instance.m_previosSubVersion < Framework.Version.PatchLevel);

            if( s_instance.m_isVersionUpgrade )
            {
                var sb = Framework.Helper.StringConcatenator.GetStringBuilder();
                sb.Append("Version upgrade ");
                sb.Append(s_instance.m_previousMainVersion).Append(".").Append(s_instance.m_previosSubVersion).Append(" -> ");
                sb.Append(Framework.Version.MajorRelease).Append(".").Append(Framework.Version.PatchLevel).Append(" - Checking for compatibility...");
                Framework.Console.LogMessage(Framework.Helper.StringConcatenator.GetResultAndReleaseStringBuilder(), Framework.ConsoleCategory.SaveGame);
            }
        }

        public static SettingsSaver Settings
        {
            get{ return GetInstance().m_settings; }
        }

        public static VehicleSaver Vehicles
        {
            get{ return GetInstance().m_vehicle; }
        }

        public static DriverSaver Driver
        {
            get{ return GetInstance().m_driver; }
        }

        public static SectionSaver Sections
        {
            get{ return GetInstance().m_section; }
        }
    }
}
