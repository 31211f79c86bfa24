using Pelnevia.Downhill;
using Xunit;

namespace Downhill.Tests.Debugging
{
    public class CheatsTests
    {
        private static readonly string[] s_firstSectionThenPageUp = { "wait 1", "key Return", "wait 2", "key Return", "wait 2",
            "key RightArrow", "key Return", "wait 5", "key PageUp", "wait 3" };

        [Fact]
        public void WithCheatsEnabledPageUpWinsTheSection()
        {
            GameConfig.ActiveConfig.cheatsEnabled = true;
            try
            {
                TestEngine.Play(s_firstSectionThenPageUp);

                Assert.Equal(1, RouteManager.currentSection);
                System.IO.StringWriter output = new System.IO.StringWriter();
                Downhill.Host.Host.Execute("key PageUp", output);
                Downhill.Host.Host.Execute("wait 3", output);
                Downhill.Host.Host.Execute("screen", output);
                Assert.Contains("\"Finish\"", output.ToString());
            }
            finally
            {
                GameConfig.ActiveConfig.cheatsEnabled = false;
            }
        }

        [Fact]
        public void WithoutCheatsEnabledPageUpDoesNothing()
        {
            TestEngine.Play(s_firstSectionThenPageUp);

            Assert.Equal(0, RouteManager.currentSection);
        }
    }
}
