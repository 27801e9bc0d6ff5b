// Namespaces that BPOnMouseDown imports without using any of their types (SRF, SRInput). A namespace exists only
// through a type, so each holds one empty marker and nothing else.
namespace SRF { internal static class BluePrintImportMarker { } }
namespace SRInput { internal static class BluePrintImportMarker { } }
