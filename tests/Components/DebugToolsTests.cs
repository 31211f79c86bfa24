/*
 * Plays a short session that adds the event log, the frame-rate limiter, a test event and the
 * event-manager GUI through TestEngine "add" commands. It then checks the screen dumps, the Unity
 * log messages and the newly appended end of the event log file. The target frame rate is a global
 * Unity setting, so it is reset in finally, and the log callback is removed there too.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Components
{
    public class DebugToolsTests
    {
        [Fact]
        public void ToolsAddedThroughTheHostLogSwitchTheFrameRateAndRemoveThemselves()
        {
            string logFile = Path.Combine(Application.dataPath, "eventLog.txt");
            // Recording the file's length before the run means only text appended by this run is
            // read back later.
            long logLength = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
            List<string> messages = new List<string>();
            Application.LogCallback collect = (message, stack, type) => messages.Add(message);
            Application.logMessageReceived += collect;
            try
            {
                string[] screens = TestEngine.Play("wait 1", "add Tools EventLog", "add Tools LimitFPS", "add Tools/Test TestEvent",
                    "add Tools/Gui EventManager_GUI", "wait 0.1", "click 30 fps", "wait 0.1", "screen", "click unlimited", "wait 0.1", "screen")
                    .Split("camera ");

                Assert.Contains("[30 fps]", screens[1]);
                Assert.Contains("\"Current FPS Limit: 30\"", screens[1]);
                Assert.Contains("\"Current FPS Limit: -1\"", screens[2]);
                Assert.Single(messages, m => m.Contains("On on triggered..."));
                // The Tools/Gui object must be gone by the end of the run.
                Assert.Null(GameObject.Find("Tools/Gui"));
                string log = File.ReadAllText(logFile).Substring((int)logLength);
                Assert.Contains(": Start: Event log system started", log);
                Assert.Contains(": Enable: Event log system enabled (OnEnable)", log);
            }
            finally
            {
                Application.logMessageReceived -= collect;
                Application.targetFrameRate = -1;
            }
        }
    }
}
