using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// Sends analytics events through the Google Analytics plug-in (GoogleAnalyticsV4).
    /// An event goes as: category = the event's name, action = its parameters
    /// ("name=value;name=value"), label = its priority. A <see cref="StochasticEventFilter"/>
    /// keeps each session within the service's hit limit.
    /// </summary>
    public class GoogleAnalytics : IAnalytics
    {
        /// <summary>
        /// The most hits Google Analytics takes in one session.
        /// </summary>
        private const int MAX_EVENTS_PER_SESSION = 500;

        private const char PARAMETER_SEPARATOR = ';';

        private readonly StochasticEventFilter m_filter;
        private readonly StringBuilder m_eventData;
        private GoogleAnalyticsV4 m_tracker;

        public GoogleAnalytics()
        {
            m_filter = new StochasticEventFilter(MAX_EVENTS_PER_SESSION);
            m_eventData = new StringBuilder();
        }

        public void AppendData(AnalyticsCollection.ParameterNames parameter, object data)
        {
            if (m_eventData.Length > 0)
            {
                m_eventData.Append(PARAMETER_SEPARATOR);
            }

            m_eventData.Append(parameter.ToParameterString()).Append('=').Append(Convert.ToString(data, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sends the event if the filter approves it. The appended data goes with it, or is dropped with it.
        /// </summary>
        public void Send(AnalyticsCollection.EventNames eventName, EventPriority priority)
        {
            if (m_filter.ApproveEvent(priority))
            {
                Tracker.LogEvent(eventName.ToEventString(), m_eventData.ToString(), priority.ToString(), 0);
            }

            m_eventData.Length = 0;
        }

        public void SendSpacial(AnalyticsCollection.EventNames eventName, Vector3 position, float time, float rotation, EventPriority priority)
        {
            AppendData(AnalyticsCollection.ParameterNames.Position, string.Format(CultureInfo.InvariantCulture, "{0:0.00},{1:0.00},{2:0.00}", position.x, position.y, position.z));
            AppendData(AnalyticsCollection.ParameterNames.Time, time);
            AppendData(AnalyticsCollection.ParameterNames.Rotation, rotation);

            Send(eventName, priority);
        }

        /// <summary>
        /// The plug-in's tracker; added on an object of its own if the scene has none.
        /// The first use starts the session that the filter's budget is for.
        /// </summary>
        private GoogleAnalyticsV4 Tracker
        {
            get
            {
                if (m_tracker == null)
                {
                    m_tracker = GoogleAnalyticsV4.instance;

                    if (m_tracker == null)
                    {
                        GameObject trackerObject = new GameObject("GoogleAnalyticsV4");
                        UnityEngine.Object.DontDestroyOnLoad(trackerObject);
                        m_tracker = trackerObject.AddComponent<GoogleAnalyticsV4>();
                    }

                    m_tracker.StartSession();
                }

                return m_tracker;
            }
        }
    }
}
