using System.Collections.Generic;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// Named value graphs for debugging: each call adds a sample to the graph of that name,
    /// which keeps its latest samples for display.
    /// </summary>
    public static class DebugGraph
    {
        private const int MAX_SAMPLES = 256;

        private static readonly Dictionary<string, Queue<float>> s_graphs = new Dictionary<string, Queue<float>>();

        /// <summary>
        /// Adds the value to the graph of the name, creating the graph if it is new.
        /// </summary>
        public static void Log(string graphName, float value)
        {
            Queue<float> samples;
            if (!s_graphs.TryGetValue(graphName, out samples))
            {
                samples = new Queue<float>(MAX_SAMPLES);
                s_graphs.Add(graphName, samples);
            }

            if (samples.Count == MAX_SAMPLES)
            {
                samples.Dequeue();
            }

            samples.Enqueue(value);
        }
    }
}
