/*
 * Calls clickOutside when an enabled mouse button is pressed outside a given area. Nothing happens
 * until Init supplies the area RectTransform. After that, Update checks every frame and ignores
 * presses that land inside the area on screen, or that come while the EventSystem's selected
 * object is the area or one of its children.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EBookPlugin.Scripts.Utils
{
    // 点击区域外部时触发回调
    public class ClickOutside : MonoBehaviour
    {
        public System.Action clickOutside;

        protected RectTransform m_rtBg;
        protected bool m_bLeftClose;
        protected bool m_bRightClose;
        protected Camera mCam;

        public void Init(RectTransform rtBg, Camera mCamera, bool bLeftClickClose = true, bool bRightClickClose = true)
        {
            m_rtBg = rtBg;
            m_bLeftClose = bLeftClickClose;
            m_bRightClose = bRightClickClose;
            // The camera is passed to the screen-point test; for an overlay canvas it may be null.
            mCam = mCamera;
        }

        private void Update()
        {
            ProcessClickClose();
        }

        private void ProcessClickClose()
        {
            if (!m_rtBg)
            {
                return;
            }

            bool leftClicked = m_bLeftClose && Input.GetMouseButtonDown(0);
            bool rightClicked = m_bRightClose && Input.GetMouseButtonDown(1);
            if (!leftClicked && !rightClicked)
            {
                return;
            }

            // 点击在区域内部
            if (RectTransformUtility.RectangleContainsScreenPoint(m_rtBg, Input.mousePosition, mCam))
            {
                return;
            }

            // 当前选中对象属于该区域
            if (EventSystem.current != null
                && EventSystem.current.currentSelectedGameObject != null
                && EventSystem.current.currentSelectedGameObject.transform.IsChildOf(m_rtBg))
            {
                return;
            }

            // The callback also needs this component's own object to have a RectTransform.
            if (GetComponent<RectTransform>() != null && clickOutside != null)
            {
                clickOutside();
            }
        }
    }
}
