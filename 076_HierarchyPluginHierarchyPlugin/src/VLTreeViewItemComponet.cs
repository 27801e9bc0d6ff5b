/*
 * The plain item row's view component. InitView binds base-class UI fields to named children
 * through VLUIBind, and also binds the "MaskImg" child as iconGO, which the folder row leaves
 * unset. Expand and collapse clicks both go to OnExpandButtonClicked. The row shows the node's
 * Name as it is, and ClearData first runs the base reset, then restores the default icon, blanks
 * the name and hides the expand icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewItemComponet : VLTreeViewBaseComponet
    {
        /// <summary>
        /// Static, so a single value is shared by every item component.
        /// </summary>
        public static bool IsUseVLEngine { get; set; }

        protected override void InitView()
        {
            VLUIBind uiBind = new VLUIBind(this.transform);
            if (uiBind != null)
            {
                showHideGroup = uiBind.GetComponent<Transform>("HideShowGroup").gameObject;
                showIcon = uiBind.GetComponent<Image>("ShowIcon");
                hideIcon = uiBind.GetComponent<Image>("HideIcon");
                expandGroup = uiBind.GetComponent<Transform>("ExpandGroup").gameObject;
                expandIcon = uiBind.GetComponent<Image>("ExpandIcon");
                collapseIcon = uiBind.GetComponent<Image>("CollapseIcon");
                objectIcon = uiBind.GetComponent<Image>("ObjectIcon");
                lockIcon = uiBind.GetComponent<Image>("LockIcon");
                unlockIcon = uiBind.GetComponent<Image>("unLockIcon");
                objectName = uiBind.GetComponent<Text>("ObjectName");
                objectInputField = uiBind.GetComponent<InputField>("ObjectInputField");
                content = uiBind.GetComponent<RectTransform>("Content");
                textContent = uiBind.GetComponent<RectTransform>("TextContent");
                selectSprite = uiBind.GetComponent<RectTransform>("SelectSprite");
                ActionImage = uiBind.GetComponent<Image>("ActionIcon");
                iconGO = uiBind.GetComponent<Transform>("MaskImg").gameObject;
                lockGroup = uiBind.GetComponent<Transform>("LockGroup").gameObject;
            }
        }

        protected override void ExpandPointerClick(BaseEventData b)
        {
            OnExpandButtonClicked();
        }

        protected override void CollapsePointerClick(BaseEventData b)
        {
            OnExpandButtonClicked();
        }

        public override void UpdateData(object pData)
        {
            base.UpdateData(pData);
        }

        protected override string GetDisplayName(VLTreeViewNodeBase node)
        {
            // A node named "Cube" shows as "Cube", and a null Name is formatted as an empty
            // string.
            return string.Format("{0}", node.Name);
        }

        public override void ClearData()
        {
            // The base reset runs first, so the values set below win over anything it sets for the
            // same fields.
            base.ClearData();
            expandIcon.gameObject.SetActive(false);
            objectIcon.sprite = defaultIcon;
            objectName.text = string.Empty;
        }
    }
}
