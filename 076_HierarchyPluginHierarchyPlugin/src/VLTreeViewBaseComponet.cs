/*
 * Drives one row of a tree view in Unity UI. Awake caches the row's layout and attaches click
 * listeners to the expand, lock and show/hide icons, and OnEnable wires the VLTreeViewUIHandler
 * callbacks to protected OnHandler methods that re-raise them as public Action events. UpdateData
 * copies a VLTreeViewNodeBase into the row's flags and widgets, while SetExpandState,
 * SetShowHideState and SetLockState raise change events only when the requested value differs.
 * Renaming runs through ShowRenameInput and HideInput with a short delayed reset of isRenaming,
 * and while a drag is in progress, left clicks and the slow-click rename path are suppressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
	/// <summary>
	/// 树形控件视图组件
	/// </summary>
	[RequireComponent(typeof(VL_DragItem))]
	[RequireComponent(typeof(VLTreeViewUIHandler))]
	public class VLTreeViewBaseComponet : MonoBehaviour
	{		
		/// <summary>
		/// Gap, in UI units, added after the icon's left edge when SwtichToSimpleDisplayState moves
		/// the text into the icon's place.
		/// </summary>
		private const float DISPLAYMODE_OFFSETDELTA = 8f;

		#region Inspector编辑的成员		
		//Show/Hide控制
		[SerializeField]
		protected GameObject showHideGroup = null;
		[SerializeField]
		protected Image showIcon = null;
		[SerializeField]
		protected Image hideIcon = null;
		//展开/折叠控制
		[SerializeField]
		protected GameObject expandGroup = null;
		[SerializeField]
		protected Image expandIcon = null;
		[SerializeField]
		protected Image collapseIcon = null;		
		//对象图标
		[SerializeField]
		protected Image objectIcon = null;
		[SerializeField]
		protected GameObject iconGO = null;		
		//lock/unlock控制
		[SerializeField]
		protected Image lockIcon = null;
		[SerializeField]
		protected Image unlockIcon = null;		
		//对象名
		[SerializeField]
		protected Text objectName = null;
		//对象名可编辑输入区域
		[SerializeField]
		protected InputField objectInputField = null;		
		//组件宽度控制
		[SerializeField]
		protected RectTransform content = null;
		[SerializeField]
		protected RectTransform textContent = null;		
		//组件选中控制
		[SerializeField]
		protected RectTransform selectSprite = null;		
		//是否有行为编辑器
		[SerializeField]
		protected Image ActionImage = null;
		
		[SerializeField]
		protected GameObject lockGroup = null;		
		#endregion

		#region 组件成员属性
		protected RectTransform itemRect;
		protected RectTransform iconRectTrans;
		/// <summary>
		/// Layout values are captured once in Awake; SetIndentOffset and SwitchToMultiDisplayState
		/// compute from these originals, so repeated calls do not accumulate.
		/// </summary>
		protected Vector2 origItemSize = Vector2.zero;
		protected Vector2 origContentPos = Vector2.zero;
		protected Vector2 origTextContentPos = Vector2.zero;
		
		protected string realName = string.Empty;
		protected string displayName = string.Empty;

		/// <summary>
		/// Set by SetSelectState; Update and OnHandlerSelect read it to decide F2 renaming and
		/// first-click handling.
		/// </summary>
		public VLTreeViewSelectState SelectState { get; set; }

		public bool IsExpand { get; set; }
		public bool IsHide { get; set; }
		public bool IsLock { get; set; }
		
		protected VLTreeViewUIHandler uiHandler;
		
		#region Events
		public Action OnSingleSelect;
		public Action<bool> OnMultiSelect;
		public Action<VLTreeViewUIHandlerEventData> OnTargetItem;
		public Action<VLTreeViewUIHandlerEventData> OnDragOnItem;
		public Action OnUnSelect;
		public Action OnDoubleClick;
		public Action OnRightButtonClick;
		public Action OnRightButtonUpClick;
		public Action OnLeftButtonClick;
		public Action OnPointerEnter;
		public Action OnPointerExit;
		public Action OnPointerDragEnter;
		public Action OnPointerDragExit;
		public Action OnBeginDragging;
		public Action OnStopDragging;
		
		public Action<bool> OnExpandStateChanged;
		public Action OnRenameClick;
		public Action<string> OnNameChanged;
		
		public Action<bool> OnShowHideStateChanged;
		public Action<bool> OnLockStateChanged;

		public Action OnPointerStay;
		public Action<VLTreeViewDragDataContainer> OnBeginDrag;
		#endregion		
		
		public VLTreeViewItemShowState ItemShowState { get; set; }

		public string DisplayName
		{
			get
			{
				return displayName;
			}
		}
		#endregion

		#region Unity回调方法集
		private bool isDragging = false;
		private bool isFirstClick = false;
		/// <summary>
		/// Cleared by ChangeByCpEditorObj for nodes flagged IsCpEditorObj or IsCpActionEditor;
		/// while it is false, both OnLockClick overloads do nothing.
		/// </summary>
		private bool canLock = true;
		protected Sprite defaultIcon;
		private float identOffset = 0f;
		
		private void Awake()
		{
			InitView();			
			InitListener();
			// The sprite present at Awake becomes the fallback that SetDefaultIcon restores.
			defaultIcon = objectIcon.sprite;

            VL_DragItem dragItem = GetComponent<VL_DragItem>();
            dragItem.isDropSelf = false;

            // Drag starts reported by VL_DragItem are routed to OnItemBeginDrag.
            dragItem.OnDragItem = OnItemBeginDrag;

            itemRect = gameObject.GetComponent<RectTransform>();
			origItemSize = itemRect.sizeDelta;
			origContentPos = content.anchoredPosition;

			origTextContentPos = textContent.anchoredPosition;

            if (iconGO)
            {
                iconRectTrans = iconGO.GetComponent<RectTransform>();
            }

            // Without an iconGO, or if it has no RectTransform, the object icon's own rect is
            // used, so SwtichToSimpleDisplayState has a rect to align against.
            if (iconRectTrans == null)
            {
                iconRectTrans = objectIcon.rectTransform;
            }
        }
		
		protected virtual void InitListener()
		{
			//为展开按钮添加监听事件
			if (expandIcon)
			{
				// Expand and collapse icons share one handler, and the base handler is empty, so a
				// row responds to these clicks only if a subclass overrides ExpandPointerClick.
				EventTriggerAddListener(expandIcon.transform, ExpandPointerClick);
			}

		    if (collapseIcon)
		    {
				EventTriggerAddListener(collapseIcon.transform, ExpandPointerClick);
            }

			//为锁定/解锁按钮添加监听事件
			if (lockIcon) EventTriggerAddListener(lockIcon.transform, OnLockClick);
			if (unlockIcon) EventTriggerAddListener(unlockIcon.transform, OnLockClick);
			
			//为隐藏/显示按钮添加监听事件
			if (hideIcon) EventTriggerAddListener(hideIcon.transform, OnHideClick);
			if (showIcon) EventTriggerAddListener(showIcon.transform, OnHideClick);
		}
		
		private void EventTriggerAddListener(Transform tfTarget, UnityAction<BaseEventData> call)
		{
			// A listener is attached only when the target already carries an EventTrigger; none is
			// created, so an icon without one gets no click handler here.
			if (tfTarget)
			{
				EventTrigger trigger = tfTarget.GetComponent<EventTrigger>();
				if (trigger)
				{
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = EventTriggerType.PointerClick;
					entry.callback.AddListener(call);
					trigger.triggers.Add(entry);
				}
			}
		}

		protected virtual void CollapsePointerClick(BaseEventData b)
		{
		}

        protected virtual void ExpandPointerClick(BaseEventData b)
		{
		}

		/// <summary>
		/// 获得控件内部的视图组件
		/// </summary>
		protected virtual void InitView()
		{			
		}

		private void Update()
		{
			// Polled every frame: F2 on the single selected row raises OnRenameClick, and
			// multi-selected rows ignore it.
			if (SelectState == VLTreeViewSelectState.SINGLESELECT &&
			    Input.GetKeyDown(KeyCode.F2))
			{
				if (OnRenameClick != null)
				{
					OnRenameClick();
				}
			}
		}
		#endregion

		#region 公开操作方法
		/// <summary>
		/// 设置节点缩进偏移量
		/// </summary>
		/// <param name="offset">缩放位移偏移量</param>
		public virtual void SetIndentOffset(float offset)
		{
			// Offsets are applied to the captured originals, not to the current values. Example:
			// origContentPos.x 10 and origItemSize.x 200 with offset 24 give content x 34 and
			// width 224, and calling again with 24 leaves them unchanged.
			identOffset = offset;
			content.anchoredPosition = new Vector2(
                origContentPos.x + identOffset,
                content.anchoredPosition.y
			);
			itemRect.sizeDelta = new Vector2(
                origItemSize.x + identOffset,
                itemRect.sizeDelta.y
			);
		}

		/// <summary>
		/// 更新组件数据
		/// </summary>
		/// <param name="pData">数据节点</param>
		public virtual void UpdateData(object pData)
		{
			// Anything that is not a VLTreeViewNodeBase, including null, is logged and the row
			// keeps its previous contents.
			VLTreeViewNodeBase node = pData as VLTreeViewNodeBase;
			if (node == null)
			{
				Debug.LogError("VLTreeViewItemComponet.UpdateData: nodeData is null");
				return;
			}

			realName = node.Name;
			displayName = GetDisplayName(node);
			objectName.text = VLTreeViewCommonFunc.GetLimitLengthString(displayName, 36, "...");

			// The expand arrow is shown only for nodes with at least one child.
			expandGroup.SetActive(node.ChildNodes != null && node.ChildNodes.Count > 0);
			IsExpand = node.IsExpand;
			ShowExpandState();

			showHideGroup.SetActive(node.CanHide);
			lockGroup.SetActive(!node.HideLock);
			IsHide = node.IsHide;
			ShowShowHideState();

			IsLock = node.IsLock;
			ShowLockState();

			// Order matters: the action marker is first set from IsActionObj, then
			// ChangeByCpEditorObj may force it on and decides whether locking is allowed.
			ActionImage.gameObject.SetActive(node.IsActionObj);
			ChangeByCpEditorObj(node);
        }

		public virtual void ChangeByCpEditorObj(VLTreeViewNodeBase node)
        {
            if (node.IsCpEditorObj || node.IsCpActionEditor)
			{
				ActionImage.gameObject.SetActive(true);
				canLock = false;
            }
			else
			{
				canLock = true;
			}
        }

		/// <summary>
		/// 清除组件数据
		/// </summary>
		public virtual void ClearData()
		{			
		}

        public void OnEnable()
        {
			// RequireComponent normally guarantees the handler, and the AddComponent branch covers
			// a missing one. Callbacks are rebound on every enable.
			uiHandler = GetComponent<VLTreeViewUIHandler>();
			if (uiHandler == null)
			{
				uiHandler = gameObject.AddComponent<VLTreeViewUIHandler>();
			}
			
			uiHandler.OnTargetItem = OnHandlerTargetItem;
			uiHandler.OnDragOnItem = OnHandlerDragOnItem;
			uiHandler.OnEnter = OnHandlerPointerEnter;
			uiHandler.OnExit = OnHandlerPointerExit;
			uiHandler.OnDragEnter = OnHandlerDragEnter;
			uiHandler.OnDragExit = OnHandlerDragExit;
			uiHandler.OnSelect = OnHandlerSelect;
			uiHandler.OnRightButtonDown = OnHandlerRightClick;			
			uiHandler.OnRightButtonUp = OnHandlerRightUpClick;
			uiHandler.OnLeftButtonClick = OnHandlerLeftClick;
			uiHandler.OnMultiSelect = OnHanlderMultiSelect;
			uiHandler.OnUnSelect = OnHanlderUnSelect;
			uiHandler.OnDoubleClick = OnHandlerDoubleClick;
			uiHandler.OnBeginDragging = OnHandlerBeginDragging;
			uiHandler.OnStopDragging = OnHandlerStopDragging;
			uiHandler.OnPointerStay = OnHandlerPointerStay;
        }

        public void OnDisable()
        {
			uiHandler.OnTargetItem = null;
			uiHandler.OnDragOnItem = null;			
			uiHandler.OnDragEnter = null;
			uiHandler.OnDragExit = null;
			uiHandler.OnSelect = null;
			uiHandler.OnRightButtonDown = null;			
			uiHandler.OnRightButtonUp = null;
			uiHandler.OnMultiSelect = null;
			uiHandler.OnUnSelect = null;
			uiHandler.OnDoubleClick = null;
			uiHandler.OnStopDragging = null;
			uiHandler = null;
			
			// CancelInvoke drops any pending DelayToEndRename, so isRenaming is reset here
			// directly; otherwise ShowRenameInput would keep returning early after the row is
			// re-enabled.
			CancelInvoke();
			isRenaming = false;
        }

        #endregion

        #region 组件内部方法集
        protected virtual string GetDisplayName(VLTreeViewNodeBase node)
		{
			return node.Name;
		}

		protected void ShowExpandState()
		{
            expandIcon.gameObject.SetActive(IsExpand);
            collapseIcon.gameObject.SetActive(!IsExpand);

            expandIcon.SetNativeSize();
		}

		protected void ShowShowHideState()
		{
            showIcon.gameObject.SetActive(!IsHide);
            hideIcon.gameObject.SetActive(IsHide);
        }

		/// <summary>
		/// Counts ancestors by walking ParentNode links: a root or null node gives 0, and a child
		/// of a root gives 1.
		/// </summary>
		protected int GetNodeDepth(VLTreeViewNodeBase node)
		{
			if (node == null)
			{
				return 0;
			}

			int depth = 0;
			VLTreeViewNodeBase parent = node.ParentNode;
			while (parent != null)
			{
				parent = parent.ParentNode;
				depth++;
			}	
			return depth;
		}

		protected void ShowLockState()
		{
            lockIcon.gameObject.SetActive(IsLock);
            unlockIcon.gameObject.SetActive(!IsLock);
        }

		#region 发布事件
		protected virtual void OnHandlerSelect()
		{
			// isFirstClick becomes true when the row was not yet selected or a rename just ended,
			// because isRenaming stays true for a short delay after HideInput.
			if (SelectState == VLTreeViewSelectState.NOSELECT ||
				isRenaming)
			{
				isFirstClick = true;
			}
			else
			{
				isFirstClick = false;
			}
			
			if (OnSingleSelect != null)
			{
				OnSingleSelect();
			}
		}

		protected virtual void OnHanlderMultiSelect(bool isDrag)
		{
			if (OnMultiSelect != null)
			{
				OnMultiSelect(isDrag);
			}
		}

		protected virtual void OnHanlderUnSelect()
		{
			if (OnUnSelect != null)
			{
				OnUnSelect();
			}
		}

		protected virtual void OnHandlerDoubleClick()
        {
			// A double click cancels any pending DelayCheckDoubleClick, so it does not also start
			// the slow-click rename.
			CancelInvoke("DelayCheckDoubleClick");

			if (OnDoubleClick != null)
			{
				OnDoubleClick();
			}
		}

		protected virtual void OnHandlerBeginDragging()
		{
			// isDragging blocks OnHandlerLeftClick and DelayCheckDoubleClick until
			// OnHandlerStopDragging clears it.
			isDragging = true;
			
			//开始拖曳隐藏对象名编辑区域
			HideRenameInput();
			
			if (OnBeginDragging != null)
			{
				OnBeginDragging();
			}
		}

		protected virtual void OnHandlerStopDragging()
		{
			isDragging = false;

			if (OnStopDragging != null)
			{
				OnStopDragging();
			}
		}

		protected virtual void OnHandlerPointerStay()
		{
			if (OnPointerStay != null)
			{
				OnPointerStay();
			}
		}

		protected virtual void OnHandlerTargetItem(VLTreeViewUIHandlerEventData data)
		{
			if (OnTargetItem != null)
			{
				OnTargetItem(data);
			}
		}
		
		public virtual void OnHandlerDragOnItem(VLTreeViewUIHandlerEventData data)
		{
			if (OnDragOnItem != null)
			{
				OnDragOnItem(data);
			}
		}

		protected virtual void OnHandlerPointerEnter()
		{
			if (OnPointerEnter != null)
			{
				OnPointerEnter();
			}
		}

		protected virtual void OnHandlerPointerExit()
		{
			if (OnPointerExit != null)
			{
				OnPointerExit();
			}
		}

		protected virtual void OnHandlerDragEnter()
		{
			if (OnPointerDragEnter != null)
			{
				OnPointerDragEnter();
			}
		}

		protected virtual void OnHandlerDragExit()
		{
			if (OnPointerDragExit != null)
			{
				OnPointerDragExit();
			}
		}

		/// <summary>
		/// Empty in this class; OnHandlerLeftClick calls it before raising OnLeftButtonClick.
		/// </summary>
		private void CheckSlowDoubleClick()
		{
		}

		private void DelayCheckDoubleClick()
		{
			//如果鼠标左键点击事件后没有收到拖曳事件，则认为用户进行重命名操作
			if (!isDragging)
			{
				OnHandlerSlowDoubleClick();
			}
		}
		
		protected virtual void OnHandlerRightUpClick()
		{
			if (OnRightButtonUpClick != null)
			{
				OnRightButtonUpClick();
			}
		}
		
		protected virtual void OnHandlerRightClick()
		{
			if (OnRightButtonClick != null)
			{
				OnRightButtonClick();
			}
		}
		
		protected virtual void OnHandlerLeftClick()
		{
			// Clicks that arrive while a drag is in progress are dropped entirely.
			if (!isDragging)
			{
				CheckSlowDoubleClick();
				
				if (OnLeftButtonClick != null)
				{
					OnLeftButtonClick();
				}
			}
		}
		#endregion

		#region 操作数据
		public virtual void SetExpandState(bool isExpand)
		{
			// Only a real change raises OnExpandStateChanged; the icons are redrawn by
			// ShowExpandState during UpdateData, not here.
			if (IsExpand != isExpand)
			{
				IsExpand = isExpand;
				if (OnExpandStateChanged != null)
				{
					OnExpandStateChanged(IsExpand);
				}
			}
		}

		private bool isRenaming = false;
		private string originName;
		public void ShowRenameInput()
		{
			// A call made while already renaming is ignored, so the original name captured below
			// is not overwritten.
			if (isRenaming)
			{
				return;
			}

			isRenaming = true;

			originName = string.Empty;

			objectName.gameObject.SetActive(false);

			if (objectInputField)
			{
				//显示的时候去掉无关的后缀
				objectInputField.text = realName.LastIndexOf("(") > 0 ? realName.Substring(0, realName.LastIndexOf("(")) : realName;
			}
			// Example of the suffix strip: "Cube (1)" becomes "Cube " with its trailing space
			// kept, and a name starting with "(" has index 0 and stays whole. The stripped text is
			// the baseline that HideInput compares against.
			originName = objectInputField.text;
			currentName = objectInputField.text;

			objectInputField.onValueChanged.AddListener(OnValueChange);

			if (objectInputField)
			{
				objectInputField.gameObject.SetActive(true);
				objectInputField.ActivateInputField();
			}

			// onEndEdit is cleared before adding, so repeated renames leave exactly one end
			// handler.
			objectInputField.onEndEdit.RemoveAllListeners();
			objectInputField.onEndEdit.AddListener((string str) => 
			{
				HideInput(originName);
			});
		}

		private void HideRenameInput()
		{
			HideInput(originName);
		}

		private void HideInput(string originName)
		{
			if (isRenaming)
			{
				CancelInvoke("DelayToEndRename");
				// isRenaming is cleared only after a 0.01 s Invoke, so a selection arriving at the
				// same moment still sees the row as renaming.
				Invoke("DelayToEndRename", 0.01f);
				
				// Blank or whitespace-only input reverts to the original name, so it never
				// triggers OnNameChanged.
				if (objectInputField.text.Trim().Equals(""))
				{
					objectInputField.text = originName;
				}
				
				objectInputField.gameObject.SetActive(false);
				objectName.gameObject.SetActive(true);

				if (objectInputField.text != originName)
				{
					if (OnNameChanged != null)
					{
						OnNameChanged(objectInputField.text);
					}
				}
			}
		}

		private void DelayToEndRename()
		{
			isRenaming = false;
		}
		
		public void SetShowHideState(bool isHide)
		{
			// IsHide is left unchanged here; it is read back from the node on the next UpdateData.
			if (IsHide != isHide)
			{
				if (OnShowHideStateChanged != null)
				{
					OnShowHideStateChanged(isHide);
				}
			}
		}

		public void SetLockState(bool isLock)
		{
			// Like SetShowHideState, this only raises the event; IsLock follows the node on the
			// next UpdateData.
			if (IsLock != isLock)
			{
				if (OnLockStateChanged != null)
				{
					OnLockStateChanged(isLock);
				}
			}
		}

		public void OnExpandButtonClicked()
		{
			SetExpandState(!IsExpand);
		}
		
		public void OnHideClick()
		{
			SetShowHideState(!IsHide);
		}

		protected virtual void OnHideClick(BaseEventData b)
		{
			SetShowHideState(!IsHide);
		}

		protected virtual void OnLockClick(BaseEventData b)
		{
			if (!canLock)
				return;
			SetLockState(!IsLock);
		}
		
		public void OnLockClick()
		{
			if (!canLock)
				return;
			SetLockState(!IsLock);
		}

		private string currentName = string.Empty;
		public void OnValueChange(string text)
		{
			// Caps input at 100 characters: a change to 101 puts back the last accepted text,
			// which re-enters this method with a valid length.
			if (text.Length > 100)
			{
				objectInputField.text = currentName;
				return;
			}
			currentName = text;
		}

		protected virtual void OnHandlerSlowDoubleClick()
		{
			if (OnRenameClick != null)
			{
				OnRenameClick();
			}
		}
		#endregion
		
		/// <summary>
		/// 切换图标的显示样式
		/// </summary>
		/// <param name="state"></param>
		public virtual void SwitchDisplayState(VLTreeViewItemShowState state)
		{
			ItemShowState = state;
			// Only MULTI and SIMPLE change the layout; any other state is stored without touching
			// the view.
			if (ItemShowState == VLTreeViewItemShowState.MULTI)
			{
				SwitchToMultiDisplayState();
			}
			else if (ItemShowState == VLTreeViewItemShowState.SIMPLE)
			{
				SwtichToSimpleDisplayState();
			}
		}

		protected virtual void SwitchToMultiDisplayState()
		{
            objectIcon.gameObject.SetActive(true);
			textContent.anchoredPosition = origTextContentPos;
		}

		protected virtual void SwtichToSimpleDisplayState()
        {
            objectIcon.gameObject.SetActive(false);
			// Moves the text to the icon's left edge plus the gap. Example: an icon anchored at x
			// 20 with width 16 gives 20 - 8 + 8 = 20.
			textContent.anchoredPosition = new Vector2(
				iconRectTrans.anchoredPosition.x - iconRectTrans.rect.width / 2f + DISPLAYMODE_OFFSETDELTA,
				textContent.anchoredPosition.y
			);
		}

		public virtual void SetSelectState(VLTreeViewSelectState state)
		{
			SelectState = state;

            // The highlight shows for single and multi selection, and every other state hides it.
            selectSprite.gameObject.SetActive(state == VLTreeViewSelectState.SINGLESELECT || 
						 					   state == VLTreeViewSelectState.MULTISELECT);			
        }
        #endregion
        #region 拖拽方法
		void OnItemBeginDrag(DragItemData data)
        {
			// Raised only when a listener exists and the drag carries a VL_DragItem with a
			// uiInstance; the container passed on is null if that instance has no
			// VLTreeViewDragDataContainer.
			if (OnBeginDrag != null && data != null && data.Item != null && data.Item is VL_DragItem && (data.Item as VL_DragItem).uiInstance)
			{
				VLTreeViewDragDataContainer dataContainer = (data.Item as VL_DragItem).uiInstance.GetComponent<VLTreeViewDragDataContainer>();
				OnBeginDrag(dataContainer);
			}
        }
        #endregion
        public void SetIcon(Sprite sprite)
        {
			objectIcon.sprite = sprite;
		}

		public void SetDefaultIcon()
        {
			objectIcon.sprite = defaultIcon;
		}

	}
}
