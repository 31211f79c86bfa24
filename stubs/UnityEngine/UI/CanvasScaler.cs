// Stand-in for Unity's UnityEngine.UI.CanvasScaler (the real engine cannot be had here).
//
// Gives its Canvas the scale factor: a constant one, or one that fits a reference resolution to the screen,
// blending width and height by m_matchWidthOrHeight (0 = width, 1 = height) on a logarithmic scale.
// JSON: {"type": "UnityEngine.UI.CanvasScaler", "m_uiScaleMode": "ScaleWithScreenSize",
//        "m_referenceResolution": [1920, 1080], "m_matchWidthOrHeight": 0.5}
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1
        }

        [SerializeField]
        private ScaleMode m_uiScaleMode = ScaleMode.ConstantPixelSize;

        [SerializeField]
        private float m_scaleFactor = 1f;

        [SerializeField]
        private Vector2 m_referenceResolution = new Vector2(800f, 600f);

        [SerializeField]
        private float m_matchWidthOrHeight;

        internal float ComputeScaleFactor()
        {
            if (m_uiScaleMode == ScaleMode.ConstantPixelSize || m_referenceResolution.x <= 0f || m_referenceResolution.y <= 0f)
            {
                return m_scaleFactor;
            }
            double logWidth = Math.Log(Screen.width / m_referenceResolution.x, 2.0);
            double logHeight = Math.Log(Screen.height / m_referenceResolution.y, 2.0);
            return (float)Math.Pow(2.0, logWidth + (logHeight - logWidth) * m_matchWidthOrHeight);
        }
    }
}
