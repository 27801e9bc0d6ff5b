/*
 * Raises clickOutside when an enabled button (left or right) is pressed outside the background
 * rectangle given to Init, unless the EventSystem's currently selected object lies under that
 * rectangle. Init must run first; until it supplies a background, Update does nothing.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace PublicResourcesPlugin.Scripts.Common
{
    public class ClickOutside : MonoBehaviour
    {
        //触发外部对象点击的事件
        public Action clickOutside;
        //限制母版
        protected RectTransform m_rtBg;
        //左键单击选项 true 表示开启左键单击
        protected bool m_bLeftClose = false;
        //右键单击选项 true 表示开启右键单击
        protected bool m_bRightClose = false;
        //射线发射相机
        protected Camera mCam = null;

        /// <param name="rtBg">母版背景</param>
        /// <param name="mCamera">射线相机</param>
        /// <param name="bLeftClickClose">左键响应</param>
        /// <param name="bRightClickClose">右键响应</param>
        public void Init(RectTransform rtBg, Camera mCamera,bool bLeftClickClose = true, bool bRightClickClose = true)
        {
            m_rtBg = rtBg;
            m_bLeftClose = bLeftClickClose;
            m_bRightClose = bRightClickClose;
            this.mCam = mCamera;
        }

        private void Update()
        {
            ProcessClickClose();
        }

        private void ProcessClickClose()
        {
            // m_rtBg is null before Init and compares false once its Unity object is destroyed, so
            // both cases stop the check here.
            if (!m_rtBg)
            {
                return;
            }

            // Example: after Init(bg, cam, true, false), a left press outside bg fires the event,
            // while a right press never does, wherever it lands.
            if (((m_bLeftClose && Input.GetMouseButtonDown(0))
                || (m_bRightClose && Input.GetMouseButtonDown(1)))
                && !RectTransformUtility.RectangleContainsScreenPoint(m_rtBg, Input.mousePosition, mCam)
                && !(EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.transform.IsChildOf(m_rtBg)))//节点是不是属于pBg的
            {
                // The event fires only while this GameObject itself carries a RectTransform.
                if (this.GetComponent<RectTransform>() != null)
                {
                    //有通知对象
                    if (clickOutside != null) clickOutside();
                }
            }
        }
    }
}
