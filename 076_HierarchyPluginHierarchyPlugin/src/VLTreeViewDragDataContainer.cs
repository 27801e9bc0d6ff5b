/*
 * Carries drag data on a dragged row's UI instance: a list of GUID strings, null until assigned,
 * and a HasFolder flag that defaults to false. VLTreeViewBaseComponet.OnItemBeginDrag looks it up
 * and hands it to OnBeginDrag listeners.
 */
using UnityEngine;
using HierarchyPlugin.HierarchyPlugin;
using System.Collections.Generic;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewDragDataContainer : MonoBehaviour
    {
        public List<string> GuidList
        {
            get
            {
                return guidList;
            }

            set
            {
                guidList = value;
            }
        }

        private List<string> guidList;

        public bool HasFolder
        {
            get
            {
                return hasFolder;
            }

            set
            {
                hasFolder = value;
            }
        }

        private bool hasFolder = false;

        void Awake()
        {
        }
    }
}
