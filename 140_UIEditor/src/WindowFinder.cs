/*
 * Declares index-based window lookup, where FindType chooses all, production or context root
 * nodes. A GameObject maps to an index, an index maps back to a GameObject, and GetCount gives the
 * total.
 */
using Autofac;
using GUIScene;
using UIEditor.Sketchapd;
using UnityEngine;

namespace UIEditor
{
    public enum FindType
    {
        /// <summary>
        /// 查找所有根结点
        /// </summary>
        All,
        /// <summary>
        /// 查找生产的根结点
        /// </summary>
        Production,
        /// <summary>
        /// 查找运营的根结点
        /// </summary>
        Context,
    }

    public interface IWindowFinder
    {
        int FindWindowIndexByGameObject(GameObject target,FindType type);
        GameObject FindWindowTargetByIndex(int index,FindType type);
        int GetCount(FindType type);
    }
}
