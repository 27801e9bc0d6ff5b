/*
 * Scales the book root and its background together around a chosen screen point. UpdateZoomPivot
 * records two things for each of the two RectTransforms: the normalized point under the mouse, or
 * under the midpoint of two touches, and where that point currently sits in anchored coordinates.
 * Each ZoomIn or ZoomOut then sets a uniform scale and moves the anchored position so that this
 * recorded point stays put. The shared curSize runs from 1 to 5; ZoomOut raises it, ZoomIn lowers
 * it, and a callback fires when a limit is reached. Both transforms are looked up lazily from
 * EBookController.
 */
using EBookPlugin.Scripts.BookController;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.ReadingGlass
{
    // 控制根节点的缩放，同时也可以设置缩放的阀值
    public class BookZoom
    {
        private float maxSize = 5f;                     // 近景的最大缩放值
        private float minSize = 1f;                     // 远景的最大缩放值
        private float curSize = 1f;                     // 试卷缩放的当前大小
        private float interval = 0.1f;                 // 缩放的间隔值
        /// <summary>
        /// Until UpdateZoomPivot runs, pivot and position are both zero, so zooming pins the rect's
        /// bottom-left corner at anchored position (0,0).
        /// </summary>
        private Vector2 m_customPivot = Vector2.zero;   //自定义缩放的参考点，按照试卷分辨率比例
        private Vector2 m_customPos = Vector2.zero;      //自定义缩放的参考位置

        private Vector2 _customBgPivot = Vector2.zero;   //背景自定义缩放的参考点，按照试卷分辨率比例
        private Vector2 _customBgPos = Vector2.zero;      //背景自定义缩放的参考位置

        private RectTransform goRectTransform;
        public RectTransform GoRectTransform
        {
            get
            {
                // Unity's null check also treats a destroyed component as null, so the lookup is
                // retried on each access until the controller returns a book object.
                if (goRectTransform == null)
                {
                    goRectTransform = EBookController.GetInstance().GetBookGameObject()?.GetComponent<RectTransform>();
                }

                return goRectTransform;
            }
            set
            {
                goRectTransform = value;
            }
        }

        private RectTransform bgRectTransform;

        public RectTransform BgRectTransform
        {
            get
            {
                if (bgRectTransform == null)
                {
                    bgRectTransform = EBookController.GetInstance().GetBookBg();
                } 

                return bgRectTransform;
            }
            set
            {
                bgRectTransform = value;
            }
        }

        public System.Action OnZoomInMin;
        public System.Action OnZoomOutMax;
        public System.Action OnZoomReset;

        public void Init()
        {

        }


        #region 缩放重置
        // 恢复缩放到初始大小
        public void Reset()
        {
            // Only the stored size is reset; the transforms keep their current scale and position
            // until the next ZoomIn or ZoomOut applies curSize.
            curSize = 1f;

            if (OnZoomReset != null)
            {
                OnZoomReset();
            }
        }
        #endregion

        #region 自定义缩放区域点
        /// <summary>
        /// Converts the screen point into the rect's local space, moves the origin from the pivot
        /// to the bottom-left corner and divides by the size to get a normalized pivot. Example:
        /// width 1000, pivot.x 0.5 and local x 200 give 700, so pivot.x is 0.7. At scale 2 the
        /// stored x is anchoredPosition.x plus 0.2*1000*2, which is 400 more. The rect's real pivot
        /// is never changed.
        /// </summary>
        private void UpdatePriotAndPos(bool bUseTouchPos, RectTransform rectTransfrom, ref Vector2 pivot, ref Vector2 pos)
        {
            // Without a Canvas on the root object nothing is recorded, and the previous pivot and
            // position stay.
            var uiCanvas = rectTransfrom.root.GetComponent<Canvas>();
            if (!uiCanvas)
            {
                return;
            }

            //获取当前屏幕的鼠标点击位置
            var mouse = (Vector2)Input.mousePosition;

            if (bUseTouchPos)
            {
                var point1 = Input.GetTouch(0).position;
                var point2 = Input.GetTouch(1).position;

                mouse = (point1 + point2) / 2.0f;
            }

            var localPos = Vector2.zero;
            //将屏幕的鼠标点击位置转化为相应RectTransform下的本地坐标
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                rectTransfrom, // 用哪个RectTransform相关
                mouse, // 屏幕坐标
                uiCanvas.worldCamera,
                out localPos);// out参数:本地坐标

            //调整本地坐标系的原点为该RectTransform左下角
            var correct = Vector2.zero;
            correct.x = rectTransfrom.rect.width * rectTransfrom.pivot.x;
            correct.y = rectTransfrom.rect.height * rectTransfrom.pivot.y;
            localPos += correct;
            
            var newPivot = new Vector2(localPos.x / rectTransfrom.rect.width, (localPos.y / rectTransfrom.rect.height));

            //计算新的anchoredPosition值
            pivot = newPivot;

            var curPos = rectTransfrom.anchoredPosition;
            var offset = pivot - rectTransfrom.pivot;

            curPos.x += offset.x * rectTransfrom.rect.width * rectTransfrom.localScale.x;
            curPos.y += offset.y * rectTransfrom.rect.height * rectTransfrom.localScale.y;

            pos = curPos;
        }


        // 更新位置参考点
        public void UpdateZoomPivot(bool bUseTouchPos = true)
        {
            if (!GoRectTransform || !BgRectTransform)
            {
                return;
            }

            // The touch path reads touches 0 and 1, so it needs at least two; with bUseTouchPos
            // false the mouse position is used instead.
            if (bUseTouchPos && Input.touchCount < 2)
            {
                return;
            }

            //卷子
            UpdatePriotAndPos(bUseTouchPos, GoRectTransform, ref m_customPivot, ref m_customPos);

            //背景
            UpdatePriotAndPos(bUseTouchPos, BgRectTransform, ref _customBgPivot, ref _customBgPos);

        }
        #endregion
        #region 缩小

        // 缩小
        public bool ZoomOut(float fZoomValue = 0.0f)
        {
            var curVal = fZoomValue;
            if (curVal == 0.0f)
            {
                curVal = interval;
            }

            var bVaild = false;

            // Example with the 0.1 step: from 4.95 the sum 5.05 reaches the limit, so curSize
            // becomes 5, OnZoomOutMax fires and the call returns false; from 4.8 it becomes 4.9
            // and returns true.
            if (curSize + curVal >= maxSize)
            {
                curSize = maxSize;

                if (OnZoomOutMax != null)
                {
                    OnZoomOutMax();
                }
            }
            else
            {
                bVaild = true;
                curSize += curVal;
            }

            //卷子
            if (GoRectTransform)
            {
                // The transforms are updated even when the limit was hit, so a clamped call still
                // snaps the scale to the limit.
                GoRectTransform.localScale = new Vector3(curSize, curSize, 1);

                Vector2 newPos = m_customPos;
                Vector2 curPivot = GoRectTransform.pivot;
                // The recorded point lies at anchoredPosition plus pivot offset times size times
                // scale, so subtracting that term at the new scale puts it back at m_customPos.
                Vector2 uiPivotOffset = m_customPivot - curPivot;
                newPos.x -= uiPivotOffset.x * GoRectTransform.rect.width * GoRectTransform.localScale.x;
                newPos.y -= uiPivotOffset.y * GoRectTransform.rect.height * GoRectTransform.localScale.y;

                GoRectTransform.anchoredPosition = newPos;
            }

            //背景
            if (BgRectTransform)
            {
                // The background uses its own recorded pivot and position, taken at the same
                // moment, so its size or pivot may differ from the book's.
                BgRectTransform.localScale = new Vector3(curSize, curSize, 1);

                Vector2 newPos = _customBgPos;
                Vector2 curPivot = BgRectTransform.pivot;
                Vector2 uiPivotOffset = _customBgPivot - curPivot;
                newPos.x -= uiPivotOffset.x * BgRectTransform.rect.width * BgRectTransform.localScale.x;
                newPos.y -= uiPivotOffset.y * BgRectTransform.rect.height * BgRectTransform.localScale.y;

                BgRectTransform.anchoredPosition = newPos;
            }

            return bVaild;
        }
        #endregion

        #region 放大

        // 放大
        public bool ZoomIn(float fZoomValue = 0.0f)
        {
            var curVal = fZoomValue;
            if (curVal == 0.0f)
            {
                curVal = interval;
            }

            var bVaild = false;

            // Example: from 1.05, a 0.1 step gives 0.95, which is at or below minSize, so curSize
            // is set to 1, OnZoomInMin fires and false is returned.
            if (curSize - curVal <= minSize)
            {
                curSize = minSize;

                if (OnZoomInMin != null)
                {
                    OnZoomInMin();
                }
            }
            else
            {
                bVaild = true;
                curSize -= curVal;
            }

            //卷子
            if (GoRectTransform)
            {
                GoRectTransform.localScale = new Vector3(curSize, curSize, 1);

                Vector2 newPos = m_customPos;
                Vector2 curPivot = GoRectTransform.pivot;
                Vector2 uiPivotOffset = m_customPivot - curPivot;
                newPos.x -= uiPivotOffset.x * GoRectTransform.rect.width * GoRectTransform.localScale.x;
                newPos.y -= uiPivotOffset.y * GoRectTransform.rect.height * GoRectTransform.localScale.y;

                GoRectTransform.anchoredPosition = newPos;
            }


            //背景
            if (BgRectTransform)
            {
                BgRectTransform.localScale = new Vector3(curSize, curSize, 1);

                Vector2 newPos = _customBgPos;
                Vector2 curPivot = BgRectTransform.pivot;
                Vector2 uiPivotOffset = _customBgPivot - curPivot;
                newPos.x -= uiPivotOffset.x * BgRectTransform.rect.width * BgRectTransform.localScale.x;
                newPos.y -= uiPivotOffset.y * BgRectTransform.rect.height * BgRectTransform.localScale.y;

                BgRectTransform.anchoredPosition = newPos;
            }

            return bVaild;
        }

        #endregion
    }
}
