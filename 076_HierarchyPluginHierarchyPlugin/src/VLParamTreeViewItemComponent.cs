/*
 * Renders a parameter tree node as a list row. UpdateData copies the name, expand, hide, lock and
 * group-check state from a VLParamTreeViewDataNode into the inherited widgets. The local
 * ShowLockState and ShowShowHideState versions switch off all four lock and show/hide icons. A
 * group checkbox appears only for nodes with children; clicking it flips IsGroupCkeck through
 * SetGroupCheckState, which raises OnGroupCheckChanged only when the value actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLParamTreeViewItemComponent : VLTreeViewItemComponet
	{
		[SerializeField]
		protected GameObject ckeckGroup = null;

		[SerializeField]
		protected Image ckeckedIcon = null;
		
		[SerializeField]
		protected Image normalIcon = null;

		public bool IsGroupCkeck { get; set; }

		public Action<bool> OnGroupCheckChanged = null;

		public Transform TipsTransform = null;
		
		public override void UpdateData(object pData)
		{
			// Any other node type, or null, is logged and ignored, and the row keeps showing its
			// previous data.
			VLParamTreeViewDataNode node = pData as VLParamTreeViewDataNode;
			if (node == null)
			{
				Debug.LogError("VLTreeViewItemComponet.UpdateData: nodeData is null");
				return;
			}

			realName = node.Name;
			displayName = GetDisplayName(node);
			objectName.text = VLTreeViewCommonFunc.GetLimitLengthString(displayName, 36, "...");

			expandGroup.SetActive(node.ChildNodes != null && node.ChildNodes.Count > 0);
			IsExpand = node.IsExpand;
			ShowExpandState();

			showHideGroup.SetActive(node.CanHide);
			lockGroup.SetActive(!node.HideLock);
			IsHide = node.IsHide;
			ShowShowHideState();
			
			IsLock = node.IsLock;
			ShowLockState();
			
			// The checkbox follows the same rule as the expand arrow: a null or empty child list
			// hides it.
			ckeckGroup.SetActive(node.ChildNodes != null && node.ChildNodes.Count > 0);
			IsGroupCkeck = node.IsGroupCkeckd;
			ShowGroupSelectState();
			
			// The action marker is always hidden for parameter rows.
			ActionImage.gameObject.SetActive(false);
		}

		protected void ShowGroupSelectState()
		{
			normalIcon.gameObject.SetActive(!IsGroupCkeck);
			ckeckedIcon.gameObject.SetActive(IsGroupCkeck);
		}
		
		protected void ShowLockState()
		{
			lockIcon.gameObject.SetActive(false);
			unlockIcon.gameObject.SetActive(false);
		}

		protected void ShowShowHideState()
		{
			showIcon.gameObject.SetActive(false);
			hideIcon.gameObject.SetActive(false);
		}

		protected override string GetDisplayName(VLTreeViewNodeBase node)
		{
			return string.Format("{0}", node.Name);
		}
		
		public override void ClearData()
		{
			base.ClearData();
			expandIcon.gameObject.SetActive(false);
			objectIcon.sprite = null;
			objectName.text = string.Empty;
		}
		
		public void OnGroupCkeckButtonClicked()
		{
			SetGroupCheckState(!IsGroupCkeck);
		}

		public virtual void SetGroupCheckState(bool isChecked)
		{
			if (IsGroupCkeck != isChecked)
			{
				IsGroupCkeck = isChecked;

				if (OnGroupCheckChanged != null)
				{
					OnGroupCheckChanged(IsGroupCkeck);
				}
			}
		}
	}
}
