// Stand-in for Unity's UnityEngine.QualitySettings (the real engine cannot be had here): the six quality levels of a new
// Unity project, the current one, and vSyncCount; nothing is rendered differently.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] s_names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_level = s_names.Length - 1;
        private static int s_vSyncCount = 1;

        /// <summary>The names of the quality levels, lowest first (a copy).</summary>
        public static string[] names
        {
            get { return (string[])s_names.Clone(); }
        }

        /// <summary>0: no vertical sync; 1..4: wait for that many vertical blanks.</summary>
        public static int vSyncCount
        {
            get { return s_vSyncCount; }
            set { s_vSyncCount = Mathf.Clamp(value, 0, 4); }
        }

        public static int GetQualityLevel()
        {
            return s_level;
        }

        /// <summary>Sets the level, kept within the existing levels.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
        }

        public static void IncreaseLevel(bool applyExpensiveChanges)
        {
            SetQualityLevel(s_level + 1, applyExpensiveChanges);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges)
        {
            SetQualityLevel(s_level - 1, applyExpensiveChanges);
        }
    }
}
