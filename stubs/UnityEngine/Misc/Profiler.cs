// Stand-in for Unity's UnityEngine.Profiling.Profiler (the real engine cannot be had here): there is no profiler to record samples.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
