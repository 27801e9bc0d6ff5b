/*
 * Holds shared constant names: a canvas name and two prefab resource paths.
 */
using FrameworkCore;
using HierarchyPlugin.Common;
using UnityEngine;
namespace HierarchyPlugin.HierarchyPlugin
{
    class CommonParam
    {
        public const string MAIN_CANVAS = "MainCanvas";

        public const string OBJECT_LIST_PREFAB_PATH = "HierarchyPlugin/ObjectList/HierarchyList";
        public const string EMPTY_PREFAB_PATH = "ObjectList/Empty";
    }
}
