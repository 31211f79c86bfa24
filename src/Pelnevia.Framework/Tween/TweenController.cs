using System;

namespace Pelnevia.Framework.Tween
{
    /// <summary>
    /// Tweens a float from one value to another over a duration on Unity's unscaled time (<see cref="UnityEngine.Time.unscaledDeltaTime"/>, so that
    /// screens animate while the game is paused),
    /// handing each new value to an update callback once per frame, and calling an optional done callback at the end.
    /// A tween started with a duration of zero (or less) jumps to its end value at once.
    /// </summary>
    public static class TweenController
    {
        /// <summary>
        /// Ids only count up from 1, so a stale id never matches a newer tween, and stopping id 0
        /// matches nothing.
        /// </summary>
        private static int s_lastID = 0;
        private static TweenDriver s_driver;

        /// <summary>
        /// Starts a tween from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public static TweenID StartTween(float from, float to, float duration, Action<float> onUpdate, TweenTransition transition = TweenTransition.Linear)
        {
            return Start(from, to, duration, onUpdate, null, transition);
        }

        /// <summary>
        /// Starts a tween that replaces the tween <paramref name="replacedTween"/>, if that one still runs
        /// (the replaced tween is dropped without its done callback).
        /// </summary>
        public static TweenID StartTween(TweenID replacedTween, float from, float to, float duration, Action<float> onUpdate, TweenTransition transition)
        {
            return StartTween(replacedTween, from, to, duration, onUpdate, null, transition);
        }

        /// <summary>
        /// Starts a tween that replaces the tween <paramref name="replacedTween"/>, if that one still runs,
        /// and calls <paramref name="onDone"/> once it has reached its end value.
        /// </summary>
        public static TweenID StartTween(TweenID replacedTween, float from, float to, float duration, Action<float> onUpdate, Action onDone, TweenTransition transition)
        {
            // Stop only marks the old tween. It gets no further value, even if the driver is in
            // the middle of an update, and is removed after that update.
            Driver.Stop(replacedTween.value);
            return Start(from, to, duration, onUpdate, onDone, transition);
        }

        private static TweenID Start(float from, float to, float duration, Action<float> onUpdate, Action onDone, TweenTransition transition)
        {
            TweenID id = new TweenID(++s_lastID);
            // With zero or negative duration, both callbacks run inside this call and the driver
            // is never touched, so no hidden object is created.
            if (duration <= 0f)
            {
                onUpdate(to);
                if (onDone != null)
                {
                    onDone();
                }
                return id;
            }

            // The start value is delivered right away, so the target shows it before the first
            // frame.
            onUpdate(from);
            Driver.Add(new TweenDriver.Tween(id.value, from, to, duration, onUpdate, onDone, transition));
            return id;
        }

        /// <summary>
        /// The hidden object that runs the tweens each frame, created on first use (and again if it was destroyed).
        /// </summary>
        private static TweenDriver Driver
        {
            get
            {
                // Unity's == treats a destroyed object as null, so a destroyed driver is recreated
                // here; the tweens it held are lost.
                if (s_driver == null)
                {
                    s_driver = TweenDriver.Create();
                }
                return s_driver;
            }
        }
    }
}
