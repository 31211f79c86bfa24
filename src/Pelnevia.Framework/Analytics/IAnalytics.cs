using UnityEngine;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// An analytics service. Data is appended parameter by parameter, then sent with the next event.
    /// </summary>
    public interface IAnalytics
    {
        /// <summary>
        /// Adds a parameter to the next event sent.
        /// </summary>
        void AppendData(AnalyticsCollection.ParameterNames parameter, object data);

        /// <summary>
        /// Sends the event with the data appended since the last one, if its priority lets it through.
        /// </summary>
        void Send(AnalyticsCollection.EventNames eventName, EventPriority priority);

        /// <summary>
        /// Sends the event as <see cref="Send"/> does, with where and when it happened and the heading.
        /// </summary>
        void SendSpacial(AnalyticsCollection.EventNames eventName, Vector3 position, float time, float rotation, EventPriority priority);
    }
}
