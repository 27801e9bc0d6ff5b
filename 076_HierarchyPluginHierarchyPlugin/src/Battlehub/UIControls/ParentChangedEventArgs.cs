/*
 * Carries the old and new parent TreeViewItem of an item whose parent changed; only the
 * constructor sets them, and outside code can only read them.
 */
using HierarchyPlugin.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FrameworkCore;
using HierarchyPlugin.HierarchyPlugin;

namespace Battlehub.UIControls
{
    public class ParentChangedEventArgs : System.EventArgs
    {
        public TreeViewItem OldParent
        {
            get;
            private set;
        }

        public TreeViewItem NewParent
        {
            get;
            private set;
        }

        public ParentChangedEventArgs(TreeViewItem oldParent, TreeViewItem newParent)
        {
            OldParent = oldParent;
            NewParent = newParent;
        }
    }
    
}
