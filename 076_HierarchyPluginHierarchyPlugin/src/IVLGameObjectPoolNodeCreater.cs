/*
 * Contract for building pooled GameObjects and for initializing an instance passed by reference.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public interface IVLGameObjectPoolNodeCreater
    {
        GameObject Create(params object[] param);

        void Init(ref GameObject go, params object[] param);
    }
}
