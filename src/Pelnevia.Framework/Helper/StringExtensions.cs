using System.Text;

namespace Pelnevia.Framework.Helper
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits a camel-case name into its words: "MainMenuScreen" with ' ' gives "Main Menu Screen"; a run of capitals
        /// stays one word ("HUDScreen" gives "HUD Screen").
        /// </summary>
        public static string SplitCamelCase(this string text, char separator)
        {
            StringBuilder result = new StringBuilder(text.Length + 8);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (i > 0 && char.IsUpper(c))
                {
                    char previous = text[i - 1];
                    bool wordEnds = char.IsLower(previous) || char.IsDigit(previous);
                    bool acronymEnds = char.IsUpper(previous) && i + 1 < text.Length && char.IsLower(text[i + 1]);
                    if (wordEnds || acronymEnds)
                    {
                        result.Append(separator);
                    }
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
