// The kit's namespace ND.Plugins.Kit, which 099's panels import and use nothing of: a marker only.
namespace ND.Plugins.Kit
{
    /// <summary>Marks the namespace ND.Plugins.Kit.</summary>
    public static class NamespaceMarker { }
}
