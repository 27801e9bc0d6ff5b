// Part of the Unity engine stand-in: the namespace UnityEngine.Profiling, which 110 and 131 import and use nothing of.
// Its profiler has no called members here.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
