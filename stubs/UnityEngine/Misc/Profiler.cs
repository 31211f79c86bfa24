// Stand-in for Unity's UnityEngine.Profiling (the real engine cannot be had here): the game only imports the namespace.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
