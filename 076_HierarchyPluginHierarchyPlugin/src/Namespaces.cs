// The namespace of the plug-in's Unity folder (Assets/HierarchyPlugin/HierarchyPlugin), which VLEditorConfigMgr.cs imports
// and uses nothing of.
namespace Assets.HierarchyPlugin.HierarchyPlugin
{
}
