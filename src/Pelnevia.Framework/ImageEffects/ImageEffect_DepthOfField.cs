using UnityEngine;

namespace Pelnevia.Framework.ImageEffects
{
    /// <summary>
    /// The depth of field image effect on a camera, which the camera code focuses. It keeps the focal distance the game
    /// sets; drawing it is the renderer's part.
    /// </summary>
    public class ImageEffect_DepthOfField : MonoBehaviour, IDepthOfField
    {
        /// <summary>The distance in front of the camera that is in focus.</summary>
        public float m_focalDistance;

        /// <summary>
        /// Only stores the distance; it is not clamped, so zero or negative values are kept as
        /// given.
        /// </summary>
        public void SetDOFFocalDistance(float distance)
        {
            m_focalDistance = distance;
        }
    }
}
