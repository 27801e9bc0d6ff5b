using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// Drags UI panels with the left mouse button and reports which sibling the dragged panel's
    /// center lies over.
    /// </summary>
    public class UIDragMonitor : MonoBehaviour
    {
        /// <summary>
        /// rtBeInsert is the sibling under the center, or null when the center left all siblings or
        /// the panel has no parent.
        /// </summary>
        public delegate void OnCtrlHoverDelegate(RectTransform rtMouse, RectTransform rtBeInsert);
        public OnCtrlHoverDelegate onCtrlHover;
        /// <summary>
        /// onCtrlDrop fires once on release and is forced even when the sibling has not changed.
        /// </summary>
        public OnCtrlHoverDelegate onCtrlDrop;

        private bool m_bLBDown;

        private Vector3 m_posLBDown;

        public bool isDragging { get { return m_bLBDown; } }

        private Camera m_uiCamera;
        private Vector2 m_inputScale;   // ugui的鼠标坐标是按照参考分辨率算的，比如1920*1080，但是Input的接口获取到的是真正的屏幕分辨率
        private CanvasScaler m_cs;

        /// <summary>
        /// The scale stays 1 without a MainCanvas-tagged object or a CanvasScaler. Example:
        /// reference width 1920 on a 3840 screen gives 0.5, so a 10 pixel move shifts 5 units.
        /// </summary>
        void Start()
        {
            m_inputScale.x = m_inputScale.y = 1.0f;
            GameObject goCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
            if (goCanvas)
            {
                m_cs = goCanvas.GetComponent<CanvasScaler>();
                if (m_cs)
                {
                    m_inputScale.x = m_cs.referenceResolution.x / Screen.width;
                    m_inputScale.y = m_cs.referenceResolution.y / Screen.height;
                }
            }
        }

        bool IsClickCurrentDlg()
        {
            if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
            {
                UIDragArea uiOther = EventSystem.current.currentSelectedGameObject.GetComponent<UIDragArea>();
                return uiOther != null;
            }
            return false;
        }

        /// <summary>
        /// Scrollbars, sliders and input fields return null, so dragging their handles or text
        /// never moves the panel.
        /// </summary>
        Transform GetClickDragControl()
        {
            if (!EventSystem.current || !EventSystem.current.currentSelectedGameObject)
                return null;

            Transform t = EventSystem.current.currentSelectedGameObject.transform;
            if (t.GetComponent<Scrollbar>())
                return null;

             if (t.GetComponent<Slider>())
                return null;

            if (t.GetComponent<InputField>())
                return null;

            UIDrag dragControl = t.GetComponentInParent<UIDrag>();
            if (!dragControl || !dragControl.CanBeDrag)
                return null;

            return dragControl.transform;
        }

        // 鼠标左键按下事件
        void OnLBDown()
        {
            if (!IsClickCurrentDlg())
                return;

            // Clearing the last hover makes the first hover of a new drag always reported.
            m_rtLastHover = null;
            if (!GetClickDragControl())
                return;

            m_posLBDown = Input.mousePosition;
            m_bLBDown = true;
        }

        public void OnLBUp()
        {
            m_bLBDown = false;
        }


        // 处理移动逻辑
        void ProcessDrag()
        {
            if (!EventSystem.current || !EventSystem.current.currentSelectedGameObject)
                return;

            Transform tf = GetClickDragControl();
            if (!tf)
                return;

            // The delta is measured since the previous frame, not since the press, because the
            // baseline moves every frame.
            Vector3 dMouse = Input.mousePosition - m_posLBDown;
            dMouse.x *= m_inputScale.x;
            dMouse.y *= m_inputScale.y;

            m_posLBDown = Input.mousePosition;

            RectTransform rt = tf.GetComponent<RectTransform>();
            if (!rt)
                return;

            // anchoredPosition is in reference-resolution units, which is why the delta is scaled
            // first.
            rt.anchoredPosition += new Vector2(dMouse.x, dMouse.y);

            ProcessCtrlHover(onCtrlHover);
        }

        /// <summary>
        /// Notifies only when the hovered sibling changes, unless bForceNotify is set. Leaving all
        /// siblings sends a single null.
        /// </summary>
        void ProcessCtrlHover(OnCtrlHoverDelegate ctrlHoverDelegate, bool bForceNotify = false)
        {
            #region 可能存在的非法情况判断

            if (!EventSystem.current || !EventSystem.current.currentSelectedGameObject)
                return;

            if (null == ctrlHoverDelegate)
                return;

            Transform tf = GetClickDragControl();
            if (!tf)
                return;

            RectTransform rtMouse = tf.GetComponent<RectTransform>();
            if (!rtMouse)
                return;

            Transform rtParent = rtMouse.parent;
            if (!rtParent)
            {
                ctrlHoverDelegate(rtMouse, null);
                return;
            }

            #endregion

            // 鼠标正好位于拖动控件的中心
            Vector2 posCenterMouse = (new Vector2((rtMouse.offsetMin.x + rtMouse.offsetMax.x) / 2, (rtMouse.offsetMin.y + rtMouse.offsetMax.y) / 2));

            int l = rtParent.childCount;
            int nSelfIdx = tf.GetSiblingIndex();
            // Siblings are tested in child order, and the first one containing the center wins.
            // Rects come from offsets, e.g. offsetMin (0,0) and offsetMax (100,50) give center
            // (50,25).
            for (int i = 0; i < l; i++)
            {
                if (i == nSelfIdx)
                    continue;

                RectTransform rtParent2 = rtParent.GetChild(i) as RectTransform;
                if (rtParent2)
                {
                    Rect rect = new Rect(rtParent2.offsetMin.x, rtParent2.offsetMin.y, rtParent2.sizeDelta.x, rtParent2.sizeDelta.y);
                    if (rect.Contains(posCenterMouse))
                    {
                        if (bForceNotify || rtParent2 != m_rtLastHover)
                            ctrlHoverDelegate(rtMouse, rtParent2);
                        m_rtLastHover = rtParent2;
                        return;
                    }
                }
            }

            if (m_rtLastHover != null)
            {
                ctrlHoverDelegate(rtMouse, null);
            }
            m_rtLastHover = null;

        }

        RectTransform m_rtLastHover;

        void Update()
        {
            // Recomputed every frame so a resized screen takes effect.
            if (m_cs)
            {
                m_inputScale.x = m_cs.referenceResolution.x / Screen.width;
                m_inputScale.y = m_cs.referenceResolution.y / Screen.height;
            }


            if (Input.GetMouseButtonDown(0))
                OnLBDown();

            // The drop is reported before OnLBUp clears the state, and only if a drag had started.
            if (Input.GetMouseButtonUp(0))
            {
                if (m_bLBDown)
                {
                    ProcessCtrlHover(onCtrlDrop, true);
                }
                OnLBUp();
            }

            // Runs after release handling, so no drag step happens on the release frame.
            if (m_bLBDown)
                ProcessDrag();
        }
    }
}
