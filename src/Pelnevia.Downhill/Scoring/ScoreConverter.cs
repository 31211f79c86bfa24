/*
 * Converts between times in seconds and integer leaderboard scores in milliseconds, rounding up to
 * the next whole millisecond on the way in. For example, 1.0004 s becomes 1001, and 1001 becomes
 * 1.001 s. The array overloads apply the same rule element by element.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Scoring
{
    public static class ScoreConverter
    {
        public static int Time2Highscore(float time)
        {
            return Mathf.CeilToInt(time * 1000.0f);
        }

        public static float Highscore2Time(long highscore)
        {
            return highscore * 0.001f;
        }

        public static long[] Time2Highscore(float[] time)
        {
            long[] res = new long[time.Length];

            for (int i = 0; i < res.Length; i++)
            {
                res[i] = Mathf.CeilToInt(time[i] * 1000.0f);
            }

            return res;
        }

        public static float[] Highscore2Time(long[] highscore)
        {
            float[] res = new float[highscore.Length];

            for (int i = 0; i < res.Length; i++)
            {
                res[i] = highscore[i] * 0.001f;
            }

            return res;
        }
    }
}
