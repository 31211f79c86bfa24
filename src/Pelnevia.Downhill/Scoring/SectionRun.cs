/*
 * Accumulates statistics for one section over several attempts. Each reset, crash or finish adds
 * the attempt's time and distance to the lists and totals, and adds its time weighted by its boost
 * ratio. StartNewSection clears everything between sections. For example, attempts of 10 s at
 * ratio 0.5 and 30 s at 0.1 give a boost percentage of 8 / 40 = 0.2.
 */
using System.Collections.Generic;
using Pelnevia.Framework.Helper;

namespace Pelnevia.Downhill.Scoring
{
    public class SectionRun
    {
        private List<float>     m_times;
        private List<float>     m_distances;

        private float           m_totalBoostTime;
                
        public SectionRun()
        {
            m_times = new List<float>(32);
            m_distances = new List<float>(32);
        }
        
        public float TotalTime { get; private set; }
        public float TotalDistance { get; private set; }
        /// <summary>
        /// With no attempts TotalTime is zero, and this float division yields NaN.
        /// </summary>
        public float TotalBoostPercentage { get { return m_totalBoostTime / TotalTime; } }
        public int TotalCrashes { get; private set; }
        public int TotalResets { get; private set; }

        /// <summary>
        /// The medians and averages come from the per-attempt lists through the framework Math
        /// helper, not from the totals.
        /// </summary>
        public float MedianDistance { get { return Math.Median(m_distances); } }
        public float MedianTime { get { return Math.Median(m_times); } }
        public float AverageTime { get { return Math.Average(m_times); } }
        public float AverageDistance { get { return Math.Average(m_distances); } }

        public void StartNewSection()
        {
            TotalDistance = 0.0f;
            TotalTime = 0.0f;
            TotalCrashes = 0;
            TotalResets = 0;
            m_totalBoostTime = 0.0f;
            m_times.Clear();
            m_distances.Clear();
        }

        public void ResetPlayer(float lastTime, float lastDistance, float boostRatio)
        {
            m_times.Add(lastTime);
            TotalTime += lastTime;

            m_distances.Add(lastDistance);
            TotalDistance += lastDistance;

            m_totalBoostTime += lastTime * boostRatio;

            TotalResets++;
        }

        /// <summary>
        /// This is the same as ResetPlayer except that it raises the crash counter instead of the
        /// reset counter. Finish raises neither counter.
        /// </summary>
        public void Crash(float lastTime, float lastDistance, float boostRatio)
        {
            m_times.Add(lastTime);
            TotalTime += lastTime;

            m_distances.Add(lastDistance);
            TotalDistance += lastDistance;

            m_totalBoostTime += lastTime * boostRatio;
            TotalCrashes++;
        }

        public void Finish(float lastTime, float lastDistance, float boostRatio)
        {
            m_times.Add(lastTime);
            TotalTime += lastTime;

            m_distances.Add(lastDistance);
            TotalDistance += lastDistance;

            m_totalBoostTime += lastTime * boostRatio;
        }
    }
}
