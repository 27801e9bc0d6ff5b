// Namespaces GuiControlCreator and ElementBase import and use nothing of; one empty marker each.
namespace EpubParserMgr { internal class NamespaceMarker { } }
namespace HtmlParserMgr { internal class NamespaceMarker { } }
namespace QCustom { internal class NamespaceMarker { } }
namespace UIBook { internal class NamespaceMarker { } }
namespace RecordPlayer { internal class NamespaceMarker { } }
