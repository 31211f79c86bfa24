using System;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// Keeps a session's analytics events within a budget by chance: an event passes with a
    /// probability that falls as the budget is used up, the faster the lower its priority.
    /// With the share of the budget left r, an event of priority p passes with probability
    /// r ^ (Highest - p): at the start of a session every event passes, Highest events always pass,
    /// Off events never do. Filters made with the same seed approve the same events.
    /// </summary>
    public class StochasticEventFilter
    {
        private readonly int m_maxEventsPerSession;
        private readonly System.Random m_random;
        private int m_approvedEvents;

        /// <summary>
        /// A filter seeded from UnityEngine.Random.
        /// </summary>
        public StochasticEventFilter(int maxEventsPerSession)
            : this(maxEventsPerSession, UnityEngine.Random.Range(int.MinValue, int.MaxValue))
        {
        }

        public StochasticEventFilter(int maxEventsPerSession, int seed)
        {
            m_maxEventsPerSession = maxEventsPerSession;
            m_random = new System.Random(seed);
        }

        /// <summary>
        /// Returns if an event of the priority is to be sent, and counts it against the budget if so.
        /// </summary>
        public bool ApproveEvent(EventPriority priority)
        {
            if (priority == EventPriority.Off)
            {
                return false;
            }

            double budgetLeft = Math.Max(0.0, 1.0 - (double)m_approvedEvents / m_maxEventsPerSession);
            double probability = Math.Pow(budgetLeft, EventPriority.Highest - priority);

            bool approved = m_random.NextDouble() < probability;
            if (approved)
            {
                m_approvedEvents++;
            }

            return approved;
        }
    }
}
