/*
 * Pool creator for tree rows. Create clones TempItem and Init prepares a pooled object for reuse;
 * both place the object under a content RectTransform. A first param replaces ContentNode and is
 * kept for later calls that pass none; a first param that is not a RectTransform sets ContentNode
 * to null and leaves the object unparented.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewItemCreater : IVLGameObjectPoolNodeCreater
    {
        public GameObject TempItem { get; set; }

        public RectTransform ContentNode { get; set; }

        public GameObject Create(params object[] param)
        {
            if (param != null && param.Length >= 1)
            {
                ContentNode = param[0] as RectTransform;
            }

            GameObject go = GameObject.Instantiate<GameObject>(TempItem);
            if (ContentNode)
            {
                // Passing false keeps the clone's local values relative to the new parent instead
                // of preserving its world position.
                go.transform.SetParent(ContentNode,false);
            }

            return go;
        }

        public void Init(ref GameObject go, params object[] param)
        {
            if (param != null && param.Length >= 1)
            {
                ContentNode = param[0] as RectTransform;
            }

            if (ContentNode)
            {
                go.transform.SetParent(ContentNode,false);
            }

            // A reused object may still carry its last transform, so it is reset to zero local
            // position and unit scale.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }
}
