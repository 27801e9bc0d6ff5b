/*
 * Sizes and scales the book's RectTransform against the canvas tagged BookCanvas. ChangeMatchMode
 * lays the book out once for the chosen mode. Update then adjusts it every frame for StardardScale
 * (stretch along X), EqualProbability (uniform shrink) and ExpandWidthHeight (resize against
 * 1920x1080). ExpandWithScreen and None get no per-frame work. The per-frame modes act only when
 * the canvas or screen size differs by at least degree from the value they compare with.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EBookViewPlugin
{
    /// <summary>
    /// 匹配控制
    /// </summary>
    class MatchModeControll : MonoBehaviour
    {
        /// <summary>
        /// Book size that ExpandWidthHeight treats as fitting the 1920x1080 reference screen.
        /// </summary>
        float defaultBookWidth;
        float defaultBookHeight;
        /// <summary>
        /// Starts in a mode with no per-frame work, so Update does nothing until ChangeMatchMode
        /// selects another mode.
        /// </summary>
        BookMatchMode curMatchMode = BookMatchMode.ExpandWithScreen;
        float defaultScreenWidth = 1920;
        float defaultScreenHeight = 1080;

        /// <summary>
        /// Screen size at the last ExpandWidthHeight resize.
        /// </summary>
        float lastScreenWidth;
        float lastScreenHeight;

        RectTransform mBookCanvas;
        RectTransform mBookPro;
        /// <summary>
        /// Reference width from the canvas's CanvasScaler, read in Start. The two scaling modes
        /// compare the canvas width against it.
        /// </summary>
        float referenceResolution_X;
        /// <summary>
        /// Tolerance in units. Every per-frame mode ignores changes smaller than this.
        /// </summary>
        int degree = 10;
        /// <summary>Set while OnStardardScale holds the book stretched along X.</summary>
        bool stretched;

        void Awake()
        {
            mBookPro = gameObject.GetComponent<RectTransform>();
        }

        void Start()
        {
            var canvasObj = GameObject.FindGameObjectWithTag("BookCanvas");
            if (canvasObj)
            {
                mBookCanvas = canvasObj.GetComponent<RectTransform>();
            }
            CanvasScaler canvasPro = canvasObj ? canvasObj.GetComponent<CanvasScaler>() : null;
            if (canvasPro)
            {
                referenceResolution_X = canvasPro.referenceResolution.x;
            }
        }

        public void ChangeMatchMode(BookMatchMode bookMatchMode, float width, float height, Vector3 pos)
        {
            // The canvas is looked up again on each call, so a canvas that appears after Start is
            // also used.
            var canvasObj = GameObject.FindGameObjectWithTag("BookCanvas");
            if (canvasObj)
            {
                mBookCanvas = canvasObj.GetComponent<RectTransform>();
            }
            if (mBookPro == null)
            {
                return;
            }
            curMatchMode = bookMatchMode;
            switch (curMatchMode)
            {
                case BookMatchMode.StardardScale:
                case BookMatchMode.EqualProbability:
                    mBookPro.anchorMax = Vector2.one / 2;
                    mBookPro.anchorMin = Vector2.one / 2;
                    mBookPro.sizeDelta = new Vector2(width, height);
                    mBookPro.anchoredPosition3D = pos;
                    break;
                case BookMatchMode.ExpandWithScreen:
                    //设置为与屏幕等大
                    mBookPro.anchorMax = Vector2.one;
                    mBookPro.anchorMin = Vector2.zero;
                    mBookPro.anchoredPosition3D = pos;
                    // Stretched anchors with a negative sizeDelta leave a rect of width x height,
                    // with the canvas size used as the parent's size. For example, a 1920x1080
                    // canvas with width 1600 and height 900 gives (-320,-180). The offsets below
                    // read this sizeDelta, so it must be set first.
                    mBookPro.sizeDelta = new Vector2(-(mBookCanvas.rect.width - width), -(mBookCanvas.rect.height - height));
                    // In that example, offsetMax (-160+pos.x, -90+pos.y) and offsetMin (160+pos.x,
                    // 90+pos.y) keep the 1600x900 size while shifting the book by pos.
                    mBookPro.offsetMax = new Vector2(mBookPro.sizeDelta.x / 2 + pos.x, mBookPro.sizeDelta.y / 2 + pos.y);
                    mBookPro.offsetMin = new Vector2(-mBookPro.sizeDelta.x / 2 + pos.x, -mBookPro.sizeDelta.y / 2 + pos.y);
                    mBookPro.localScale = Vector3.one;
                    break;
                case BookMatchMode.ExpandWidthHeight:
                    mBookPro.anchorMax = Vector2.one / 2;
                    mBookPro.anchorMin = Vector2.one / 2;
                    mBookPro.sizeDelta = new Vector2(width, height);
                    defaultBookWidth = width;
                    defaultBookHeight = height;
                    // Zeroed so that the next OnExpandWidthHeight sees a change of at least degree
                    // and resizes at once.
                    lastScreenWidth = 0;
                    lastScreenHeight = 0;
                    mBookPro.anchoredPosition3D = pos;
                    mBookPro.localScale = Vector3.one;
                    break;
                default:
                    break;
            }
        }
        void Update()
        {
            switch (curMatchMode)
            {
                case BookMatchMode.None:
                default:
                    break;
                case BookMatchMode.StardardScale:
                    OnStardardScale();
                    break;
                case BookMatchMode.EqualProbability:
                    OnEqualProbability();
                    break;
                case BookMatchMode.ExpandWidthHeight:
                    OnExpandWidthHeight();
                    break;
                case BookMatchMode.ExpandWithScreen:
                    break;
            }
        }

        void OnEqualProbability()
        {
            if (mBookPro == null || mBookCanvas == null)
            {
                return;
            }
            float curWidth = mBookCanvas.rect.width;
            // Acts only when the canvas width is at least degree away from the reference width.
            if (curWidth - referenceResolution_X >= degree || curWidth - referenceResolution_X <= -degree)
            {
                float scaleX = curWidth / referenceResolution_X;
                // The book is only ever shrunk. With reference 1920, a 1440 canvas gives 0.75 on X
                // and Y, while a 2560 canvas keeps scale 1.
                if (scaleX >= 1)
                {
                    transform.localScale = Vector3.one;
                }
                else
                {
                    transform.localScale = new Vector3(scaleX, scaleX, 1);
                }
            }
            else
            {
                if (transform.localScale == Vector3.one)
                {
                    return;
                }
                transform.localScale = Vector3.one;
            }
        }
        void OnStardardScale()
        {
            if (mBookPro == null || mBookCanvas == null)
            {
                return;
            }
            float curWidth = mBookCanvas.rect.width;
            if (curWidth - referenceResolution_X >= degree || curWidth - referenceResolution_X <= -degree)
            {
                float scaleX = curWidth / referenceResolution_X;
                // Only X is scaled. With reference 1920, a 2400 canvas gives (1.25, 1, 1).
                transform.localScale = new Vector3(scaleX, 1, 1);
                stretched = true;
            }
            else if (stretched)
            {
                // Only a stretch set here is undone, once, so a zoom of the book stays.
                transform.localScale = Vector3.one;
                stretched = false;
            }
        }
        void OnExpandWidthHeight()
        {
            if (mBookPro == null || mBookCanvas == null)
            {
                return;
            }
            // The trigger is the screen size in pixels, but the new size is computed from the
            // canvas rect.
            if (Mathf.Abs(Screen.width - lastScreenWidth) >= degree || Mathf.Abs(Screen.height - lastScreenHeight) >= degree)
            {
                lastScreenWidth = Screen.width;
                lastScreenHeight = Screen.height;

                // For example, a 960x540 book on a 1280x720 canvas becomes 640x360.
                float newWidth = mBookCanvas.rect.width * defaultBookWidth / defaultScreenWidth;
                float newHeight = mBookCanvas.rect.height * defaultBookHeight / defaultScreenHeight;
                mBookPro.sizeDelta = new Vector2(newWidth, newHeight);
            }

        }

    }
}
