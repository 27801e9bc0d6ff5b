/*
 * Shows a text tip while the pointer hovers over this UI element and keeps it under the mouse. The
 * first pointer enter opens the tip dialog through the framework UI manager and caches it. Each
 * enter moves the dialog onto the pedia search window's canvas and sets its text. While hovering,
 * Update moves the dialog to the mouse's world position each frame. Exit, disable and destroy all
 * close it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NDPluginsKit.UISystem;
using EBookPlugin.Scripts.EBookUI;

namespace EBookPlugin.Scripts.PediaSearch
{
    public class ButtonTip : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        /// <summary>
        ///提示需要的摄像机
        /// </summary>
        public Camera Camera { get; set; }
        private Vector3 point = Vector3.zero;
        public bool isHover = false;
        public string tipText;
        private RectTransform rect;
        private DlgPediaSearchItemTip _dlgPediaSearchItemTip;

        void Awake()
        {
            rect = this.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            // Camera must be set from outside; until then the tip stays where it was opened.
            if (isHover && Camera != null && rect != null)
            {
                // Projects the mouse onto the plane of this element's rectangle, giving a world
                // point for positioning.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, Input.mousePosition, Camera, out point);
                if (_dlgPediaSearchItemTip != null)
                {
                    _dlgPediaSearchItemTip.SetPos(point);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isHover = true;
            if (_dlgPediaSearchItemTip == null)
            {
                _dlgPediaSearchItemTip = FrameworkUIManager.GetInstance().OpenWnd<DlgPediaSearchItemTip>(false) as DlgPediaSearchItemTip;
            }
            if (_dlgPediaSearchItemTip != null)
            {
                _dlgPediaSearchItemTip.transform.SetParent(DlgWindowMgr.GetInstance().mPediaSearchWindow.GetCanvas().transform);
                // Last sibling draws above the canvas's other children.
                _dlgPediaSearchItemTip.transform.SetAsLastSibling();
                _dlgPediaSearchItemTip.SetText(tipText);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHover = false;
            FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchItemTip>();
        }

        /// <summary>
        /// Closing here as well keeps the tip from lingering when the element vanishes mid-hover,
        /// since no exit event arrives then.
        /// </summary>
        void OnDestroy()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchItemTip>();
        }

        void OnDisable()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchItemTip>();
        }
    }
}
