using UnityEngine;

namespace Pelnevia.Framework.Tween
{
    /// <summary>
    /// The curve a tween follows from its start value (0) to its end value (1).
    /// </summary>
    public enum TweenTransition
    {
        /// <summary>Constant speed.</summary>
        Linear,
        /// <summary>Starts fast and slows down into the end value (quadratic).</summary>
        EaseOut,
        /// <summary>Speeds up, then slows down into the end value (smoothstep).</summary>
        EaseBoth,
        /// <summary>Smoothstep applied twice: softer at both ends, steeper in the middle.</summary>
        EaseBothDouble,
        /// <summary>Shoots past the end value by about 10% and settles back onto it.</summary>
        Overshoot,
        /// <summary>Moves backwards first (by about 15%), then eases out into the end value without overshooting.</summary>
        AnticipateAndEaseOut
    }

    /// <summary>
    /// The easing formulas of <see cref="TweenTransition"/>.
    /// </summary>
    internal static class TweenTransitionCurves
    {
        private const float OVERSHOOT = 1.70158f;
        private const float ANTICIPATION = 4f;

        /// <summary>
        /// Maps the linear progress (0..1) to the eased progress: 0 at the start, 1 at the end.
        /// </summary>
        public static float Evaluate(TweenTransition transition, float t)
        {
            t = Mathf.Clamp01(t);
            switch (transition)
            {
                case TweenTransition.EaseOut:
                    return 1f - (1f - t) * (1f - t);

                case TweenTransition.EaseBoth:
                    return SmoothStep(t);

                case TweenTransition.EaseBothDouble:
                    return SmoothStep(SmoothStep(t));

                case TweenTransition.Overshoot:
                    float u = t - 1f;
                    return 1f + (OVERSHOOT + 1f) * u * u * u + OVERSHOOT * u * u;

                case TweenTransition.AnticipateAndEaseOut:
                    return 1f - (1f - t) * (1f - t) * (1f + ANTICIPATION * t);

                default:
                    return t;
            }
        }

        private static float SmoothStep(float t)
        {
            return t * t * (3f - 2f * t);
        }
    }
}
