// Part of the Unity engine stand-in (stubs/UnityEngine): the legacy Animation component, which 129's asset loaders hand
// out (always null there). Nothing is animated.
namespace UnityEngine
{
    public partial class Animation : Behaviour
    {
    }
}
