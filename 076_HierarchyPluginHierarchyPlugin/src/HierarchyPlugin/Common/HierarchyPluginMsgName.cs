/*
 * Defines the string keys for hierarchy events such as right clicks, double clicks, selection,
 * locking, node changes, show or hide, rename, focus, pointer and drag. Each value is distinct, so
 * a sender and its listeners must use the same constant to match.
 */
namespace HierarchyPlugin.Common
{
public class HierarchyPluginMsgName{
    public const string HIERARCHY_PLUGIN_RIGHT_UP_CLICK_MSG = "Hierarchy_Plugin_Right_Up_Click";
    public const string HIERARCHY_PLUGIN_DOUBLE_CLICK_MSG = "Hierarchy_Plugin_Double_Click";
    public const string HIERARCHY_PLUGIN_RIGHT_ITEM_CLICK_MSG = "Hierarchy_Plugin_Right_Item_Click";
    public const string HIERARCHY_PLUGIN_SELECT_ITEM_MSG = "Hierarchy_Plugin_Select_Item";
    public const string HIERARCHY_PLUGIN_LOCK_ITEM_CLICK_MSG = "Hierarchy_Plugin_Lock_Item_Click";
    public const string HIERARCHY_PLUGIN_NODE_CHANGE_MSG = "Hierarchy_Plugin_Node_Change";
    public const string HIERARCHY_PLUGIN_ROOT_NODE_MSG = "Hierarchy_Plugin_Root_Node_Change";
    public const string HIERARCHY_PLUGIN_SHOW_OR_HIDE_MSG = "Hierarchy_Plugin_Show_Or_Hide_Click";
    public const string HIERARCHY_PLUGIN_ON_RENAME_MSG = "Hierarchy_Plugin_On_Rename_Item";
    public const string HIERARCHY_PLUGIN_ON_FOCOUS_MSG = "Hierarchy_Plugin_On_Focus_Item";
    public const string HIERARCHY_PLUGIN_ON_POINTER_MSG = "Hierarchy_Plugin_On_Pointer_Item";

    /// <summary>
    /// These three keys mark the begin, ongoing and end phases of a single drag.
    /// </summary>
    public const string HIERARCHY_PLUGIN_ON_BEGIN_DRAG_MSG = "Hierarchy_Plugin_On_Begin_Drag_Item";
    public const string HIERARCHY_PLUGIN_ON_DRAG_MSG = "Hierarchy_Plugin_On_Drag_Item";
    public const string HIERARCHY_PLUGIN_ON_END_DRAG_MSG = "Hierarchy_Plugin_On_End_Drag_Item";
}
}
