using NDPluginsKit.UISystem;
using UnityEngine;

namespace VL_CommonUITools.Scripts.UITextDot
{
    /// <summary>
    /// Closes the dialog on this object when the left mouse button is pressed outside an area (a
    /// panel of the dialog). The press that opened the dialog does not count: presses are taken from
    /// the second frame after Init on.
    /// </summary>
    public class ClickOutsideClose : MonoBehaviour
    {
        private RectTransform area;
        private bool includeChildren;
        private bool closeWnd;
        private int initFrame;

        /// <summary>
        /// area: the part of the dialog that keeps it open; includeChildren: the rects of the area's
        /// active children count too; closeWnd: the dialog is closed through FrameworkUIManager
        /// (otherwise the object is only hidden).
        /// </summary>
        public void Init(RectTransform area, bool includeChildren, bool closeWnd)
        {
            this.area = area;
            this.includeChildren = includeChildren;
            this.closeWnd = closeWnd;
            initFrame = Time.frameCount;
        }

        private void Update()
        {
            if (area == null || Time.frameCount <= initFrame + 1 || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            Canvas canvas = area.GetComponentInParent<Canvas>();
            Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            if (FrameworkBaseDlg.IsPointerOverUINode(area, Input.mousePosition, cam, includeChildren, true))
            {
                return;
            }
            FrameworkBaseDlg dlg = GetComponent<FrameworkBaseDlg>();
            if (closeWnd && dlg != null)
            {
                FrameworkUIManager.GetInstance().CloseWnd(dlg.GetType());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
