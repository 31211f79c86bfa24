/*
 * Feeds the game's update check a version answer and reads the host's screens and the captured
 * console log. The answer comes either from a temporary file named by DOWNHILL_UPDATE_URL or from
 * a local HTTP listener that answers late. A newer version must show the notice, whose button
 * opens the answer's update link. The same version or no answer must leave the notice away. Both
 * helpers clear the variable in finally, so later tests start without an update source.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Downhill.Tests.UI
{
    /// <summary>
    /// The update check reads the update server's answer from the file DOWNHILL_UPDATE_URL names; the notice comes
    /// 5 s after the splash (UIManager) and 5 s more (UpdateNotifier), and stays 10 s.
    /// </summary>
    public class UpdateNoticeTests
    {
        /// <summary>
        /// The quotes match the label as the host prints it, not a mention in some log line.
        /// </summary>
        private const string Notice = "\"A new version of the game is available.\"";

        [Fact]
        public void ANewerVersionShowsTheNoticeWhoseButtonOpensTheUpdate()
        {
            string log;
            // Using the class summary's 5 s plus 5 s, the first screen at about 9 s comes before
            // the notice, and the second at about 13 s falls within its 10 s display.
            string[] screens = WithUpdateServer("{ \"majorRelease\": 1, \"patchLevel\": 1, \"buildNumber\": 0, \"updateURL\": \"https://example.org/update\" }",
                out log, "wait 1", "key Return", "wait 8", "screen", "wait 4", "screen", "click UpdateButton", "screen").Split("camera ");

            Assert.DoesNotContain(Notice, screens[1]);
            Assert.Contains(Notice, screens[2]);
            // The click opens the answer's updateURL, as the log shows, and the third screen has
            // the notice closed.
            Assert.Contains("Application.OpenURL https://example.org/update", log);
            Assert.DoesNotContain(Notice, screens[3]);
        }

        [Fact]
        public void TheSameVersionOrAnUnreachableServerShowsNoNotice()
        {
            string log;
            // After 14 s of play, well past the notice's delay, the status must be Same and the
            // screen must have no notice.
            string output = WithUpdateServer("{ \"majorRelease\": 1, \"patchLevel\": 0, \"buildNumber\": 1 }", out log, "wait 1", "key Return", "wait 13", "screen");
            Assert.Equal(Pelnevia.Framework.VersionDifference.Same, Pelnevia.Framework.Version.VersionStatus);
            Assert.DoesNotContain(Notice, output);

            // With null no file is written, so the read fails: the status stays Unknown and the
            // failure is logged.
            output = WithUpdateServer(null, out log, "wait 1", "key Return", "wait 13", "screen");
            Assert.Equal(Pelnevia.Framework.VersionDifference.Unknown, Pelnevia.Framework.Version.VersionStatus);
            Assert.Contains("Version check failed", log);
            Assert.DoesNotContain(Notice, output);
        }

        [Fact]
        public void AnAnswerComingAfterTheNoticesDelayShowsTheNoticeOnlyForANewerVersion()
        {
            Assert.DoesNotContain(Notice, AnswerLate("{ \"majorRelease\": 1, \"patchLevel\": 0, \"buildNumber\": 1 }"));
            Assert.Contains(Notice, AnswerLate("{ \"majorRelease\": 1, \"patchLevel\": 1, \"buildNumber\": 0 }"));
        }

        /// <summary>
        /// Plays until the notice has waited its delay while the update server (on this machine) holds its answer back,
        /// then lets the server answer; returns the screen a second after the answer came.
        /// </summary>
        private static string AnswerLate(string answer)
        {
            // Port 0 lets the system pick a free port; the probe is stopped at once so
            // HttpListener can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(address);
                server.Start();
                // The request is accepted but not answered, so the game's check stays pending
                // while it plays.
                Task<HttpListenerContext> request = server.GetContextAsync();
                Environment.SetEnvironmentVariable("DOWNHILL_UPDATE_URL", address + "version.json");
                try
                {
                    // About 12 s of play, past the notice's 10 s delay; with no answer yet, the
                    // status must still be Unknown.
                    TestEngine.Play("wait 1", "key Return", "wait 11");
                    Assert.Equal(Pelnevia.Framework.VersionDifference.Unknown, Pelnevia.Framework.Version.VersionStatus);

                    // Result blocks until the game's request has reached the listener.
                    HttpListenerContext context = request.Result;
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    Stopwatch waited = Stopwatch.StartNew();
                    // The answer is handled outside the game loop, so the game advances 0.02 s at
                    // a time with 10 ms sleeps until the status changes, giving up after 10 s of
                    // real time.
                    while (Pelnevia.Framework.Version.VersionStatus == Pelnevia.Framework.VersionDifference.Unknown && waited.Elapsed.TotalSeconds < 10)
                    {
                        TestEngine.Continue("wait 0.02");
                        Thread.Sleep(10);
                    }
                    // One more second of play gives a newer version's notice time to appear after
                    // the late answer.
                    return TestEngine.Continue("wait 1", "screen");
                }
                finally
                {
                    // Cleared so later tests have no update URL; the using block disposes of the
                    // listener.
                    Environment.SetEnvironmentVariable("DOWNHILL_UPDATE_URL", null);
                }
            }
        }

        /// <summary>
        /// Plays the commands with the update server's answer in a file (null: no file, the server cannot be reached);
        /// returns what the host printed, and the game's log.
        /// </summary>
        private static string WithUpdateServer(string answer, out string log, params string[] commands)
        {
            // A fresh GUID name gives each call its own answer file.
            string file = Path.Combine(Path.GetTempPath(), "downhill-tests", Guid.NewGuid().ToString("N") + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (answer != null)
            {
                File.WriteAllText(file, answer);
            }
            TextWriter console = Console.Out;
            StringWriter logged = new StringWriter();
            // The file's path as a file URI; with a null answer it names a file that does not
            // exist.
            Environment.SetEnvironmentVariable("DOWNHILL_UPDATE_URL", new Uri(file).AbsoluteUri);
            Console.SetOut(logged);
            try
            {
                return TestEngine.Play(commands);
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("DOWNHILL_UPDATE_URL", null);
                log = logged.ToString();
            }
        }
    }
}
