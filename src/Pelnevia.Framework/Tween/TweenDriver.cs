using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Tween
{
    /// <summary>
    /// Hidden frame driver of <see cref="TweenController"/>: advances the running tweens on Unity's time each frame.
    /// Tweens started during an update run from the next frame on; stopped ones are removed after the update.
    /// </summary>
    internal class TweenDriver : MonoBehaviour
    {
        internal class Tween
        {
            public readonly int id;
            public readonly float from;
            public readonly float to;
            public readonly float duration;
            public readonly Action<float> onUpdate;
            public readonly Action onDone;
            public readonly TweenTransition transition;
            /// <summary>
            /// Unscaled seconds run so far; on the last frame it may pass duration.
            /// </summary>
            public float elapsed;
            public bool stopped;

            public Tween(int id, float from, float to, float duration, Action<float> onUpdate, Action onDone, TweenTransition transition)
            {
                this.id = id;
                this.from = from;
                this.to = to;
                this.duration = duration;
                this.onUpdate = onUpdate;
                this.onDone = onDone;
                this.transition = transition;
            }
        }

        private readonly List<Tween> m_tweens = new List<Tween>();

        public static TweenDriver Create()
        {
            GameObject obj = new GameObject("TweenController");
            // Hidden, not saved with the scene and kept across scene loads, so tweens outlive the
            // screen that started them.
            obj.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(obj);
            return obj.AddComponent<TweenDriver>();
        }

        public void Add(Tween tween)
        {
            m_tweens.Add(tween);
        }

        /// <summary>
        /// Stops the tween with that id, if it still runs; its done callback is not called.
        /// </summary>
        public void Stop(int id)
        {
            // Only marks the tween: removing it here would shift the indices Update is looping
            // over when a callback calls Stop.
            for (int i = 0; i < m_tweens.Count; i++)
            {
                if (m_tweens[i].id == id)
                {
                    m_tweens[i].stopped = true;
                }
            }
        }

        private void Update()
        {
            float deltaTime = Time.unscaledDeltaTime;
            // The count is taken once, so tweens added by callbacks during this update wait for
            // the next frame.
            int count = m_tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = m_tweens[i];
                if (tween.stopped)
                {
                    continue;
                }

                tween.elapsed += deltaTime;
                float progress = tween.elapsed / tween.duration;
                // For example, duration 0.5 and elapsed 0.52 give progress 1.04, which counts as
                // done; the exact end value is sent instead of the curve's.
                bool done = progress >= 1f;
                try
                {
                    float eased = TweenTransitionCurves.Evaluate(tween.transition, progress);
                    tween.onUpdate(done ? tween.to : Mathf.LerpUnclamped(tween.from, tween.to, eased));

                    // A callback may have stopped its own tween; then the done callback is
                    // skipped.
                    if (done && !tween.stopped)
                    {
                        tween.stopped = true;
                        if (tween.onDone != null)
                        {
                            tween.onDone();
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failing callback ends its own tween only, not the others.
                    tween.stopped = true;
                    Console.LogException(e);
                }
            }
            // Removal waits until after the loop so indices stay stable while callbacks run.
            m_tweens.RemoveAll(t => t.stopped);
        }
    }
}
