// The label-setter namespaces EPubInfo.cs imports and uses nothing of; one empty marker.
namespace EpubFactory.Scripts.LabelSetter.Setters { internal class NamespaceMarker { } }
