/*
 * Holds the content RectTransform under a group's UI object, found in Awake by the child name
 * "Content". VLParamTreeViewItem.RentItem parents rented rows under it, and the data and width
 * methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewGroupComponet:MonoBehaviour
    {
        [SerializeField]
        public RectTransform content;

        void Awake()
        {
            // If no "Content" child exists, the serialized value of content is kept.
            Transform contentTrans = this.transform.Find("Content");
            if (contentTrans)
            {
                content = contentTrans.GetComponent<RectTransform>();
            }
        }

        public void UpdateData(object pData)
        {
        }

        public void ClearData()
        {
        }

        public void SetContentWidth(float width)
        {
        }
    }
}
