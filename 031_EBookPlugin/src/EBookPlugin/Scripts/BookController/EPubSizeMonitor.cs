/*
 * Watches the size of the first root object in the book's current view and, once a resize has
 * settled, broadcasts the new whole-number width and height and shows the current page again.
 * Start records the starting size and sends it once straight away. After that, Update compares the
 * rect with the stored size every frame, using a 0.1 tolerance. Each change restarts a timer, so
 * BookSizeChange only runs after the size has held still for 0.4 seconds.
 */
using Welrazo.MessageHelper;
using PublicResourcesPlugin.Scripts;
using UnityEngine;
using MessageSystem;
using PublicResourcesPlugin.Scripts;
using EBookPlugin.Scripts.BookController.Books;
using EBookPlugin.Scripts.BookView;
using UnityEngine.UI;
using PublicResourcesPlugin.Scripts;
namespace EBookPlugin.Scripts.BookController
{
    //书页大小监听组件
    public class EPubSizeMonitor : MonoBehaviour
    {
        //是否尺寸发生变化
        private bool pageSizeChanged = false;
        /// <summary>
        /// Seconds the size must stay unchanged before relayout; a drag that keeps resizing for one
        /// second gives a single relayout 0.4 s after the last change, not one per frame.
        /// </summary>
        private float timeLimit = 0.4f;
        /// <summary>
        /// Time since the last detected change, reset on every new change.
        /// </summary>
        private float releaseTime = 0;
        //窗口最终大小，宽度
        private float finWidth;
        //窗口最终大小，高度
        private float finHeight;
        private RectTransform curPageRect;

        void Start()
        {
            GameObject rootG = EBookController.GetInstance().Book.GetBookView().GetCurViewRoot()[0];

            //获得页面大小
            curPageRect = rootG.GetComponent<RectTransform>();
            //设置初始窗口大小
            finWidth = curPageRect.rect.width;
            finHeight = curPageRect.rect.height;
            // Sends the starting size at once, so listeners and layout begin from the real rect
            // instead of waiting for a change.
            BookSizeChange();
        }

        /// <summary>
        /// 检测运行中是否尺寸发生变化
        /// </summary>
        void Update()
        {
            // Gets the rect again if it has become null, for example after the view root object
            // was destroyed.
            if (curPageRect == null)
            {
                GameObject rootG = EBookController.GetInstance().Book.GetBookView().GetCurViewRoot()[0];
                if (rootG == null)
                {
                    return;
                }
                curPageRect = rootG.GetComponent<RectTransform>();
            }
            // Differences of 0.1 units or less are ignored, and a change in either dimension is
            // enough.
            if (System.Math.Abs(finHeight - curPageRect.rect.height) > 0.1f ||
                System.Math.Abs(finWidth - curPageRect.rect.width) > 0.1f)
            {
                //发生变化设置成变化（触发事件）
                pageSizeChanged = true;
                //将最终大小设置为改变后的大小
                finHeight = curPageRect.rect.height;
                // Storing the new size means only continued resizing restarts the timer on later
                // frames.
                finWidth = curPageRect.rect.width;
                //释放时间为0
                releaseTime = 0;
            }
            else//没有发生改变
            {
                if (pageSizeChanged)
                {
                    releaseTime += Time.deltaTime;
                    if (releaseTime >= timeLimit)
                    {
                        releaseTime = 0;
                        pageSizeChanged = false;
                        // Runs once for each settled resize, because the flag is cleared just
                        // before.
                        BookSizeChange();
                    }
                }
            }
        }

        /// <summary>
        /// 自适应
        /// </summary>
        private void BookSizeChange()
        {
            // The int casts drop the fraction, so 799.7 is sent as 799.
            MessageHelper.BroadcastMsg("BookSizeChange", (int)finWidth, (int)finHeight);

            int index = EBookController.GetInstance().CurPageIndex;
            int chapterIndex = EBookController.GetInstance().ChapterIndex;

            // Passes the page and chapter indices the controller already holds, so the reader
            // stays at the same position when the page is shown again at the new size.
            EBookController.GetInstance().Book.GotoPage(index, chapterIndex);
            
           
        }

    }
}
