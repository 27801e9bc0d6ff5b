/*
 * Handles the EPUB side of a page flip for the active book. BeforeFilpActon runs before the flip:
 * it works out which pages will appear, and registers each incoming view's RectTransform with
 * ProjectRectMgr against that page's camera and canvas. AfterFilpActon runs after it: it
 * unregisters the views left behind and moves the GraphicRaycaster so that only the canvas of the
 * page now shown takes UI input. Both methods do nothing unless the current book exists, has a
 * view and a format, and is EPUB. AddSizeMonitor attaches an EPubSizeMonitor to the book's view
 * root at most once.
 */
using EBookEntityPlugin;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookConvertPlugin.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;
namespace EBookPlugin.Scripts.BookController
{
    public class EPubController
    {
        private static EPubController _instance = new EPubController();

        public static EPubController GetInstance()
        {
            if (_instance == null)
            {
                _instance = new EPubController();
            }

            return _instance;
        }

        public void BeforeFilpActon(int changeNum)
        {
            if (string.IsNullOrEmpty(EBookController.GetInstance().Guid))
            {
                return;
            }

            Book book = BookMgr.GetInstance().GetBook(EBookController.GetInstance().Guid);
            if (book == null || book.GetBookView() == null || book.GetBookType() != EBookFormat.EPUB ||
                book.GetBookFormat() == null)
            {
                return;
            }

            // The view type's numeric value is used as the number of views shown per flip, e.g. 1
            // for one page or 2 for a two-page spread.
            int viewCount = (int) book.GetBookView().GetBookViewType();
            var viewRootList = book.GetBookView().GetViewRoot(changeNum);
            if (viewRootList == null || viewRootList.Count < viewCount)
            {
                return;
            }

            // Flip distance in pages: changeNum 1 with two views per flip moves 2 pages.
            int pageIndex = changeNum * viewCount;

            // CurPageIndex is shifted temporarily so the target page and chapter can be read, then
            // shifted back; the controller's position therefore ends where it started. Example: at
            // page 4 with a two-page spread and changeNum 1, pages 6 and 7 are registered.
            EBookController.GetInstance().CurPageIndex += pageIndex;
            int pageIndex1 = EBookController.GetInstance().CurPageIndex;
            // Chapter is read while the shift is in place, so both values describe the target
            // position.
            int chapterIndex1 = EBookController.GetInstance().ChapterIndex;
            EBookController.GetInstance().CurPageIndex -= pageIndex;

            for (int i = 0; i < viewCount; i++)
            {
                if (viewRootList[i] == null)
                {
                    continue;
                }

                RectTransform viewRect = viewRootList[i].GetComponent<RectTransform>();
                EPubInfo pageData =
                    book.GetBookFormat().GetPageData<EPubInfo>(pageIndex1 + i, chapterIndex1);
                if (viewRect == null || pageData == null)
                {
                    continue;
                }

                ProjectRectMgr.GetInstance().AddProjectRect(viewRect, pageData.targetCamera, pageData.targetCanvas);
            }
        }

        public void AfterFilpActon(int changeNum)
        {
            if (string.IsNullOrEmpty(EBookController.GetInstance().Guid))
            {
                return;
            }

            Book book = BookMgr.GetInstance().GetBook(EBookController.GetInstance().Guid);
            if (book == null || book.GetBookView() == null || book.GetBookType() != EBookFormat.EPUB ||
                book.GetBookFormat() == null)
            {
                return;
            }

            int viewCount = (int) book.GetBookView().GetBookViewType();
            // The opposite direction gives the views the book turned away from, whose projections
            // are removed below.
            var viewRootList = book.GetBookView().GetViewRoot(-changeNum);

            if (viewRootList == null || viewRootList.Count < viewCount)
            {
                return;
            }

            int pageIndex = changeNum * viewCount;
            // By now the flip has happened, so index 0 is the page now shown and index 1, found by
            // stepping back one flip, is the page just left.
            int pageIndex0 = EBookController.GetInstance().CurPageIndex;
            int chapterIndex0 = EBookController.GetInstance().ChapterIndex;
            EBookController.GetInstance().CurPageIndex -= pageIndex;
            int pageIndex1 = EBookController.GetInstance().CurPageIndex;
            int chapterIndex1 = EBookController.GetInstance().ChapterIndex;
            EBookController.GetInstance().CurPageIndex += pageIndex;

            for (int i = 0; i < viewCount; i++)
            {
                if (viewRootList[i] == null)
                {
                    continue;
                }

                RectTransform viewRect = viewRootList[i].GetComponent<RectTransform>();
                if (viewRect == null)
                {
                    continue;
                }

                ProjectRectMgr.GetInstance().DelProjectRect(viewRect);
            }

            EPubInfo preEpubInfo = book.GetBookFormat().GetPageData<EPubInfo>(pageIndex0, chapterIndex0);
            EPubInfo nextEpubInfo = book.GetBookFormat().GetPageData<EPubInfo>(pageIndex1, chapterIndex1);
            if (preEpubInfo != null && nextEpubInfo != null)
            {
                // Only the first page of each position is checked; the shown page's canvas gains a
                // raycaster if it lacks one.
                if (preEpubInfo.targetCanvas && preEpubInfo.targetCanvas.GetComponent<GraphicRaycaster>() == null)
                {
                    preEpubInfo.targetCanvas.gameObject.AddComponent<GraphicRaycaster>();
                }

                // The raycaster is removed from the old canvas only when it differs from the new
                // one, so a shared canvas keeps its input.
                if (preEpubInfo.targetCanvas != nextEpubInfo.targetCanvas && nextEpubInfo.targetCanvas != null)
                {
                    GraphicRaycaster graphicRaycaster =
                        nextEpubInfo.targetCanvas.GetComponent<GraphicRaycaster>();
                    if (graphicRaycaster != null)
                    {
                        UnityEngine.Object.Destroy(graphicRaycaster);
                    }
                }
            }
        }

        public void AddSizeMonitor()
        {
            var go = EBookController.GetInstance().Book.GetBookView().GetBookViwRoot();
            // The component check stops repeated calls from adding a second monitor.
            if (go != null && go.GetComponent<EPubSizeMonitor>() == null)
            {
                go.AddComponent<EPubSizeMonitor>();
            }
        }
    }
}
