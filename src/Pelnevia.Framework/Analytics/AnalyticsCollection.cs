using System.Text;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// The names of the analytics events and of their parameters, and the strings they are sent as.
    /// </summary>
    public static class AnalyticsCollection
    {
        /// <summary>
        /// The events the game reports.
        /// </summary>
        public enum EventNames
        {
            Screen,
            RouteEnter,
            RouteExit,
            SectionComplete,
            Crash,
            Reset,
            Restart,
            PlayerAtPosition
        }

        /// <summary>
        /// The parameters appended to events.
        /// </summary>
        public enum ParameterNames
        {
            Screen,
            RouteName,
            Section,
            InputType,
            CrashReason,
            BoostActive,
            VelocityMagnitude,
            PerformanceFPS,
            LastRunDuration,
            LastRunDistance,
            LastRunBoostPercentage,
            TotalRunDuration,
            TotalRunDistance,
            TotalRunBoostPercentage,
            AverageRunDuration,
            AverageRunDistance,
            MedianRunDuration,
            MedianRunDistance,
            TotalCrashes,
            TotalResets,
            Position,
            Time,
            Rotation
        }

        /// <summary>
        /// The parameter's name as sent: lower case words joined by '_' (PerformanceFPS: "performance_fps").
        /// </summary>
        public static string ToParameterString(this ParameterNames parameter)
        {
            return ToSnakeCase(parameter.ToString());
        }

        /// <summary>
        /// The event's name as sent: lower case words joined by '_' (RouteEnter: "route_enter").
        /// </summary>
        public static string ToEventString(this EventNames eventName)
        {
            return ToSnakeCase(eventName.ToString());
        }

        /// <summary>
        /// A new word starts at an upper case letter that follows a lower case one,
        /// or that ends a run of capitals before a lower case one ("FPSValue": "fps_value").
        /// </summary>
        private static string ToSnakeCase(string name)
        {
            StringBuilder result = new StringBuilder(name.Length + 4);

            for (int i = 0; i < name.Length; ++i)
            {
                char c = name[i];
                if (i > 0 && char.IsUpper(c))
                {
                    bool afterLower = char.IsLower(name[i - 1]);
                    bool endsCapitals = char.IsUpper(name[i - 1]) && i + 1 < name.Length && char.IsLower(name[i + 1]);
                    if (afterLower || endsCapitals)
                    {
                        result.Append('_');
                    }
                }

                result.Append(char.ToLowerInvariant(c));
            }

            return result.ToString();
        }
    }
}
