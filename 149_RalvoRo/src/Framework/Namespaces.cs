// Company namespaces 149's files import and use none of the types of (RalvoRo.AgentEntry, RalvoRo.Core and
// RalvoRo.VLabUIFramework in VLabDataManager; LabFramework in several files and in 147). A namespace exists only
// through a type, so each holds this one empty marker and nothing else.

namespace RalvoRo.AgentEntry
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace RalvoRo.Core
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace RalvoRo.VLabUIFramework
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace LabFramework
{
    /// <summary>Marks the namespace; nothing in the tree calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace RalvoRo.LabSystem
{
    /// <summary>Marks the namespace; 147's files import it and use none of its types.</summary>
    public static class NamespaceMarker { }
}
