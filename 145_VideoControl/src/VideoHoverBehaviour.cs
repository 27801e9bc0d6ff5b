/*
 * Switches the video control between its normal layout and full screen. Start records the
 * RectTransform's parent, anchors, offsets, size, scale and position, and finds the control bar's
 * RectTransform among the children. SetWindowMax moves the control onto a newly made overlay
 * canvas and stretches it to fill the screen. SetOriginWindow puts it back under the recorded
 * parent with the recorded layout. Both need Start to have run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace VideoControl
{
    /// <summary>
    /// 鼠标交互,全屏显示
    /// </summary>
    [DisallowMultipleComponent]
    public class VideoHoverBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        #region 变量集
        private bool _isMax = false;
        RectTransform videControlRectTransform;
        RectTransform controlBarRectTransform;
        float prevTouchTime = float.NegativeInfinity;
        const float DOUBLE_CLICK_TIME = 0.5f;

        /// <summary>
        /// Last overlay canvas made by SetWindowMax; restoring the layout leaves it in the scene.
        /// </summary>
        Canvas fullScreenCanvas;

        private Transform oldParent;
        private Vector2 oldSize;
        private Vector2 oldAnchorMin;
        private Vector2 oldAnchorMax;
        private Vector2 oldOffsetMin;
        private Vector2 oldOffsetMax;
        private Vector3 oldAnchorPos;
        private Vector3 oldScaler;
        private Vector2 oldPos;
        #endregion

        /// <summary>
        /// Captures the layout as it is when Start runs; calling either window method before then
        /// dereferences null RectTransforms.
        /// </summary>
        void Start()
        {
            Init();
        }


        //初始化参数
        void Init()
        {
            videControlRectTransform = transform.GetComponent<RectTransform>();
            // Needs a VideoControlBar among the children; VideoControl adds one to the bar object
            // it creates in OnAwake.
            controlBarRectTransform = videControlRectTransform.GetComponentInChildren<VideoControlBar>().transform as RectTransform;
            oldParent = transform.parent;
            oldSize = videControlRectTransform.sizeDelta;
            oldScaler = videControlRectTransform.localScale;
            oldAnchorMin = videControlRectTransform.anchorMin;
            oldAnchorMax = videControlRectTransform.anchorMax;
            oldOffsetMax = videControlRectTransform.offsetMax;
            oldOffsetMin = videControlRectTransform.offsetMin;
            oldAnchorPos = videControlRectTransform.anchoredPosition3D;
            oldPos = videControlRectTransform.transform.localPosition;
        }

        #region 鼠标交互

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {

        }

        /// <summary>
        /// 鼠标进人视窗
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        /// <summary>
        /// 鼠标离开视窗
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {

        }

        /// <summary>
        /// 设置视频操作栏鼠标红点
        /// </summary>
        private void SetWindow()
        {

        }
        #endregion

        #region 视窗船体
        /// <summary>
        /// 重置视窗
        /// </summary>
        public void SetOriginWindow()
        {
            // SetParent keeps the world position by default; the assignments below then set the
            // local layout.
            transform.SetParent(oldParent);   //设置父物体

            // Anchors are restored before offsets and size because offsets and sizeDelta are
            // measured relative to the anchors.
            videControlRectTransform.anchorMin = oldAnchorMin;

            videControlRectTransform.anchorMax = oldAnchorMax;

            videControlRectTransform.offsetMax = oldOffsetMax;

            videControlRectTransform.offsetMin = oldOffsetMin;

            videControlRectTransform.localScale = oldScaler;
            videControlRectTransform.sizeDelta = oldSize;
            // Rotation is reset to identity, not restored from a recorded value.
            videControlRectTransform.localRotation = Quaternion.identity;//角度改为定值

            // Puts the control bar back at y = 0 after SetWindowMax raised it.
            controlBarRectTransform.anchoredPosition = Vector2.zero;
            // Holds the position captured when the window was last maximized, or the one from
            // Start if it never was.
            videControlRectTransform.anchoredPosition3D = oldAnchorPos;
        }

        /// <summary>
        /// 设置为全屏
        /// </summary>
        public void SetWindowMax()
        {
            // Destroys any active object with this name first, so only one full-screen canvas made
            // here exists at a time.
            GameObject scavObj = GameObject.Find("VideoFullScreenCavs");
            if (scavObj)
                DestroyImmediate(scavObj.gameObject);
            GameObject fullScreenCanvasObj = new GameObject("VideoFullScreenCavs");
            fullScreenCanvas = fullScreenCanvasObj.AddComponent<Canvas>();    //全屏画布
            fullScreenCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // short.MaxValue (32767) sorts this canvas above overlay canvases with lower sorting
            // orders.
            fullScreenCanvas.sortingOrder = short.MaxValue;
            // Re-captures the current position so a later SetOriginWindow returns to it; assigning
            // the Vector2 sets z to 0.
            oldAnchorPos = videControlRectTransform.anchoredPosition;
            var canvasScaler = fullScreenCanvasObj.AddComponent<CanvasScaler>();  //缩放组件
            // The raycaster lets the video and its control bar receive pointer events on the new
            // canvas.
            var caft = fullScreenCanvasObj.AddComponent<GraphicRaycaster>();
            caft.ignoreReversedGraphics=false;
            caft.blockingObjects=GraphicRaycaster.BlockingObjects.All;

            transform.SetParent(fullScreenCanvas.gameObject.transform); //设置父物体

            // Full-stretch anchors with zero offsets make the control fill the canvas.
            videControlRectTransform.anchorMin = Vector2.zero;
            videControlRectTransform.anchorMax = Vector2.one;
            videControlRectTransform.anchoredPosition = Vector2.zero;
            videControlRectTransform.offsetMax = Vector2.zero;
            videControlRectTransform.offsetMin = Vector2.zero;
            videControlRectTransform.localScale = Vector3.one; //改变锚放缩为1比1
            videControlRectTransform.localRotation = Quaternion.identity;//角度改为定值

            // With the bar pivoted at its top and anchored to the bottom edge, y = 0 leaves the
            // 40-unit bar hanging just below the video; y = 40 lifts it inside the full-screen
            // view.
            controlBarRectTransform.anchoredPosition = new Vector2(0, 40);


        }

        #endregion
    }
}
