using UnityEngine;

namespace Pelnevia.Framework.UI
{
    /// <summary>
    /// How the screen is held, from its size.
    /// </summary>
    public static class DeviceOrientationInfo
    {
        /// <summary>True while the screen is wider than high.</summary>
        public static bool isLandscape
        {
            // A square screen counts as portrait, since equal sides are not wider.
            get { return Screen.width > Screen.height; }
        }
    }
}
