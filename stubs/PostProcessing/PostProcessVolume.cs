// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing: PostProcessVolume, PostProcessProfile)
// (the package cannot be had here): nothing is rendered; volumes and profiles keep their settings and weights.

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A profile asset: its effect settings are art the stand-in does not render.</summary>
    public sealed class PostProcessProfile : ScriptableObject
    {
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        [Range(0f, 1f)] public float weight = 1f;
        public float priority;
    }
}
