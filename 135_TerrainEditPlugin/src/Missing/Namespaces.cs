// Namespaces 135's files import and use nothing from (154 holds none of them).
namespace VoxelTerrainCore.UI { internal static class UINs { } }
namespace VoxelTerrainCore.UI.Panels { internal static class PanelsNs { } }
namespace VoxelTerrainCore.Util { internal static class UtilNs { } }
namespace VoxelTerrainCore.LogicBlock { internal static class LogicBlockNs { } }
