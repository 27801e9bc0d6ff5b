/*
 * Turns Unity pointer and drag events on a tree row into row-level actions: select, multi-select,
 * double click, left and right button, enter and exit, and drop or drag-over on other rows. Update
 * polls the Ctrl key and the drag state, and together they decide what a press or release
 * produces. When a left release or a drag lands over another row's handler, JudgeTargetItemPos
 * places the pointer in that row's top, middle or bottom band, and that row's OnTargetItem or
 * OnDragOnItem receives it.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewUIHandlerEventData
    {
        /// <summary>
        /// Top and Bottom mean the pointer is within EDGE_PERCENT of the row's height from that
        /// edge, and Middle covers the rest.
        /// </summary>
        public enum VLTreeViewHandlerPosType
        {
            Top,
            Middle,
            Bottom
        }
        public PointerEventData pointerEventData;
        public VLTreeViewHandlerPosType partType;

        public VLTreeViewUIHandlerEventData(PointerEventData _pointerEventData, VLTreeViewHandlerPosType _partType)
        {
            pointerEventData = _pointerEventData;
            partType = _partType;
        }
    }

    public class VLTreeViewUIHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        private const float EDGE_PERCENT = 0.1f;

        public Action OnSelect;
        public Action OnRightButtonDown;
        public Action OnRightButtonUp;
        public Action OnLeftButtonClick;
        public Action<bool> OnMultiSelect;
        public Action OnUnSelect;
        public Action<VLTreeViewUIHandlerEventData> OnTargetItem;
        public Action<VLTreeViewUIHandlerEventData> OnDragOnItem;

        public Action OnEnter;
        public Action OnDragEnter;
        public Action OnExit;
        public Action OnDragExit;

        public Action OnDoubleClick;

        public Action OnBeginDragging;
        public Action OnStopDragging;
        public Action OnPointerStay;

        private RectTransform rectTrans;
        public RectTransform RectTrans
        {
            get
            {
                // The RectTransform is fetched on first use and cached after that.
                if (rectTrans == null)
                {
                    rectTrans = this.gameObject.GetComponent<RectTransform>();
                }
                return rectTrans;
            }
        }

        private bool isCtrl;
        private bool isDrag;

        private bool isHover;

        private const float POINTER_STAY_TRIGGER_TIME = 1f;
        private float pointerStayTimer;

        private void OnDisable()
        {
            // A handler disabled in the middle of a drag still sends OnStopDragging, so listeners
            // are not left in a drag state.
            if (isDrag)
            {
                isDrag = false;
                if (OnStopDragging != null)
                {
                    OnStopDragging();
                }
            }
        }

        #region Event Handler Interface
        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnLeftBtnDown();
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                OnRightBtnDown();
            }
        }

        private float lastClickTime = 0f;
        private const float DOUBLE_CLICK_INTERVAL = 0.4f;

        /// <summary>
        /// A second left press within 0.4 s counts as a double click and resets lastClickTime to 0,
        /// so a third quick press starts over. Example: a press at 10.0 s stores 10.0, a press at
        /// 10.3 s fires OnDoubleClick, and a press at 10.5 s is an ordinary select. With Ctrl held,
        /// OnSelect is skipped but the time is still stored.
        /// </summary>
        private void OnLeftBtnDown()
        {
            if (!CheckFastDoubleClick())
            {
                if (!isCtrl && OnSelect != null)
                {
                    OnSelect();
                }
                lastClickTime = Time.realtimeSinceStartup;
            }
            else
            {
                lastClickTime = 0f;
            }
        }

        private void OnRightBtnDown()
        {
            if (OnRightButtonDown != null)
            {
                OnRightButtonDown();
            }
        }

        private void OnLeftBtnUp()
        {
            // A Ctrl click with no drag multi-selects on release; a Ctrl drag has already
            // multi-selected with true in OnBeginDrag.
            if (isCtrl && !isDrag)
            {
                if (OnMultiSelect != null)
                {
                    OnMultiSelect(false);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                if (OnRightButtonUp != null)
                {
                    OnRightButtonUp();
                }
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (eventData.pointerEnter != null)
                {
                    // pointerEnter is the object under the pointer at release, and searching
                    // parents finds the row handler that owns it.
                    VLTreeViewUIHandler handler = eventData.pointerEnter.GetComponentInParent<VLTreeViewUIHandler>();

                    VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType posType;
                    if (handler && handler != this && JudgeTargetItemPos(eventData, handler.RectTrans, out posType))
                    {
                        if (handler.OnTargetItem != null)
                        {
                            handler.OnTargetItem(new VLTreeViewUIHandlerEventData(eventData, posType));
                        }
                    }

                    // Releasing over this row's own handler runs the Ctrl multi-select check
                    // instead of a drop.
                    if (handler == this)
                    {
                        OnLeftBtnUp();
                    }
                }
            }

            // Any release, right button included, ends the drag flag.
            isDrag = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Ctrl held suppresses the plain left click, as it suppresses OnSelect.
            if (eventData.button == PointerEventData.InputButton.Left && !isCtrl)
            {
                if (OnLeftButtonClick != null)
                {
                    OnLeftButtonClick();
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isHover = true;
            // Entering with the left button held counts as a drag arriving over this row, and
            // OnEnter still fires after it.
            if (OnDragEnter != null && Input.GetMouseButton(0))
            {
                OnDragEnter();
            }

            if (OnEnter != null)
            {
                OnEnter();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHover = false;
            if (OnDragExit != null && Input.GetMouseButton(0))
            {
                OnDragExit();
            }

            if (OnExit != null)
            {
                OnExit();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The check runs before isDrag is set, so a Ctrl drag multi-selects once, at its
            // start.
            if (isCtrl && !isDrag && OnMultiSelect != null)
            {
                OnMultiSelect(true);
            }

            if (OnBeginDragging != null)
            {
                OnBeginDragging();
            }
            isDrag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // isDrag itself is cleared only by OnPointerUp, by Update once the button is up, or by
            // OnDisable.
            if (OnStopDragging != null)
            {
                OnStopDragging();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerEnter != null)
            {
                // Like OnPointerUp, this searches parents, so hovering a row's child graphic
                // still finds the row.
                VLTreeViewUIHandler handler = eventData.pointerEnter.GetComponentInParent<VLTreeViewUIHandler>();

                VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType posType;
                if (handler && handler != this && JudgeTargetItemPos(eventData, handler.RectTrans, out posType))
                {
                    if (handler.OnDragOnItem != null)
                    {
                        handler.OnDragOnItem(new VLTreeViewUIHandlerEventData(eventData, posType));
                    }
                }
            }
        }

        #endregion

        public void Update()
        {
            // Either Ctrl key counts, and the state is polled every frame rather than taken from
            // the event data.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                isCtrl = true;
            }
            else
            {
                isCtrl = false;
            }

            // If the left button comes up without OnPointerUp reaching this handler, the drag is
            // ended here on the next frame.
            if (isDrag && !Input.GetMouseButton(0))
            {
                isDrag = false;
                if (OnStopDragging != null)
                {
                    OnStopDragging();
                }
            }
        }

        private bool CheckFastDoubleClick()
        {
            if (Time.realtimeSinceStartup - lastClickTime < DOUBLE_CLICK_INTERVAL)
            {
                // Without an OnDoubleClick listener this returns false, so a quick second press is
                // treated as a normal select.
                if (OnDoubleClick != null)
                {
                    OnDoubleClick();
                    return true;
                }
            }
            return false;
        }

        private bool JudgeTargetItemPos(PointerEventData eventData, RectTransform targetRect, out VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType pos)
        {
            Vector2 result = Vector2.zero;
            pos = VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Middle;
            // Returns false, leaving Middle, when the screen point cannot be mapped onto the row's
            // plane. Example: for height 30, edgePos = 15 - 3 = 12, so y -13 from the center is
            // Bottom, y 13 is Top and y 0 is Middle.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(targetRect, eventData.position, eventData.enterEventCamera, out result))
            {
                float edgePos = targetRect.rect.height / 2f - EDGE_PERCENT * targetRect.rect.height;
                float resultPos = result.y - targetRect.rect.center.y;
                if (resultPos < -edgePos)
                {
                    pos = VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Bottom;
                }
                else if(resultPos > edgePos)
                {
                    pos = VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Top;
                }
                return true;
            }
            return false;
        }
    }
}
