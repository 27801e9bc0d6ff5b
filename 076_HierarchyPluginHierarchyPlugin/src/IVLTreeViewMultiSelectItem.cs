/*
 * Defines select, expand and show states for tree view items, and a contract for items that store
 * a selection state and expose their info as an untyped object.
 */
namespace HierarchyPlugin.HierarchyPlugin
{
    public enum VLTreeViewSelectState
    {
        MULTISELECT,
        SINGLESELECT,
        NOSELECT
    }

    public enum VLTreeViewExpandState
    {
        EXPAND,
        COLLAPSE,
    }

    public enum VLTreeViewItemShowState
    {
        SIMPLE,
        MULTI
    }

    public interface IVLTreeViewMultiSelectItem
    {
        void SetState(VLTreeViewSelectState state);

        VLTreeViewSelectState GetState();

        object GetItemInfo();
    }
}
