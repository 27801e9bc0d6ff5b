// Namespaces 030 imports (a skinnable-controls sample and the resource factory's) and uses nothing of; one empty marker each.
namespace WindowsFormsApp1 { internal class NamespaceMarker { } }
namespace WindowsFormsApp1.VLSkinableControls { internal class NamespaceMarker { } }
namespace ResFactory { internal class NamespaceMarker { } }
