/*
 * Creates pooled group objects by cloning TempItem and placing the clone under ContentNode at
 * local zero with unit scale; Init places an existing object the same way, and extra parameters
 * are ignored.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewGroupCreater : IVLGameObjectPoolNodeCreater
    {
        public GameObject TempItem { get; set; }
        public RectTransform ContentNode { get; set; }

        public GameObject Create (params object[] param)
        {
            GameObject item = Object.Instantiate (TempItem);
            Init (ref item, param);
            return item;
        }

        public void Init (ref GameObject go, params object[] param)
        {
            go.transform.SetParent (ContentNode, false);
            go.transform.localPosition = Vector2.zero;
            go.transform.localScale = Vector3.one;
        }
    }
}
