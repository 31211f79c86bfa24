// Stand-in for Unity's UnityEngine.AudioClip (the real engine cannot be had here): a blank placeholder asset that knows its length.
//
// Asset (Resources/<path>.json): { "type": "UnityEngine.AudioClip", "length": 1.5 }
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Length of the clip in seconds (read from the asset).</summary>
        public float length { get; private set; }
    }
}
