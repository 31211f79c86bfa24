using System.Collections.Generic;
using Pelnevia.Framework;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill
{
    /// <summary>
    /// Debug output of the game's parts (cheat keys, input devices, haptics, social status, demo reset time):
    /// one text per key, a newer text under the same key replaces the older one.
    /// A text goes to the game's log when it differs from the one its key holds, so callers may report every frame.
    /// </summary>
    /// <remarks>
    /// In <c>Pelnevia.Downhill</c>, not in <c>Pelnevia.Downhill.Debugging</c>: most callers live in
    /// <c>Pelnevia.Downhill.Input</c> and <c>Pelnevia.Downhill.UI</c> and do not import the Debugging namespace.
    /// </remarks>
    public static class DebuggingOutput
    {
        private static readonly Dictionary<string, string> s_outputs = new Dictionary<string, string>();

        /// <summary>
        /// Sets the text shown under <paramref name="key"/>.
        /// </summary>
        public static void AddOutput(string key, string text)
        {
            string current;
            // An unchanged text for the same key returns here without logging. A key's first text
            // is always stored and logged.
            if (s_outputs.TryGetValue(key, out current) && current == text)
            {
                return;
            }

            s_outputs[key] = text;
            Console.LogDebug(text, ConsoleCategory.Default);
        }
    }
}
