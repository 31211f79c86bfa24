// Stand-in for Unity's player loop (the real engine cannot be had here): runs frames of simulated time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// The frame loop of the stand-in engine. Each frame advances simulated time by 1/60 s:
    /// Start, FixedUpdate and physics (as many fixed steps as the time allows), Update, coroutines,
    /// the engine's own components, LateUpdate, OnGUI, end of frame, then destruction.
    /// </summary>
    public static partial class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static float s_fixedAccumulator;

        static partial void StepPhysics();
        static partial void BeginInputFrame();
        static partial void EndInputFrame();

        /// <summary>Builds scene 0 ("gameplay") with the given builder and runs nothing yet.</summary>
        public static void Boot(Action buildScene0)
        {
            s_fixedAccumulator = 0f;
            SceneRegistry.Reset(buildScene0);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.s_frameCount++;
            Time.s_deltaTime = FrameTime;
            Time.s_time += FrameTime;
            BeginInputFrame();

            ForEachBehaviour(b => Lifecycle.CallStart(b), false);

            s_fixedAccumulator += FrameTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                ForEachBehaviour(b =>
                {
                    Lifecycle.Call(b, "FixedUpdate");
                    b.EngineFixedUpdate();
                }, true);
                StepPhysics();
                Time.s_inFixedStep = false;
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
            }

            ForEachBehaviour(b => Lifecycle.Call(b, "Update"), true);
            Coroutines.Resume(Coroutines.Phase.Update);
            ForEachBehaviour(b => b.EngineUpdate(), true);
            ForEachBehaviour(b => Lifecycle.Call(b, "LateUpdate"), true);
            GUILayout.BeginPass();
            ForEachBehaviour(b => Lifecycle.Call(b, "OnGUI"), true);
            GUILayout.EndPass();
            SceneRegistry.ProcessLoads();
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroyQueue();
            EndInputFrame();
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Sends OnApplicationQuit to every script, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            ForEachBehaviour(b => Lifecycle.Call(b, "OnApplicationQuit"), false);
        }

        private static void ForEachBehaviour(Action<Behaviour> action, bool startedOnly)
        {
            foreach (GameObject go in SceneRegistry.LiveObjects().ToList())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && !b.m_destroyed && b.enabled && b.m_awoken && go.activeInHierarchy && (b.m_started || !startedOnly))
                    {
                        action(b);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.s_time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due = s_destroyQueue.Where(p => p.Value <= Time.s_time + 1e-6f).ToList();
            s_destroyQueue.RemoveAll(due.Contains);
            foreach (KeyValuePair<Object, float> pair in due)
            {
                if (pair.Key)
                {
                    Lifecycle.DestroyNow(pair.Key);
                }
            }
        }
    }
}
