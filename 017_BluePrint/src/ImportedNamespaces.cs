// Company namespaces that 017's files import without using any of their types (MLFrame, Framework,
// GameLogic.Game.GameGlobalName, InteractComponents, BluePrintSaver). A namespace exists only through a
// type, so each holds one empty marker and nothing else.
namespace MLFrame { internal static class BluePrintImportMarker { } }
namespace Framework { internal static class BluePrintImportMarker { } }
namespace GameLogic.Game.GameGlobalName { internal static class BluePrintImportMarker { } }
namespace InteractComponents { internal static class BluePrintImportMarker { } }
namespace BluePrintSaver { internal static class BluePrintImportMarker { } }
