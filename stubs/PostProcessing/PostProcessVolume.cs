// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing: PostProcessVolume, PostProcessProfile)
// (the package cannot be had here): nothing is rendered; volumes and profiles keep their settings and weights.
//
// Profile asset (Resources/<path>.json):
// { "type": "UnityEngine.Rendering.PostProcessing.PostProcessProfile",
//   "settings": [ { "type": "UnityEngine.Rendering.PostProcessing.DepthOfField", "focusDistance": { "value": 8, "overrideState": true } } ] }
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>The profile's settings of type T, if it has them.</summary>
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        [Range(0f, 1f)] public float weight = 1f;
        public float priority;
    }
}
