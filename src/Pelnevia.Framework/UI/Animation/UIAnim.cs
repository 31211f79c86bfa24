using UnityEngine;

namespace Pelnevia.Framework.UI.Animation
{
    /// <summary>
    /// A UI element that animates itself in (<see cref="PopIn"/>) and out (<see cref="PopOut"/>).
    /// Screens call <see cref="Initialize"/> once, which hides the element until its first PopIn.
    /// </summary>
    public abstract class UIAnim : MonoBehaviour
    {
        /// <summary>
        /// Puts the element into its hidden state, ready for the first PopIn.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Shows the element over <paramref name="duration"/> seconds (at once for 0).
        /// </summary>
        public abstract void PopIn(float duration);

        /// <summary>
        /// Hides the element over <paramref name="duration"/> seconds (at once for 0).
        /// </summary>
        public abstract void PopOut(float duration);
    }
}
