namespace GameResource { internal static class GameResourceNs { } }
namespace ServerModule { internal static class ServerModuleNs { } }
namespace ResourceManagement { internal static class ResourceManagementNs { } }
namespace RenderingPlugin { internal static class RenderingPluginNs { } }
namespace CoroutineTool { internal static class CoroutineToolNs { } }
namespace Game.Data { internal static class GameDataNs { } }
namespace VoxelTerrainCore.Script.Road { internal static class RoadNs { } }
namespace VoxelTerrainCore.Ceto.Common.Unity { internal static class UnityNs { } }
namespace VoxelTerrainCore.Ceto.Common.Containers { internal static class ContainersNs { } }
namespace VoxelTerrainCore.Ceto.Common.Collections.ObjectModel { internal static class ObjectModelNs { } }
namespace VoxelTerrainCore.Ceto.Spectrum { internal static class SpectrumNs { } }
namespace VoxelTerrainCore
{
}
namespace VoxelTerrainCore.Ceto
{
    // Stand-ins for the Ceto ocean asset's types that the kept interfaces name (third-party render asset; data only).
    public class WaveOverlay { }
    public class CameraData { }
}
namespace telnoVik
{
    /// <summary>How often a material is used on a road piece.</summary>
    public class MaterialFrequency { }
}
