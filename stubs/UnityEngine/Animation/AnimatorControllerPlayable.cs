// Stand-in for Unity 5's UnityEngine.Experimental.Director.AnimatorControllerPlayable (the real engine cannot be had here).
namespace UnityEngine.Experimental.Director
{
    /// <summary>
    /// Handed to the Playable forms of the StateMachineBehaviour callbacks. The game's overrides of those forms
    /// ignore it, so it carries nothing.
    /// </summary>
    public struct AnimatorControllerPlayable
    {
    }
}
