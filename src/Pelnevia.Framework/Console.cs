using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelnevia.Framework
{
    /// <summary>
    /// The game's log: writes through Unity's <see cref="Debug"/> log, with the <see cref="ConsoleCategory"/> as a
    /// prefix ("[Gameplay] Crash because ..."; no prefix for <see cref="ConsoleCategory.Default"/>; exceptions as they are).
    /// Debug and normal messages go to <see cref="Debug.Log(object)"/>, warnings, errors and exceptions to their own channel.
    /// A format string is only formatted when arguments are given, so a plain message may contain braces.
    /// </summary>
    public static class Console
    {
        #region debug

        /// <summary>
        /// This goes to the same channel, with the same output, as LogMessage.
        /// </summary>
        public static void LogDebug(string format, params object[] args)
        {
            Debug.Log(Compose(ConsoleCategory.Default, format, args));
        }

        public static void LogDebug(ConsoleCategory category, string format, params object[] args)
        {
            Debug.Log(Compose(category, format, args));
        }

        /// <summary>
        /// A call with a string then a category binds here, not to the params overload. The
        /// category becomes the prefix rather than a format argument, and the text is never
        /// formatted.
        /// </summary>
        public static void LogDebug(string message, ConsoleCategory category)
        {
            Debug.Log(Compose(category, message, null));
        }

        #endregion

        #region message

        public static void LogMessage(string format, params object[] args)
        {
            Debug.Log(Compose(ConsoleCategory.Default, format, args));
        }

        public static void LogMessage(ConsoleCategory category, string format, params object[] args)
        {
            Debug.Log(Compose(category, format, args));
        }

        public static void LogMessage(string message, ConsoleCategory category)
        {
            Debug.Log(Compose(category, message, null));
        }

        #endregion

        #region warning

        public static void LogWarning(string format, params object[] args)
        {
            Debug.LogWarning(Compose(ConsoleCategory.Default, format, args));
        }

        public static void LogWarning(ConsoleCategory category, string format, params object[] args)
        {
            Debug.LogWarning(Compose(category, format, args));
        }

        /// <summary>
        /// The context is optional here but required by the matching LogError overload.
        /// </summary>
        public static void LogWarning(string message, ConsoleCategory category, Object context = null)
        {
            Debug.LogWarning(Compose(category, message, null), context);
        }

        #endregion

        #region error

        public static void LogError(string format, params object[] args)
        {
            Debug.LogError(Compose(ConsoleCategory.Default, format, args));
        }

        public static void LogError(ConsoleCategory category, string format, params object[] args)
        {
            Debug.LogError(Compose(category, format, args));
        }

        public static void LogError(string message, ConsoleCategory category, Object context)
        {
            Debug.LogError(Compose(category, message, null), context);
        }

        /// <summary>
        /// The context comes first, so a format with arguments can still be given a context.
        /// </summary>
        public static void LogError(Object context, ConsoleCategory category, string format, params object[] args)
        {
            Debug.LogError(Compose(category, format, args), context);
        }

        #endregion

        #region exception

        public static void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }

        /// <summary>
        /// Logs the exception as it is (Unity prints an exception by its own type and message, so the category is not printed).
        /// </summary>
        public static void LogException(ConsoleCategory category, Exception exception)
        {
            Debug.LogException(exception);
        }

        public static void LogException(Object context, ConsoleCategory category, Exception exception)
        {
            Debug.LogException(exception, context);
        }

        #endregion

        private static string Compose(ConsoleCategory category, string format, object[] args)
        {
            // With arguments, literal braces must be doubled, or string.Format throws a
            // FormatException.
            string text = args != null && args.Length > 0 ? string.Format(format, args) : format;
            // The prefix is the enum name. For INPUT and STATE_MACHINE, which share values with
            // Input and StateMachine, one of the two names prints.
            return category == ConsoleCategory.Default ? text : "[" + category + "] " + text;
        }
    }
}
