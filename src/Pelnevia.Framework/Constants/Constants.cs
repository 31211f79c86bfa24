using UnityEngine;

namespace Pelnevia.Framework.Constants
{
    /// <summary>Common <see cref="Vector3"/> values, read from fields instead of built by a property on each use.</summary>
    public static class Vector3Constant
    {
        /// <summary>
        /// These fields are readonly, so assigning to a member (zero.x = 1) does not compile and
        /// the values hold for the program's life.
        /// </summary>
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 down = new Vector3(0f, -1f, 0f);
        public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);
    }

    /// <summary>Common <see cref="Vector2"/> values.</summary>
    public static class Vector2Constant
    {
        /// <summary>
        /// Assigning this field copies the struct, so a holder such as TrackRegionChecker may
        /// change its own copy.
        /// </summary>
        public static readonly Vector2 zero = new Vector2(0f, 0f);
    }

    /// <summary>Common <see cref="Vector2D"/> values.</summary>
    public static class Vector2DConstant
    {
        public static readonly Vector2D zero = new Vector2D(0f, 0f);
    }

    /// <summary>Common <see cref="Color"/> values.</summary>
    public static class ColorConstant
    {
        public static readonly Color black = new Color(0f, 0f, 0f, 1f);
        public static readonly Color white = new Color(1f, 1f, 1f, 1f);
        public static readonly Color blue = new Color(0f, 0f, 1f, 1f);
    }
}
