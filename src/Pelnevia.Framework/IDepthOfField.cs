namespace Pelnevia.Framework
{
    /// <summary>
    /// A depth of field effect on a camera that the camera code can focus.
    /// </summary>
    public interface IDepthOfField
    {
        /// <summary>Focuses the effect at <paramref name="distance"/> (world units in front of the camera).</summary>
        void SetDOFFocalDistance(float distance);
    }
}
