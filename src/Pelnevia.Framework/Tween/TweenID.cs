namespace Pelnevia.Framework.Tween
{
    /// <summary>
    /// Handle of a tween started with <see cref="TweenController.StartTween(float, float, float, System.Action{float}, TweenTransition)"/>.
    /// Passing it back to StartTween replaces that tween, if it still runs. The default value stands for no tween.
    /// </summary>
    public struct TweenID
    {
        private readonly int m_value;

        internal TweenID(int value)
        {
            m_value = value;
        }

        internal int value
        {
            get { return m_value; }
        }
    }
}
