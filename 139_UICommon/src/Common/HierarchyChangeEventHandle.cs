using UnityEngine;

namespace Common
{
    /// <summary>
    ///     层级父子节点改变
    /// </summary>
    /// <param name="child">子</param>
    /// <param name="parent">父</param>
    public delegate void HierarchyChangedEventHandle(GameObject child, GameObject parent);
}
