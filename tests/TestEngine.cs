using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Downhill.Tests
{
    /// <summary>
    /// Starts the stand-in engine with an empty scene 0 and fresh saved data, as a new process would: nothing kept from
    /// another test (objects kept across loads, event listeners, the screens' cache that the game's own reboot clears).
    /// </summary>
    public static class TestEngine
    {
        public static void Boot(Action buildScene0 = null)
        {
            string data = Path.Combine(Path.GetTempPath(), "downhill-tests", Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("DOWNHILL_DATA_PATH", data);
            Devices.Reset();
            foreach (GameObject root in SceneRegistry.LiveObjects().Where(go => go.transform.parent == null).ToList())
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
            ScreenBase.Reboot();
            ((IDictionary)typeof(EventManager).GetField("s_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            EngineLoop.Boot(buildScene0 ?? (() => { }));
        }

        /// <summary>Starts the game as the host does and runs its commands; returns what the host printed.</summary>
        public static string Play(params string[] commands)
        {
            Boot(Downhill.Host.Host.BuildScene0);
            EngineLoop.Frame();
            StringWriter output = new StringWriter();
            foreach (string command in commands)
            {
                Downhill.Host.Host.Execute(command, output);
            }
            return output.ToString();
        }
    }
}
