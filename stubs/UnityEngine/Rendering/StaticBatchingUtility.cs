// Stand-in for Unity's UnityEngine.StaticBatchingUtility (the real engine cannot be had here): no renderer, nothing to combine.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
