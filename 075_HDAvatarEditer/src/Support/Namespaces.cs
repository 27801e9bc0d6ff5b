// Namespaces 075's files import and take no type from (the company's HD-avatar libraries). A namespace exists only
// through a type, so each holds this one empty marker and nothing else.

namespace ResInfo
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace Render.Arm
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace CharacterModuleCommon
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace _ResLoaderTask
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace XmlPropertyDataClass
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace XmlPropertyClass
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace XmlHelper
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace StructDefine
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace ResMgrPackage
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace ResData
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace MultiLoad
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace LoadRes
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace HDAvatarUtility
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace HDAvatar
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace GZFramework
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace GSharpXml
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace DevelopMentMode
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace Authority.Utility
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace TProject.ResTransfer
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}

namespace MultiLoadHelper
{
    /// <summary>Marks the namespace.</summary>
    internal static class NamespaceMarker { }
}





