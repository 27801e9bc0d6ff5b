// Namespaces 036 imports (GuiControlCreator, ElementBase, the resource builders) and uses nothing of; one empty marker each.
namespace EpubParserMgr { internal class NamespaceMarker { } }
namespace HtmlParserMgr { internal class NamespaceMarker { } }
namespace QCustom { internal class NamespaceMarker { } }
namespace UIBook { internal class NamespaceMarker { } }
namespace RecordPlayer { internal class NamespaceMarker { } }
