/*
 * Defines a tree view item whose display can be shown, hidden, queried and read back as display
 * data, and which is tagged with one of two levels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public enum VLTreeViewDisplayLevel
    {
        ONE,
        TWO
    }

    public interface IVLTreeViewDisplayItem
    {
        VLTreeViewDisplayLevel GetDisplayLevel();
        void HideDisplay();
        void ShowDisplay();
        VLTreeViewDisplayData GetDisplayData();
        bool IsShowDisplay();
    }
}
