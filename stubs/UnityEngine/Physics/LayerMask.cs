// Stand-in for Unity's UnityEngine.LayerMask and the project's layer names (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A bit mask of layers (bit n = layer n). Converts to and from int both ways.
    /// In an asset a LayerMask field is written as its number, e.g. <c>"m_groundLayerMask": 512</c> (layer 9, Ground).
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Stands for the project's Tags and Layers settings (not among the scripts): Unity's
        /// built-in layers 0..5, then the game's user layers from 8 on, named as the code names them
        /// (LayerCollection, LayerMask.GetMask calls). "Water" is the built-in layer 4.
        /// </summary>
        private static readonly string[] s_layerNames =
        {
            "Default",              // 0
            "TransparentFX",        // 1
            "Ignore Raycast",       // 2
            "",                     // 3
            "Water",                // 4
            "UI",                   // 5
            "",                     // 6
            "",                     // 7
            "Bike",                 // 8
            "Ground",               // 9
            "Obstacle",             // 10
            "EnvironmentOther",     // 11
            "TrackRegion",          // 12
            "TrackRegionChecker",   // 13
            "CameraModifier",       // 14
            "PostProcessing",       // 15
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_mask = intVal;
            return mask;
        }

        /// <summary>The layer index of a layer name, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(s_layerNames, layerName);
        }

        /// <summary>The mask of the named layers; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
