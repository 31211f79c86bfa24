// Stand-in for Unity's UnityEngine.Screen and Cursor (the real engine cannot be had here): a 1920 x 1080 screen that is never
// shown, and a cursor that only knows whether it is visible.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int s_width = 1920;
        internal static int s_height = 1080;

        /// <summary>Width of the screen in pixels.</summary>
        public static int width
        {
            get { return s_width; }
        }

        /// <summary>Height of the screen in pixels.</summary>
        public static int height
        {
            get { return s_height; }
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
