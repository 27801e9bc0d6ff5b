using System.Collections.Generic;
using UnityEngine;

namespace CustomTypeInterface
{
    /// <summary>The inner tree of a custom-type object (112's writer saves the scripts bound on its items).</summary>
    public interface IHierarchy
    {
        List<IHierarchyItem> Children { get; }
    }

    /// <summary>One item of a custom-type object's inner tree.</summary>
    public interface IHierarchyItem
    {
        string Guid { get; }

        GameObject RealObject { get; }

        List<IHierarchyItem> Children { get; }
    }
}
