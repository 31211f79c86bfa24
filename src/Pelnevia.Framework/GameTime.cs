using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework
{
    /// <summary>
    /// The game's clock. Game time runs with Unity's time while the game is playing and stands still while it is paused;
    /// the game starts playing. Next to it runs the timer (<see cref="timerTime"/>): the clock of a section run, which counts
    /// game time only between <see cref="TimeTrackingStart"/> and <see cref="TimeTrackingStop"/>.
    /// <see cref="CallDelayed"/> calls back after a span of Unity's time, paused or not: the screens shown over a paused run
    /// (pause menu, highscore) and the menus after a run (the game stays paused there) go on with their delayed calls.
    /// </summary>
    public static class GameTime
    {
        /// <summary>Lets calls made in the same frame as the due time count as due despite float rounding.</summary>
        private const float DUE_TOLERANCE = 1e-4f;

        private struct DelayedCall
        {
            public float dueTime;
            public int frame;
            public int order;
            public Action call;
        }

        private static bool s_playing = true;
        private static bool s_tracking;
        private static float s_time;
        private static float s_timerTime;
        private static float s_lastEngineTime;
        private static int s_nextOrder;
        private static readonly List<DelayedCall> s_delayedCalls = new List<DelayedCall>();
        private static GameTimeDriver s_driver;

        #region clocks

        /// <summary>Game time in seconds: Unity's time without the paused spans.</summary>
        public static float time
        {
            get
            {
                Advance();
                return s_time;
            }
        }

        /// <summary>The time of the current frame (or fixed step) while playing, zero while paused.</summary>
        public static float deltaTime
        {
            get { return s_playing ? Time.deltaTime : 0f; }
        }

        /// <summary>The fixed step while playing, zero while paused.</summary>
        public static float fixedDeltaTime
        {
            get { return s_playing ? Time.fixedDeltaTime : 0f; }
        }

        /// <summary>The section clock: game time counted while time tracking is on, since the last <see cref="ResetTimeTracking"/>.</summary>
        public static float timerTime
        {
            get
            {
                Advance();
                return s_timerTime;
            }
        }

        public static bool playing
        {
            get { return s_playing; }
        }

        public static void Pause()
        {
            // The span up to now is credited before the state flips; every other mutator does the
            // same.
            Advance();
            s_playing = false;
        }

        public static void Play()
        {
            Advance();
            s_playing = true;
        }

        #endregion

        #region time tracking

        /// <summary>Sets the section clock back to zero and stops it, until <see cref="TimeTrackingStart"/> starts it again.</summary>
        public static void ResetTimeTracking()
        {
            Advance();
            s_timerTime = 0f;
            s_tracking = false;
        }

        public static void TimeTrackingStart()
        {
            Advance();
            s_tracking = true;
        }

        public static void TimeTrackingStop()
        {
            Advance();
            s_tracking = false;
        }

        #endregion

        #region delayed calls

        /// <summary>
        /// Calls <paramref name="call"/> once <paramref name="seconds"/> of Unity's time have passed, in a later frame's update
        /// (never within this call). Calls due in the same frame run in the order of their due times, then in the order they were made.
        /// </summary>
        public static void CallDelayed(Action call, float seconds)
        {
            Advance();
            // The due time is in Unity's time, so a pause does not hold the call back. Zero or
            // negative seconds make the call run in the next frame's update.
            s_delayedCalls.Add(new DelayedCall { dueTime = Time.time + seconds, frame = Time.frameCount, order = s_nextOrder++, call = call });
            // Unity's null check is also true for a destroyed driver, so a destroyed driver is
            // created again here.
            if (s_driver == null)
            {
                s_driver = GameTimeDriver.Create();
            }
        }

        /// <summary>
        /// Runs the delayed calls that are due, each frame (from <see cref="GameTimeDriver"/>). Calls made by these calls
        /// run in a later frame at the earliest. A call that throws is logged and does not stop the others.
        /// </summary>
        internal static void RunDueCalls()
        {
            Advance();
            float now = Time.time;
            int frame = Time.frameCount;
            // The frame check holds back every call made in this frame, including calls made by
            // the calls below. They run one frame later at the earliest.
            List<DelayedCall> due = s_delayedCalls.FindAll(c => c.dueTime <= now + DUE_TOLERANCE && c.frame < frame);
            if (due.Count == 0)
            {
                return;
            }
            // The due calls are taken out before any of them runs, so a call that throws is not
            // run again. Calls added during the loop stay queued.
            s_delayedCalls.RemoveAll(c => c.dueTime <= now + DUE_TOLERANCE && c.frame < frame);
            // List.Sort is not stable, so the creation order breaks ties explicitly.
            due.Sort((a, b) => a.dueTime != b.dueTime ? a.dueTime.CompareTo(b.dueTime) : a.order.CompareTo(b.order));

            for (int i = 0; i < due.Count; i++)
            {
                try
                {
                    due[i].call();
                }
                catch (Exception e)
                {
                    Console.LogException(e);
                }
            }
        }

        #endregion

        /// <summary>Brings game time and the section clock up to Unity's time; paused spans are skipped.</summary>
        private static void Advance()
        {
            float engineTime = Time.time;
            // The first call counts from Unity's start, because the last engine time starts at
            // zero.
            float delta = engineTime - s_lastEngineTime;
            // This is updated while paused too, so the paused span is dropped rather than added at
            // the next Play.
            s_lastEngineTime = engineTime;
            if (s_playing)
            {
                s_time += delta;
                if (s_tracking)
                {
                    s_timerTime += delta;
                }
            }
        }
    }

    /// <summary>
    /// Hidden object that runs <see cref="GameTime"/>'s due delayed calls each frame; created with the first delayed call
    /// (and again if it was destroyed), kept across scene loads.
    /// </summary>
    internal sealed class GameTimeDriver : MonoBehaviour
    {
        public static GameTimeDriver Create()
        {
            GameObject obj = new GameObject("GameTime");
            // Hidden from the hierarchy and never saved with a scene. DontDestroyOnLoad keeps the
            // driver across scene loads.
            obj.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(obj);
            return obj.AddComponent<GameTimeDriver>();
        }

        private void Update()
        {
            GameTime.RunDueCalls();
        }
    }
}
