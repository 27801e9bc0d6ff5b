// The part's files import these company namespaces and use none of their types (as 130 does with SRGaze);
// each is marked here so that its import resolves.
namespace SRPerformance.Core
{
    internal static class CoreNamespace
    {
    }
}

namespace SRPerformance.Common
{
    internal static class CommonNamespace
    {
    }
}

namespace MinoLix.Core
{
    internal static class CoreNamespace
    {
    }
}

namespace MinoLix.Controller
{
    internal static class ControllerNamespace
    {
    }
}

namespace MinoLix.Manager
{
    internal static class ManagerNamespace
    {
    }
}

namespace SRMathUtility
{
    internal static class SRMathUtilityNamespace
    {
    }
}

namespace LibSR.DataStructures
{
    internal static class DataStructuresNamespace
    {
    }
}

namespace LibTomato.GameFramework.EventManager
{
    internal static class EventManagerNamespace
    {
    }
}

namespace SRInputDeviceLib.SRVLInputEventData
{
    internal static class SRVLInputEventDataNamespace
    {
    }
}

namespace SRInputPerformanceLib.SRILifecycleComponent
{
    internal static class SRILifecycleComponentNamespace
    {
    }
}

namespace VL.VLUnity
{
    internal static class VLUnityNamespace
    {
    }
}

namespace VL.VL3D.Interactive
{
    internal static class InteractiveNamespace
    {
    }
}
