using UnityEngine;

namespace Pelnevia.Framework.ImageEffects
{
    /// <summary>
    /// The image effect on the play camera that shows the rider's fatigue. It keeps the strength the game sets;
    /// drawing it is the renderer's part.
    /// </summary>
    public class ImageEffect_Fatigue : MonoBehaviour
    {
        /// <summary>How strongly the fatigue shows: 0 is none.</summary>
        public float m_strength;
    }
}
