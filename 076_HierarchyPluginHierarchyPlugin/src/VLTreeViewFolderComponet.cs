/*
 * The folder row's view component. InitView binds the base class's UI fields to named children of
 * a folder prefab through VLUIBind, using "FolderIcon" and "FolderName" where the item row uses
 * "ObjectIcon" and "ObjectName". It binds no "MaskImg", so iconGO is not set here. Expand and
 * collapse clicks both call OnExpandButtonClicked, so one method toggles the state both ways. The
 * select, target and drag overrides forward unchanged to the base handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewFolderComponet : VLTreeViewBaseComponet
    {
        protected override void InitView()
        {
            VLUIBind uiBind = new VLUIBind(this.transform);
            if (uiBind != null)
            {
                // Each name must match a child in the folder prefab, and every call that ends in
                // .gameObject needs that child to be present.
                showHideGroup = uiBind.GetComponent<Transform>("HideShowGroup").gameObject;
                showIcon = uiBind.GetComponent<Image>("ShowIcon");
                hideIcon = uiBind.GetComponent<Image>("HideIcon");
                expandGroup = uiBind.GetComponent<Transform>("ExpandGroup").gameObject;
                expandIcon = uiBind.GetComponent<Image>("ExpandIcon");
                collapseIcon = uiBind.GetComponent<Image>("CollapseIcon");
                objectIcon = uiBind.GetComponent<Image>("FolderIcon");
                lockIcon = uiBind.GetComponent<Image>("LockIcon");
                unlockIcon = uiBind.GetComponent<Image>("unLockIcon");
                objectName = uiBind.GetComponent<Text>("FolderName");
                objectInputField = uiBind.GetComponent<InputField>("ObjectInputField");
                content = uiBind.GetComponent<RectTransform>("Content");
                textContent = uiBind.GetComponent<RectTransform>("TextContent");
                selectSprite = uiBind.GetComponent<RectTransform>("SelectSprite");
                ActionImage = uiBind.GetComponent<Image>("ActionIcon");
                lockGroup = uiBind.GetComponent<Transform>("LockGroup").gameObject;
            }
        }

        protected override void ExpandPointerClick(BaseEventData b)
        {
            // Expand and collapse route to the same method, so which icon was clicked makes no
            // difference here.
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

        /// <summary>
        /// Unlike VLTreeViewItemComponet.ClearData, this does not call base.ClearData; it only
        /// hides the expand icon and blanks the name, and the folder icon is left as it is.
        /// </summary>
        public override void ClearData()
        {
            expandIcon.gameObject.SetActive(false);
            objectName.text = string.Empty;
        }

        protected override void OnHandlerSelect()
        {
            base.OnHandlerSelect();
        }

        protected override void OnHanlderMultiSelect(bool isDrag)
        {
            base.OnHanlderMultiSelect(isDrag);
        }

        protected override void OnHanlderUnSelect()
        {
            base.OnHanlderUnSelect();
        }

        protected override void OnHandlerTargetItem(VLTreeViewUIHandlerEventData data)
        {
            base.OnHandlerTargetItem(data);
        }

        protected override void OnHandlerDragEnter()
        {
            base.OnHandlerDragEnter();
        }

        protected override void OnHandlerDragExit()
        {
            base.OnHandlerDragExit();
        }
    }
}
