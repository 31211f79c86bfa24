/*
 * Checks the conversion between section times in seconds and highscores in whole milliseconds, for
 * single values and arrays, in both directions.
 */
using Pelnevia.Downhill.Scoring;
using Xunit;

namespace Downhill.Tests.Scoring
{
    public class ScoreConverterTests
    {
        [Fact]
        public void SectionTimeBecomesMillisecondHighscoreRoundedUpAndBack()
        {
            // 12.3451 s is 12345.1 ms, which rounds up to 12346; likewise 61.5001 s gives 61501.
            Assert.Equal(12346, ScoreConverter.Time2Highscore(12.3451f));
            Assert.Equal(new long[] { 1000, 61501 }, ScoreConverter.Time2Highscore(new[] { 1f, 61.5001f }));
            Assert.Equal(12.345f, ScoreConverter.Highscore2Time(12345L), 4);
            float[] times = ScoreConverter.Highscore2Time(new long[] { 1000, 61501 });
            Assert.Equal(1f, times[0], 4);
            Assert.Equal(61.501f, times[1], 3);
        }
    }
}
