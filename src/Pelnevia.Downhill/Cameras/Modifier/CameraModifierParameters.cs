/*
 * Serializable min/max camera distance, pitch and vertical shift, with an absolute flag and an
 * influence weight.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Cameras.Modifier
{
    [System.Serializable]
    public struct CameraModifierParameters
    {
        /// <summary>
        /// Public but hidden from the Inspector.
        /// </summary>
        [HideInInspector] public float influence;

        public bool absolute;

        public float distanceMin;
        public float distanceMax;

        public float pitchMin;
        public float pitchMax;

        public float verticalShiftMin;
        public float verticalShiftMax;
    }
}
