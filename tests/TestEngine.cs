using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

namespace Downhill.Tests
{
    /// <summary>
    /// Starts the stand-in engine with an empty scene 0 and fresh saved data, as a new process would: nothing kept from
    /// another test (objects kept across loads, event listeners, the screens' cache that the game's own reboot clears,
    /// the save game read at the first use, the update check's answer, the engine's quality level and random numbers, the game's clock
    /// playing with the section clock stopped and no delayed calls).
    /// </summary>
    public static class TestEngine
    {
        /// <summary>
        /// Starts the engine as a new process would; with <paramref name="keepData"/> the saved data of the run before
        /// stays, as when the game is started again.
        /// </summary>
        public static void Boot(Action buildScene0 = null, bool keepData = false)
        {
            // A new empty data folder is made unless data is kept and one is already set, so
            // keepData on a first boot still starts empty.
            if (!keepData || string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("DOWNHILL_DATA_PATH")))
            {
                string data = Path.Combine(Path.GetTempPath(), "downhill-tests", Guid.NewGuid().ToString("N"));
                System.Environment.SetEnvironmentVariable("DOWNHILL_DATA_PATH", data);
            }
            // Clearing the singleton makes the next use read the save game from disk again.
            typeof(SaveManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // With the status Unknown, an earlier test's update answer no longer counts.
            typeof(Pelnevia.Framework.Version).GetField("s_versionStatus", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Pelnevia.Framework.VersionDifference.Unknown);
            // Boot starts at the top quality level; QualityTests counts down from there.
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, true);
            // A fixed seed makes random outcomes repeat from run to run.
            UnityEngine.Random.InitState(0);
            Devices.Reset();
            // The roots are collected with ToList before any is destroyed, so the live list is
            // never enumerated while it changes. Destroying a root also takes its children.
            foreach (GameObject root in SceneRegistry.LiveObjects().Where(go => go.transform.parent == null).ToList())
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
            ScreenBase.Reboot();
            ((IDictionary)typeof(EventManager).GetField("s_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Pelnevia.Framework.GameTime.Play();
            Pelnevia.Framework.GameTime.TimeTrackingStop();
            Pelnevia.Framework.GameTime.ResetTimeTracking();
            ((IList)typeof(Pelnevia.Framework.GameTime).GetField("s_delayedCalls", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            EngineLoop.Boot(buildScene0 ?? (() => { }));
        }

        /// <summary>Starts the game as the host does and runs its commands; returns what the host printed.</summary>
        public static string Play(params string[] commands)
        {
            return Run(false, commands);
        }

        /// <summary>As <see cref="Play"/>, with the saved data the run before left: the game started again.</summary>
        public static string PlayAgain(params string[] commands)
        {
            return Run(true, commands);
        }

        private static string Run(bool keepData, string[] commands)
        {
            Boot(Downhill.Host.Host.BuildScene0, keepData);
            // One frame runs so that scene 0 has started before the first command.
            EngineLoop.Frame();
            return Continue(commands);
        }

        /// <summary>Runs more of the host's commands in the game that runs; returns what the host printed.</summary>
        public static string Continue(params string[] commands)
        {
            // A new writer is made per call, so the text returned is only what these commands
            // printed.
            StringWriter output = new StringWriter();
            foreach (string command in commands)
            {
                Downhill.Host.Host.Execute(command, output);
            }
            return output.ToString();
        }
    }
}
